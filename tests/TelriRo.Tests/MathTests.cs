/*
 * Checks the math helpers the export relies on: turning host transforms into matrices, cross
 * products with normalizing, and byte colours.
 */
using Autodesk.Revit.DB;
using DalnoRo.Framework.MathLib;
using MaterialLibraryExport;
using Xunit;

namespace TelriRo.Tests
{
    public class MathTests
    {
        [Fact]
        public void WorldTransformComposesParentThenChild()
        {
            // A parent turned a quarter about Z and moved by (10, 0, 0); a child moved by (1, 0, 0)
            // in the parent's frame lands at (10, 1, 0).
            Transform parent = Transform.CreateTranslation(new XYZ(10, 0, 0)) * Transform.CreateRotation(XYZ.BasisZ, System.Math.PI / 2);
            // The translation lands in the fourth column, M14 and M24, and the parent multiplies
            // on the left, so the child's offset is turned before the parent's move is added.
            Matrix world = MaterialLibraryHelper.TransformToMatrix(parent) * MaterialLibraryHelper.TransformToMatrix(Transform.CreateTranslation(new XYZ(1, 0, 0)));
            Assert.Equal(10f, world.M14, 4);
            Assert.Equal(1f, world.M24, 4);
            Assert.Equal(1f, world.M44, 4);
        }

        [Fact]
        public void CrossAndNormalizeGiveTheUnitFaceNormal()
        {
            Vector3 n = Vector3.Cross(new Vector3(2, 0, 0) - new Vector3(0, 0, 0), new Vector3(0, 3, 0));
            Assert.Equal(36f, n.LengthSquared());
            n.Normalize();
            Assert.Equal(new Vector3(0, 0, 1), n);
            // Normalizing a zero vector leaves it zero instead of dividing by zero.
            Vector3 zero = new Vector3();
            zero.Normalize();
            Assert.Equal(0f, zero.LengthSquared());
        }

        [Fact]
        public void ByteColoursAreScaledToUnitRange()
        {
            // Each byte is divided by 255, so 51 gives 0.2 and 255 gives 1; the float constructor
            // keeps its value unchanged.
            Color3 c = new Color3((byte)255, (byte)0, (byte)51);
            Assert.Equal(1f, c.Red);
            Assert.Equal(0.2f, c.Blue, 4);
            Assert.Equal(0.5f, new Color3(0.5f, 0f, 0f).Red);
        }
    }
}
