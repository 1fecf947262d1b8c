/*
 * Plain float vectors of two, three and four components with public fields. Only Vector3 carries
 * arithmetic: sums, differences, cross product, squared length and in-place normalizing.
 */
using System;

namespace DalnoRo.Framework.MathLib
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            // Right-handed cross product. For example, (1,0,0) × (0,1,0) gives (0*0-0*1, 0*0-1*0,
            // 1*1-0*0) = (0,0,1).
            return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        public float LengthSquared()
        {
            // Returns the length without the square root, which Normalize takes itself.
            return X * X + Y * Y + Z * Z;
        }

        /// <summary>
        /// Scales this vector in place to unit length; a zero vector is left as it is.
        /// </summary>
        public void Normalize()
        {
            // The root is taken in double and narrowed to float. For example, (3,0,4) has length 5
            // and becomes (0.6,0,0.8).
            float length = (float)Math.Sqrt(LengthSquared());
            if (length > 0f)
            {
                X /= length;
                Y /= length;
                Z /= length;
            }
        }
    }

    public struct Vector4
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Vector4(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }
    }
}
