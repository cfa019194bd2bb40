// Stand-in for the UnityEngine.Assertions namespace: src/ imports it and calls none of Assert's members.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
