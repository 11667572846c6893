// Stand-in for _2dxFX_Color (2DxFX sprite-effect package, global namespace): a tint effect; inert, keeps the colour set.
using UnityEngine;

public class _2dxFX_Color : MonoBehaviour
{
    public Color _Color;
}
