// Stand-in for the Revit API (host): geometry values (XYZ, UV, Transform, BoundingBoxXYZ) and unit
// conversion. Written for this repository from the add-in's calls; the math is done for real.
using System;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    /// <summary>A point or vector in feet.</summary>
    public class XYZ
    {
        public XYZ() { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static XYZ Zero { get { return new XYZ(0, 0, 0); } }
        public static XYZ BasisX { get { return new XYZ(1, 0, 0); } }
        public static XYZ BasisY { get { return new XYZ(0, 1, 0); } }
        public static XYZ BasisZ { get { return new XYZ(0, 0, 1); } }

        public double GetLength() { return Math.Sqrt(X * X + Y * Y + Z * Z); }
        public double DotProduct(XYZ o) { return X * o.X + Y * o.Y + Z * o.Z; }
        public XYZ CrossProduct(XYZ o) { return new XYZ(Y * o.Z - Z * o.Y, Z * o.X - X * o.Z, X * o.Y - Y * o.X); }
        public XYZ Normalize() { double l = GetLength(); return l == 0 ? new XYZ(0, 0, 0) : this / l; }

        public static XYZ operator +(XYZ a, XYZ b) { return new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static XYZ operator -(XYZ a, XYZ b) { return new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static XYZ operator -(XYZ a) { return new XYZ(-a.X, -a.Y, -a.Z); }
        public static XYZ operator *(XYZ a, double s) { return new XYZ(a.X * s, a.Y * s, a.Z * s); }
        public static XYZ operator *(double s, XYZ a) { return a * s; }
        public static XYZ operator /(XYZ a, double s) { return new XYZ(a.X / s, a.Y / s, a.Z / s); }

        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", X, Y, Z); }
    }

    /// <summary>A 2D parameter value (texture coordinates here, in feet).</summary>
    public class UV
    {
        public UV() { }
        public UV(double u, double v) { U = u; V = v; }
        public double U { get; }
        public double V { get; }
    }

    /// <summary>An affine transform: point' = Origin + x*BasisX + y*BasisY + z*BasisZ.</summary>
    public class Transform
    {
        public Transform(Transform source) : this(source.BasisX, source.BasisY, source.BasisZ, source.Origin) { }
        private Transform(XYZ bx, XYZ by, XYZ bz, XYZ origin) { BasisX = bx; BasisY = by; BasisZ = bz; Origin = origin; }

        public XYZ Origin { get; set; }
        public XYZ BasisX { get; set; }
        public XYZ BasisY { get; set; }
        public XYZ BasisZ { get; set; }

        /// <summary>A new identity transform each time (the result may be changed by the caller).</summary>
        public static Transform Identity { get { return new Transform(XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ, XYZ.Zero); } }

        public static Transform CreateTranslation(XYZ vector) { return new Transform(XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ, vector); }

        /// <summary>Right-handed rotation by angle (radians) about an axis through the origin.</summary>
        public static Transform CreateRotation(XYZ axis, double angle)
        {
            XYZ k = axis.Normalize();
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            double x = k.X, y = k.Y, z = k.Z;
            // Columns of the Rodrigues rotation matrix.
            XYZ bx = new XYZ(t * x * x + c, t * x * y + s * z, t * x * z - s * y);
            XYZ by = new XYZ(t * x * y - s * z, t * y * y + c, t * y * z + s * x);
            XYZ bz = new XYZ(t * x * z + s * y, t * y * z - s * x, t * z * z + c);
            return new Transform(bx, by, bz, XYZ.Zero);
        }

        public XYZ OfVector(XYZ v) { return BasisX * v.X + BasisY * v.Y + BasisZ * v.Z; }
        public XYZ OfPoint(XYZ p) { return Origin + OfVector(p); }

        public double Determinant { get { return BasisX.DotProduct(BasisY.CrossProduct(BasisZ)); } }

        /// <summary>Composition: (a * b).OfPoint(p) == a.OfPoint(b.OfPoint(p)).</summary>
        public Transform Multiply(Transform right) { return new Transform(OfVector(right.BasisX), OfVector(right.BasisY), OfVector(right.BasisZ), OfPoint(right.Origin)); }
        public static Transform operator *(Transform left, Transform right) { return left.Multiply(right); }

        public Transform Inverse
        {
            get
            {
                double det = Determinant;
                if (Math.Abs(det) < 1e-12) throw new InvalidOperationException("The transform is not invertible.");
                // Rows of the inverse of the matrix whose columns are the bases.
                XYZ r0 = BasisY.CrossProduct(BasisZ) / det, r1 = BasisZ.CrossProduct(BasisX) / det, r2 = BasisX.CrossProduct(BasisY) / det;
                Transform inv = new Transform(new XYZ(r0.X, r1.X, r2.X), new XYZ(r0.Y, r1.Y, r2.Y), new XYZ(r0.Z, r1.Z, r2.Z), XYZ.Zero);
                inv.Origin = -inv.OfVector(Origin);
                return inv;
            }
        }

        public override string ToString() { return "Transform(X" + BasisX + " Y" + BasisY + " Z" + BasisZ + " O" + Origin + ")"; }
    }

    public class BoundingBoxXYZ
    {
        public BoundingBoxXYZ() { Min = XYZ.Zero; Max = XYZ.Zero; }
        public XYZ Min { get; set; }
        public XYZ Max { get; set; }

        /// <summary>Axis-aligned box around the eight corners of (min, max) mapped through t.</summary>
        internal static BoundingBoxXYZ Around(XYZ min, XYZ max, Transform t)
        {
            double[] lo = { double.MaxValue, double.MaxValue, double.MaxValue };
            double[] hi = { double.MinValue, double.MinValue, double.MinValue };
            for (int i = 0; i < 8; i++)
            {
                XYZ p = t.OfPoint(new XYZ((i & 1) == 0 ? min.X : max.X, (i & 2) == 0 ? min.Y : max.Y, (i & 4) == 0 ? min.Z : max.Z));
                lo[0] = Math.Min(lo[0], p.X); lo[1] = Math.Min(lo[1], p.Y); lo[2] = Math.Min(lo[2], p.Z);
                hi[0] = Math.Max(hi[0], p.X); hi[1] = Math.Max(hi[1], p.Y); hi[2] = Math.Max(hi[2], p.Z);
            }
            return new BoundingBoxXYZ { Min = new XYZ(lo[0], lo[1], lo[2]), Max = new XYZ(hi[0], hi[1], hi[2]) };
        }

        internal static BoundingBoxXYZ Union(BoundingBoxXYZ a, BoundingBoxXYZ b)
        {
            if (a == null || b == null) return a ?? b;
            return new BoundingBoxXYZ { Min = new XYZ(Math.Min(a.Min.X, b.Min.X), Math.Min(a.Min.Y, b.Min.Y), Math.Min(a.Min.Z, b.Min.Z)),
                                        Max = new XYZ(Math.Max(a.Max.X, b.Max.X), Math.Max(a.Max.Y, b.Max.Y), Math.Max(a.Max.Z, b.Max.Z)) };
        }
    }

    /// <summary>Length display units (the ones a real-world texture scale can carry).</summary>
    public enum DisplayUnitType { DUT_METERS, DUT_CENTIMETERS, DUT_MILLIMETERS, DUT_DECIMETERS, DUT_METERS_CENTIMETERS, DUT_DECIMAL_FEET, DUT_FEET_FRACTIONAL_INCHES, DUT_DECIMAL_INCHES, DUT_FRACTIONAL_INCHES }

    public static class UnitUtils
    {
        /// <summary>Converts a length in the given unit to internal units (feet).</summary>
        public static double ConvertToInternalUnits(double value, DisplayUnitType displayUnit) { return value / UnitsPerFoot(displayUnit); }
        /// <summary>
        /// Only length units are converted here; any other value throws. The Revit UnitUtils also
        /// converts units of other kinds, such as degrees to radians.
        /// </summary>
        private static double UnitsPerFoot(DisplayUnitType unit)
        {
            switch (unit)
            {
                case DisplayUnitType.DUT_METERS:
                case DisplayUnitType.DUT_METERS_CENTIMETERS: return 0.3048;
                case DisplayUnitType.DUT_DECIMETERS: return 3.048;
                case DisplayUnitType.DUT_CENTIMETERS: return 30.48;
                case DisplayUnitType.DUT_MILLIMETERS: return 304.8;
                case DisplayUnitType.DUT_DECIMAL_FEET:
                case DisplayUnitType.DUT_FEET_FRACTIONAL_INCHES: return 1.0;
                case DisplayUnitType.DUT_DECIMAL_INCHES:
                case DisplayUnitType.DUT_FRACTIONAL_INCHES: return 12.0;
                default: throw new ArgumentException("Not a length unit: " + unit, "displayUnit");
            }
        }
    }
}
