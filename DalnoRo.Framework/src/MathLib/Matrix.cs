/*
 * A value-type 4x4 float matrix whose sixteen public fields are also reached through a private row
 * and column indexer. Identity, SetColumn and the product all read or write through that indexer,
 * so the field layout and the flat index row * 4 + column must stay in step.
 */
namespace DalnoRo.Framework.MathLib
{
    /// <summary>
    /// A 4x4 matrix; Mrc is row r, column c. Points are column vectors, so the translation sits in
    /// column 3 and a * b applies b first.
    /// </summary>
    public struct Matrix
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public static Matrix Identity
        {
            get
            {
                // default(Matrix) zeroes every field, so only the four diagonal entries need
                // setting.
                Matrix m = default(Matrix);
                m.M11 = m.M22 = m.M33 = m.M44 = 1f;
                return m;
            }
        }

        /// <summary>
        /// Writes X, Y, Z and W into rows 0 to 3 of one column. For example, column 3 with (tx, ty,
        /// tz, 1) places a translation. As a struct method, it changes only the variable it is
        /// called on.
        /// </summary>
        public void SetColumn(int column, Vector4 value)
        {
            this[0, column] = value.X;
            this[1, column] = value.Y;
            this[2, column] = value.Z;
            this[3, column] = value.W;
        }

        private float this[int row, int column]
        {
            get
            {
                // The flat index picks the field. For example, row 2, column 3 gives 11, which is
                // M34, and any sum outside 0 to 15 throws.
                switch (row * 4 + column)
                {
                    case 0: return M11; case 1: return M12; case 2: return M13; case 3: return M14;
                    case 4: return M21; case 5: return M22; case 6: return M23; case 7: return M24;
                    case 8: return M31; case 9: return M32; case 10: return M33; case 11: return M34;
                    case 12: return M41; case 13: return M42; case 14: return M43; case 15: return M44;
                }
                throw new System.ArgumentOutOfRangeException("row");
            }
            set
            {
                switch (row * 4 + column)
                {
                    case 0: M11 = value; break; case 1: M12 = value; break; case 2: M13 = value; break; case 3: M14 = value; break;
                    case 4: M21 = value; break; case 5: M22 = value; break; case 6: M23 = value; break; case 7: M24 = value; break;
                    case 8: M31 = value; break; case 9: M32 = value; break; case 10: M33 = value; break; case 11: M34 = value; break;
                    case 12: M41 = value; break; case 13: M42 = value; break; case 14: M43 = value; break; case 15: M44 = value; break;
                    default: throw new System.ArgumentOutOfRangeException("row");
                }
            }
        }

        /// <summary>
        /// The parameters are copies, so a * a is fine: result is built apart from both inputs.
        /// </summary>
        public static Matrix operator *(Matrix a, Matrix b)
        {
            Matrix result = default(Matrix);
            for (int row = 0; row < 4; row++)
            {
                for (int column = 0; column < 4; column++)
                {
                    float sum = 0f;
                    for (int k = 0; k < 4; k++)
                    {
                        // The row of a is dotted with the column of b. For example, result.M14 =
                        // a.M11*b.M14 + a.M12*b.M24 + a.M13*b.M34 + a.M14*b.M44.
                        sum += a[row, k] * b[k, column];
                    }
                    result[row, column] = sum;
                }
            }
            return result;
        }
    }
}
