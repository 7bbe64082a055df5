/*
 * Empty data class carrying no fields for the main polyphone panel.
 */
namespace QFramework.Example
{
	public class PolyphoneMainUIData : UIPanelData
	{
	}
}
