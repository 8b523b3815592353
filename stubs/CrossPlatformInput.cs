// Stand-in for the CrossPlatformInput sample asset: the virtual axes read the engine stand-in's Input axes.
namespace UnitySampleAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name) { return UnityEngine.Input.GetAxis(name); }
    }
}
