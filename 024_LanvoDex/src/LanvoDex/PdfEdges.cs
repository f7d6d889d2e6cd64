/*
 * Stores four integer edge values, one for each side, starting at zero unless the four-argument
 * constructor supplies them. All writes one value to every side. IsAll, visible only inside the
 * assembly, reports whether all four sides currently hold the same value.
 */
namespace LanvoDex
{
    public class PdfEdges
    {
        private int left;

        private int right;

        private int top;

        private int bottom;

        public int Left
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

        public int Right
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

        public int Top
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

        public int Bottom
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

        public int All
        {
            set
            {
                left = right = top = bottom = value;
            }
        }

        internal bool IsAll
        {
            get
            {
                // Checks right, top and bottom each against left. For example, 2,2,2,3 passes the
                // first two tests and fails at bottom, giving false.
                if (left != right)
                {
                    return false;
                }
                if (left != top)
                {
                    return false;
                }
                return left == bottom;
            }
        }

        public PdfEdges()
        {
        }

        /// <summary>
        /// Arguments run left, right, top, bottom, so swapping them silently puts values on the
        /// wrong sides.
        /// </summary>
        public PdfEdges(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }
    }
}
