// Stand-in for Unity's Space enum (engine stand-in, stubs/UnityEngine): coordinate space for Transform operations.
namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }
}
