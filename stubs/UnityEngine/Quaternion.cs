// Stand-in for the Unity engine's Quaternion, which can't be had here; System.Numerics does the arithmetic.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Quaternion, this stub has only the members below. It has no Euler,
    /// eulerAngles, Lerp, Slerp, LookRotation or == operator.
    /// </summary>
    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        private N.Quaternion numerics => new N.Quaternion(x, y, z, w);

        private static Quaternion From(N.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);

        /// <summary>
        /// b's rotation, then a's.
        /// </summary>
        public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.numerics * b.numerics);

        public static Vector3 operator *(Quaternion rotation, Vector3 point) => Vector3.From(N.Vector3.Transform(point.numerics, rotation.numerics));

        public static Quaternion Inverse(Quaternion rotation) => From(N.Quaternion.Inverse(rotation.numerics));

        public static Quaternion AngleAxis(float angle, Vector3 axis) =>
            From(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis.numerics), angle * MathF.PI / 180f));

        /// <summary>
        /// The shortest turn from one direction to another; identity when either has none.
        /// </summary>
        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            var from = fromDirection.numerics;
            var to = toDirection.numerics;
            if (from.LengthSquared() < 1e-10f || to.LengthSquared() < 1e-10f) return identity;
            from = N.Vector3.Normalize(from);
            to = N.Vector3.Normalize(to);
            float dot = N.Vector3.Dot(from, to);
            if (dot < -0.999999f)
            {
                var axis = N.Vector3.Cross(N.Vector3.UnitX, from);
                if (axis.LengthSquared() < 1e-6f) axis = N.Vector3.Cross(N.Vector3.UnitY, from);
                return From(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis), MathF.PI));
            }
            return From(N.Quaternion.Normalize(new N.Quaternion(N.Vector3.Cross(from, to), 1 + dot)));
        }

        /// <summary>
        /// The angle in degrees between two rotations.
        /// </summary>
        public static float Angle(Quaternion a, Quaternion b)
        {
            float dot = Math.Min(Math.Abs(N.Quaternion.Dot(a.numerics, b.numerics)), 1f);
            return dot > 1f - 1e-6f ? 0f : 2f * MathF.Acos(dot) * 180f / MathF.PI;
        }

        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
        {
            float angle = Angle(from, to);
            return angle == 0f ? to : From(N.Quaternion.Slerp(from.numerics, to.numerics, Math.Min(1f, maxDegreesDelta / angle)));
        }
    }
}
