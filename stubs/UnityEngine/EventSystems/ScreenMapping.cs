// Stand-in helper for the UI camera's mapping between screen pixels and world units (orthographic size 6.67, centred).
namespace UnityEngine.EventSystems
{
    internal static class ScreenMapping
    {
        internal const float OrthographicSize = 6.67f;

        internal static float WorldPerPixel
        {
            get { return 2f * OrthographicSize / Screen.height; }
        }

        internal static Vector2 WorldToScreen(Vector3 world)
        {
            float perPixel = WorldPerPixel;
            return new Vector2(world.x / perPixel + Screen.width * 0.5f, world.y / perPixel + Screen.height * 0.5f);
        }

        // A screen delta in the local units of a transform (its world scale undone; rotation ignored).
        internal static Vector2 ScreenDeltaToLocal(Vector2 screenDelta, Transform space)
        {
            Vector2 world = screenDelta * WorldPerPixel;
            float sx = 1f;
            float sy = 1f;
            for (Transform t = space; t != null; t = t.parent)
            {
                sx *= t.localScale.x;
                sy *= t.localScale.y;
            }
            return new Vector2(sx != 0f ? world.x / sx : 0f, sy != 0f ? world.y / sy : 0f);
        }
    }
}
