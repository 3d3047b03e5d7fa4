// Stand-in for the game engine's RuntimePlatform (UnityEngine).
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsPlayer,
        OSXPlayer,
        LinuxPlayer,
        Android,
        IPhonePlayer
    }
}
