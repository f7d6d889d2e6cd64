/*
 * Stores a glyph's horizontal advance, bearings and bounding box as floats in a mutable value
 * type, with each value exposed through a plain get/set property that does no checking or
 * conversion.
 */
namespace LanvoDex.General.Render.Font.TrueTypeFont
{
    /// <summary>
    /// Because this is a struct, assigning it copies every field, so setting a property on a copy
    /// leaves the original unchanged.
    /// </summary>
    public struct GlyphMatrix
    {
        private string name;
        private float hAdvance;
        private float hBearingX;
        private float hBearingY;
        /// <summary>
        /// The setters accept any values, so nothing ensures a minimum is at most its matching
        /// maximum.
        /// </summary>
        private float xMin;
        private float xMax;
        private float yMin;
        private float yMax;

        public float HAdvance
        {
            get { return this.hAdvance; }
            set { this.hAdvance = value; }
        }

        public float HBearingX
        {
            get { return this.hBearingX; }
            set { this.hBearingX = value; }
        }

        public float HBearingY
        {
            get { return this.hBearingY; }
            set { this.hBearingY = value; }
        }

        public float XMin
        {
            get { return this.xMin; }
            set { this.xMin = value; }
        }

        public float XMax
        {
            get { return this.xMax; }
            set { this.xMax = value; }
        }

        public float YMin
        {
            get { return this.yMin; }
            set { this.yMin = value; }
        }

        public float YMax
        {
            get { return this.yMax; }
            set { this.yMax = value; }
        }
    }
}
