namespace LanvoDex
{
    using LanvoDex.Graphics;

    /// <summary>
    /// Defines the borders of the table cell.
    /// </summary>
    public class PdfBorders
    {
        #region Fields
        PdfPen left;
        PdfPen right;
        PdfPen top;
        PdfPen bottom;        
        #endregion
        #region Properties
        /// <summary>
        /// Gets or sets Left border.
        /// </summary>
        /// <value>Border's left.</value>
        public PdfPen Left
        {
            get { return left; }
            set { left = value; }
        }
        /// <summary>
        /// Gets or sets Right border.
        /// </summary>
        /// <value>Border's right.</value>
        public PdfPen Right
        {
            get { return right; }
            set { right = value; }
        }
        /// <summary>
        /// Gets or sets Top border.
        /// </summary>
        /// <value>Border's top.</value>
        public PdfPen Top
        {
            get { return top; }
            set { top = value; }
        }
        /// <summary>
        /// Gets or sets Bottom border.
        /// </summary>
        /// <value>Border's bottom.</value>
        public PdfPen Bottom
        {
            get { return bottom; }
            set { bottom = value; }
        }
        /// <summary>
        /// Gets or sets All borders.
        /// </summary>
        /// <value>The border of all of the cells</value>
        public PdfPen All
        {
            set { left = right = top = bottom = value; }
        }
        /// <summary>
        /// Walk around flag for All.
        /// </summary>
        internal bool IsAll
        {
            get
            {
                return (left == right && right == top && top == bottom);
            }            
        }
        /// <summary>
        /// Gets the default Border.
        /// </summary>
        public static PdfBorders Default
        {
            get { return new PdfBorders(); }
        }
        #endregion

        #region Construction
        /// <summary>
        /// Initializes a new instance of the Borders class with the spesified border for all the cells
        /// </summary>
        public PdfBorders()
        {
            PdfPen pen = new PdfPen(new PdfRGBColor(0, 0, 0));
            pen.DashStyle = PdfDashStyle.Solid;            
            left = right = top = bottom = pen;
        }
        #endregion
    }
}
