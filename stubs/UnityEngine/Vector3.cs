// Stand-in for the Unity engine's Vector3, which can't be had here; System.Numerics does the arithmetic.
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        internal N.Vector3 numerics => new N.Vector3(x, y, z);

        internal static Vector3 From(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => From(a.numerics + b.numerics);
        public static Vector3 operator -(Vector3 a, Vector3 b) => From(a.numerics - b.numerics);
        public static Vector3 operator *(Vector3 a, float d) => From(a.numerics * d);

        public static float Distance(Vector3 a, Vector3 b) => N.Vector3.Distance(a.numerics, b.numerics);

        public static Vector3 ProjectOnPlane(Vector3 vector, Vector3 planeNormal)
        {
            // A zero normal gives NaN components in this stub, unlike Unity, which returns the
            // vector unchanged when the normal's squared length is below its epsilon.
            var normal = N.Vector3.Normalize(planeNormal.numerics);
            return From(vector.numerics - normal * N.Vector3.Dot(vector.numerics, normal));
        }

        /// <summary>
        /// Makes the vector one long; a vector too short to have a direction becomes zero.
        /// </summary>
        public void Normalize()
        {
            float length = numerics.Length();
            this = length > 1e-5f ? this * (1f / length) : zero;
        }

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }
}
