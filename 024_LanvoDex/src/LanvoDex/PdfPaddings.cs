/*
 * Stores four float padding values, one for each side. The parameterless constructor sets each
 * side to 0.5, while the four-argument form takes explicit values in left, right, top, bottom
 * order. All sets every side at once and, having no getter, cannot be read back.
 */
namespace LanvoDex
{
    public class PdfPaddings
    {
        private float left;

        private float right;

        private float top;

        private float bottom;

        public float Left
        {
            get
            {
                return left;
            }
            set
            {
                left = value;
            }
        }

        public float Right
        {
            get
            {
                return right;
            }
            set
            {
                right = value;
            }
        }

        public float Top
        {
            get
            {
                return top;
            }
            set
            {
                top = value;
            }
        }

        public float Bottom
        {
            get
            {
                return bottom;
            }
            set
            {
                bottom = value;
            }
        }

        public float All
        {
            set
            {
                left = right = top = bottom = value;
            }
        }

        public PdfPaddings()
        {
            // Unlike PdfEdges, a default instance is not zero: each side starts at 0.5.
            left = (right = (top = (bottom = 0.5f)));
        }

        public PdfPaddings(float left, float right, float top, float bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }
    }
}
