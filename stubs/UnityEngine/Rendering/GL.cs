// Stand-in for UnityEngine's GL: no GPU here, so a projection is already in the device's convention.
namespace UnityEngine
{
    public static class GL
    {
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture)
        {
            return proj;
        }
    }
}
