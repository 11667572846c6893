// Stand-in for UnityEngine.Assertions (Unity engine): the game only imports the namespace and calls
// nothing in it, so an empty Assert is all there is (a namespace exists only while it holds a type).
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
