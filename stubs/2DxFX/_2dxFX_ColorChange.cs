// Stand-in for _2dxFX_ColorChange (2DxFX sprite-effect package, global namespace): a hue/saturation/brightness
// effect; inert, keeps the values set.
using UnityEngine;

public class _2dxFX_ColorChange : MonoBehaviour
{
    public float _HueShift;

    public float _Saturation;

    public float _ValueBrightness;
}
