// Stand-in for QFramework UIKit's panel data types and UI levels.
namespace QFramework
{
    public interface IUIData
    {
    }

    public class UIPanelData : IUIData
    {
    }

    // One child root of the UI root per level, in this order (later levels lie in front).
    public enum UILevel
    {
        Common = 0,
        Forward = 1,
        PopUI = 2,
        Const = 3,
    }
}
