// Engine-internal helper for the Transform stand-in: the Euler conversion of Transform.eulerAngles
// (Unity conventions: degrees applied Z, then X, then Y; read back in 0..360, with values
// within 0.00005 of 360 read as 0), and division by a scale that may be zero. The rest of the hierarchy
// maths is Quaternion's and Vector3's. This conversion stays apart from Quaternion.Euler / eulerAngles
// because the two round differently (in the last float digits and near 360), and the game compares
// eulerAngles.z with 0 exactly.
using System;

namespace UnityEngine
{
    internal static class TransformMath
    {
        internal static Vector3 InverseScale(Vector3 a, Vector3 s)
        {
            return new Vector3(Div(a.x, s.x), Div(a.y, s.y), Div(a.z, s.z));
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        /// <summary>Euler angles (degrees, 0..360) of a rotation.</summary>
        internal static Vector3 ToEuler(Quaternion q)
        {
            q = Quaternion.Normalize(q);
            double x = q.x, y = q.y, z = q.z, w = q.w;
            double r00 = 1 - 2 * (y * y + z * z);
            double r02 = 2 * (x * z + w * y);
            double r10 = 2 * (x * y + w * z);
            double r11 = 1 - 2 * (x * x + z * z);
            double r12 = 2 * (y * z - w * x);
            double r20 = 2 * (x * z - w * y);
            double r22 = 1 - 2 * (x * x + y * y);
            double sx = Math.Max(-1.0, Math.Min(1.0, -r12));
            double ex = Math.Asin(sx);
            double ey, ez;
            if (Math.Abs(sx) < 0.9999999)
            {
                ey = Math.Atan2(r02, r22);
                ez = Math.Atan2(r10, r11);
            }
            else
            {
                ey = Math.Atan2(-r20, r00);
                ez = 0;
            }
            double r2d = 180.0 / Math.PI;
            return new Vector3(Wrap(ex * r2d), Wrap(ey * r2d), Wrap(ez * r2d));
        }

        private static float Wrap(double degrees)
        {
            double d = degrees % 360.0;
            if (d < 0)
            {
                d += 360.0;
            }
            if (d >= 359.99995)
            {
                d = 0;
            }
            return (float)d;
        }
    }
}
