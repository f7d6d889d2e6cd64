using System;
using System.Drawing;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Defines text formatting properties including paginate bounds and breaking behavior.
    /// </summary>
    public class PdfTextLayout
    {
        #region Fields
        private float m_lineIndent;
        private long m_characterSpacing;
        private int m_wordSpacing;
        private int[] m_lineFillColors;
        private long m_rgba;
        private bool m_bClip;
        private RectangleF m_SplitRect;
        private byte mColumnResult;
        private PdfLayoutType m_layouttype;
        private PdfLayoutBreakType m_layoutbreaktype;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the layoutmodel(paginate or onepage)
        /// </summary>
        public PdfLayoutType Layout
        {
            get { return m_layouttype; }
            set { m_layouttype = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="PdfLayoutBreakType"/> determining how to fit text.
        /// </summary>
        public PdfLayoutBreakType Break
        {
            get
            {
                return m_layoutbreaktype;
            }
            set
            {
                m_layoutbreaktype = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="RectangleF"/> defining paginate boundaries.
        /// </summary>
        public RectangleF PaginateBounds
        {
            get
            {
                return m_SplitRect;
            }
            set
            {
                m_SplitRect = value;
                m_bClip = true;
            }
        }

        internal bool UsePaginateBounds
        {
            get
            {
                return m_bClip;
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfTextLayout"/> class.
        /// </summary>
        public PdfTextLayout()
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="PdfTextLayout"/> class.
        /// based on specified base format.
        /// </summary>
        /// <param name="baseFormat">The base <see cref="PdfTextLayout"/> format.</param>
        public PdfTextLayout(PdfTextLayout baseFormat)
            : this()
        {
            if (baseFormat == null)
            {
                throw new ArgumentNullException();
            }
            this.Break = baseFormat.Break;
            this.Layout = baseFormat.Layout;
            this.PaginateBounds = baseFormat.PaginateBounds;
            this.m_bClip = baseFormat.UsePaginateBounds;
        }
        #endregion
    }
}
