// Stand-in for DOTween's (DG.Tweening) enums and callback delegates: Ease (the easing curves, evaluated
// by EaseManager), LoopType, RotateMode, TweenCallback, and DG.Tweening.Core's DOGetter/DOSetter.
namespace DG.Tweening
{
    // The order matters: serialized Ease fields hold the value's number.
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuart,
        OutQuart,
        InOutQuart,
        InQuint,
        OutQuint,
        InOutQuint,
        InExpo,
        OutExpo,
        InOutExpo,
        InCirc,
        OutCirc,
        InOutCirc,
        InElastic,
        OutElastic,
        InOutElastic,
        InBack,
        OutBack,
        InOutBack,
        InBounce,
        OutBounce,
        InOutBounce
    }

    public enum LoopType
    {
        // Each loop starts again from the start value.
        Restart,
        // Odd loops play backwards.
        Yoyo
    }

    public enum RotateMode
    {
        // Shortest way to the end angles (never more than 180 degrees per axis).
        Fast,
        // The end angles are taken literally, so a tween can turn more than a full circle.
        FastBeyond360
    }

    public delegate void TweenCallback();
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
