// Stand-in for UnityEngine (time): game time and frame delta, set by Engine.Step.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }
    }
}
