// Written from its callers (PdfPageSettings, sections, layouters, the viewers): the margins of a
// page, in points.
using System;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// The margins of a page.
    /// </summary>
    public class PdfMargins : ICloneable
    {
        private float left;
        private float top;
        private float right;
        private float bottom;

        public PdfMargins()
        {
        }

        public PdfMargins(float margin)
        {
            SetAll(margin);
        }

        public PdfMargins(float leftRight, float topBottom)
        {
            SetAll(leftRight, topBottom);
        }

        public PdfMargins(float left, float top, float right, float bottom)
        {
            SetAll(left, top, right, bottom);
        }

        public float Left
        {
            get { return left; }
            set { left = value; }
        }

        public float Top
        {
            get { return top; }
            set { top = value; }
        }

        public float Right
        {
            get { return right; }
            set { right = value; }
        }

        public float Bottom
        {
            get { return bottom; }
            set { bottom = value; }
        }

        /// <summary>
        /// Sets all four margins to the value.
        /// </summary>
        public float All
        {
            set { SetAll(value); }
        }

        internal void SetAll(float margin)
        {
            SetAll(margin, margin, margin, margin);
        }

        internal void SetAll(float leftRight, float topBottom)
        {
            SetAll(leftRight, topBottom, leftRight, topBottom);
        }

        internal void SetAll(float left, float top, float right, float bottom)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
