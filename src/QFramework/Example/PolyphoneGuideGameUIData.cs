/*
 * Carries no fields; serves as the guide game panel's data type.
 */
namespace QFramework.Example
{
	public class PolyphoneGuideGameUIData : UIPanelData
	{
	}
}
