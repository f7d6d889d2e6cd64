#region Using Directives
using System.Drawing;
using LanvoDex;


#endregion

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Represents the layout result for HTML text.
    /// </summary>
    public class PdfLayoutHTMLResult : PdfLayoutResult
    {
        #region Fields
        private int m_index;
        private bool[] m_flags;
        private RectangleF m_HTMLViewBounds;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the actual PDF view bounds for HTML.
        /// </summary>
        public RectangleF HTMLViewBounds
        {
            get
            {
                return m_HTMLViewBounds;
            }
        }
        #endregion

        #region Constructors
        internal PdfLayoutHTMLResult(PdfPageBase page, RectangleF bounds, RectangleF HTMLViewBounds)
            : base(page, bounds)
        {
            m_HTMLViewBounds = HTMLViewBounds;
        }

        #endregion


    }
}
