using DalnoRo.Framework.MathLib;

namespace DalnoRo.Framework.Graphics
{
    /// <summary>
    /// One mesh vertex: position, normal and texture coordinates.
    /// </summary>
    public struct SVertex
    {
        public Vector3 Position { get; set; }
        public Vector3 Normal { get; set; }
        public Vector2 TextureCoordinates { get; set; }

        public SVertex(Vector3 position, Vector3 normal, Vector2 uv)
        {
            Position = position;
            Normal = normal;
            TextureCoordinates = uv;
        }
    }
}
