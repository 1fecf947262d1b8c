namespace DalnoRo.Framework.MathLib
{
    /// <summary>
    /// An RGB colour with channels from 0 to 1.
    /// </summary>
    public struct Color3
    {
        public float Red { get; set; }
        public float Green { get; set; }
        public float Blue { get; set; }

        public Color3(float red, float green, float blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }

        /// <summary>
        /// Byte channels (0..255) are scaled to 0..1.
        /// </summary>
        public Color3(byte red, byte green, byte blue)
            : this(red / 255f, green / 255f, blue / 255f)
        {
        }
    }

    /// <summary>
    /// An ARGB colour with channels from 0 to 1; alpha comes first.
    /// </summary>
    public struct Color4
    {
        public float Alpha { get; set; }
        public float Red { get; set; }
        public float Green { get; set; }
        public float Blue { get; set; }

        public Color4(float alpha, float red, float green, float blue)
        {
            Alpha = alpha;
            Red = red;
            Green = green;
            Blue = blue;
        }
    }
}
