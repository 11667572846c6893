// Engine-internal helper for the Transform stand-in: quaternion and vector arithmetic on the raw x/y/z/w
// fields (Unity conventions: Euler angles in degrees applied Z, then X, then Y), so the hierarchy maths does
// not depend on which operators the math stand-ins offer.
using System;

namespace UnityEngine
{
    internal static class TransformMath
    {
        internal static Vector3 V(float x, float y, float z)
        {
            return new Vector3(x, y, z);
        }

        internal static Quaternion Q(float x, float y, float z, float w)
        {
            var q = new Quaternion();
            q.x = x;
            q.y = y;
            q.z = z;
            q.w = w;
            return q;
        }

        internal static Quaternion Identity
        {
            get { return Q(0f, 0f, 0f, 1f); }
        }

        internal static Quaternion Normalize(Quaternion q)
        {
            double n = Math.Sqrt((double)q.x * q.x + (double)q.y * q.y + (double)q.z * q.z + (double)q.w * q.w);
            if (n < 1e-12)
            {
                return Identity;
            }
            return Q((float)(q.x / n), (float)(q.y / n), (float)(q.z / n), (float)(q.w / n));
        }

        internal static Quaternion Mul(Quaternion a, Quaternion b)
        {
            return Q(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        internal static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n < 1e-12f)
            {
                return Identity;
            }
            return Q(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        internal static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
            float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2;
            float xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
            float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
            return V(
                (1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
                (xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
                (xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
        }

        internal static Vector3 Add(Vector3 a, Vector3 b)
        {
            return V(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        internal static Vector3 Sub(Vector3 a, Vector3 b)
        {
            return V(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        internal static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return V(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        internal static Vector3 InverseScale(Vector3 a, Vector3 s)
        {
            return V(Div(a.x, s.x), Div(a.y, s.y), Div(a.z, s.z));
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        /// <summary>Unity's Quaternion.Euler: rotation about Z, then X, then Y (degrees).</summary>
        internal static Quaternion FromEuler(Vector3 euler)
        {
            double d2r = Math.PI / 180.0;
            double hx = euler.x * d2r * 0.5, hy = euler.y * d2r * 0.5, hz = euler.z * d2r * 0.5;
            var qx = Q((float)Math.Sin(hx), 0f, 0f, (float)Math.Cos(hx));
            var qy = Q(0f, (float)Math.Sin(hy), 0f, (float)Math.Cos(hy));
            var qz = Q(0f, 0f, (float)Math.Sin(hz), (float)Math.Cos(hz));
            return Mul(Mul(qy, qx), qz);
        }

        /// <summary>Euler angles (degrees, 0..360) of a rotation, inverse of FromEuler.</summary>
        internal static Vector3 ToEuler(Quaternion q)
        {
            q = Normalize(q);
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
            return V(Wrap(ex * r2d), Wrap(ey * r2d), Wrap(ez * r2d));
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

        /// <summary>Rotation whose forward (Z) axis points along forward, with the given up hint.</summary>
        internal static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            double fl = Math.Sqrt(forward.x * forward.x + forward.y * forward.y + forward.z * forward.z);
            if (fl < 1e-9)
            {
                return Identity;
            }
            double fx = forward.x / fl, fy = forward.y / fl, fz = forward.z / fl;
            // right = up x forward
            double rx = up.y * fz - up.z * fy, ry = up.z * fx - up.x * fz, rz = up.x * fy - up.y * fx;
            double rl = Math.Sqrt(rx * rx + ry * ry + rz * rz);
            if (rl < 1e-9)
            {
                // forward parallel to up: pick any perpendicular right
                rx = 1; ry = 0; rz = 0;
                if (Math.Abs(fx) > 0.9)
                {
                    rx = 0; ry = 0; rz = 1;
                }
                double d = rx * fx + ry * fy + rz * fz;
                rx -= d * fx; ry -= d * fy; rz -= d * fz;
                rl = Math.Sqrt(rx * rx + ry * ry + rz * rz);
            }
            rx /= rl; ry /= rl; rz /= rl;
            // up' = forward x right
            double ux = fy * rz - fz * ry, uy = fz * rx - fx * rz, uz = fx * ry - fy * rx;
            // matrix columns: right, up, forward
            double m00 = rx, m01 = ux, m02 = fx;
            double m10 = ry, m11 = uy, m12 = fy;
            double m20 = rz, m21 = uz, m22 = fz;
            double trace = m00 + m11 + m22;
            double qw, qx, qy, qz;
            if (trace > 0)
            {
                double s = Math.Sqrt(trace + 1.0) * 2;
                qw = 0.25 * s;
                qx = (m21 - m12) / s;
                qy = (m02 - m20) / s;
                qz = (m10 - m01) / s;
            }
            else if (m00 > m11 && m00 > m22)
            {
                double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2;
                qw = (m21 - m12) / s;
                qx = 0.25 * s;
                qy = (m01 + m10) / s;
                qz = (m02 + m20) / s;
            }
            else if (m11 > m22)
            {
                double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2;
                qw = (m02 - m20) / s;
                qx = (m01 + m10) / s;
                qy = 0.25 * s;
                qz = (m12 + m21) / s;
            }
            else
            {
                double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2;
                qw = (m10 - m01) / s;
                qx = (m02 + m20) / s;
                qy = (m12 + m21) / s;
                qz = 0.25 * s;
            }
            return Normalize(Q((float)qx, (float)qy, (float)qz, (float)qw));
        }
    }
}
