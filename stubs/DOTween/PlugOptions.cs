// Stand-in for DOTween's DG.Tweening.Plugins.Options: the per-value-type option structs that are the
// third type argument of TweenerCore<T1, T2, TPlugOptions>. They hold what the shortcuts set
// (snapping to whole numbers, one animated axis, alpha only, rotate mode).
namespace DG.Tweening.Plugins.Options
{
    public interface IPlugOptions
    {
    }

    public struct NoOptions : IPlugOptions
    {
    }

    public struct FloatOptions : IPlugOptions
    {
    }

    public struct VectorOptions : IPlugOptions
    {
        // Which axis is animated; the other components keep the target's current values.
        internal AxisConstraint axisConstraint;
        internal bool snapping;
    }

    public struct ColorOptions : IPlugOptions
    {
        // Only the alpha channel is animated (the DOFade shortcuts).
        internal bool alphaOnly;
    }

    public struct QuaternionOptions : IPlugOptions
    {
        internal RotateMode rotateMode;
    }

    internal enum AxisConstraint
    {
        None,
        Y
    }
}
