// Stand-in for _2dxFX_Shiny_Reflect (2DxFX sprite-effect package, global namespace): a shine effect; inert, the game
// only adds and removes it.
using UnityEngine;

public class _2dxFX_Shiny_Reflect : MonoBehaviour
{
}
