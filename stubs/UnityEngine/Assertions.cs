// Stand-in for the Unity engine's assertions namespace, which src/ imports (OpenningScene.cs) but
// does not call.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
