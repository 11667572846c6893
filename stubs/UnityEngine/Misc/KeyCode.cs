// Stand-in for UnityEngine.KeyCode (Unity input): the key codes the game names (its debug shortcuts), with Unity's values.
namespace UnityEngine
{
    public enum KeyCode
    {
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        B = 98,
        C = 99,
        D = 100,
        F = 102,
        H = 104,
        I = 105,
        L = 108,
        M = 109,
        N = 110,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        W = 119
    }
}
