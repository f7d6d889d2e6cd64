namespace LanvoDex
{    
    /// <summary>
    /// represents pdf edges, including left,right,top and bottom.
    /// </summary>
    public class PdfEdges
    {
        /// <summary>
        /// gets or sets the left edge.
        /// </summary>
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
        /// <summary>
        /// gets or sets the right edge.
        /// </summary>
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
        /// <summary>
        /// gets or sets the Top edge
        /// </summary>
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
        /// <summary>
        /// gets or sets the bottom edge
        /// </summary>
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
        /// <summary>
        ///  sets all of the left,right,top and bottom edges with the give value.
        /// </summary>
        public int All
        {
            set 
            {
                // One value is copied to all four edges, so afterwards IsAll is true. No range
                // check is done; negative widths are stored as given.
                left = right =top = bottom = value ;
            }
        }

        /// <summary>
        /// returns true only all of the left, right, top and bottom edges are equal.
        /// </summary>
        internal bool IsAll
        {
            get
            {

                // Exact integer comparison, so the check is transitive: three pairwise tests cover
                // all four edges. A new PdfEdges is all zero and reports true here.
                if (left == right && right == top && top == bottom)
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfEdges"/> class.
        /// </summary>
        public PdfEdges() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfEdges"/> class with the argument left, right, top and bottom edge.
        /// </summary>
        /// <param name="left">The left edge</param>
        /// <param name="right">The Right edge</param>
        /// <param name="top">The top edge</param>
        /// <param name="bottom">The bottom edge</param>
        public PdfEdges (int left,int right,int top , int bottom)
        {
            // Parameters shadow the fields, so the this. qualifier is required; a bare "left =
            // left" would change only the parameter.
            this.left = left;
            this.right =right ;
            this.top = top;
            this.bottom = bottom;
        }  
        int left;
        int right;
        int top;
        int bottom;
    }

    /// <summary>
    /// represents the paddings of pdf. This class provides left, right, top and bottom paddings of pdf.
    /// </summary>
    public class PdfPaddings
    {

        /// <summary>
        /// Fields are private by default. The public properties and All are the only way callers
        /// reach them.
        /// </summary>
        float lp;
        float rp;
        float tp;
        /// <summary>
        /// gets or sets the left padding.
        /// </summary>
        public float Left
        {
            get
            {
                return lp;
            }
            set
            {
                lp = value;
            }
        }
        /// <summary>
        /// gets or sets the right padding.
        /// </summary>
        public float Right
        {
            get
            {
                return rp;
            }
            set
            {
                rp = value;
            }
        }
        /// <summary>
        /// gets or sets the top padding.
        /// </summary>
        public float Top
        {
            get
            {
                return tp;
            }
            set
            {
                tp = value;
            }
        }
        /// <summary>
        /// gets or sets the bottom padding.
        /// </summary>
        public float Bottom
        {
            get
            {
                return bp;
            }
            set
            {
                bp = value;
            }
        }
        /// <summary>
        /// sets the all of the paddings(left, right, top and bottom) with the given value.
        /// </summary>
        public float All
        {
            set
            {
                // The chained assignment evaluates right to left, so all four fields receive the
                // same value. There is no getter, because one value cannot describe four paddings
                // that differ.
                this.lp = this.rp = this.tp = this.bp = value;
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPaddings"/> class.
        /// </summary>
        public PdfPaddings() { lp = rp = tp = bp = 0.5f; }
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPaddings"/> class.
        /// </summary>
        /// <param name="left">The padding of left.</param>
        /// <param name="right">The padding of right.</param>
        /// <param name="top">The padding of top.</param>
        /// <param name="bottom">The padding of bottom.</param>
        public PdfPaddings(float left, float right, float top, float bottom)
        {
            // Values are stored without validation; NaN, infinity and negative paddings pass
            // through unchanged.
            this.lp = left;
            this.rp = right;
            this.tp = top;
            this.bp = bottom;
        }

        /// <summary>
        /// The bottom padding field is declared here, apart from the other three. The parameterless
        /// constructor still sets it to 0.5, and the four-argument one assigns it.
        /// </summary>
        float bp;
    }
}
