using System;
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.Exceptions;

namespace LanvoDex.AutomaticFields
{
    //Defined dynamic automatic field
    /// <summary>
    /// Base class for all dynamic pdf automatic fields. Could be used as standalone abstract field compoent.
    /// </summary>
    public abstract class PdfDynamicField : PdfAutomaticField
    {
        #region Constructors

        public PdfDynamicField()
            : base()
        {
        }
        public PdfDynamicField(PdfFontBase font)
            : base(font)
        {
        }
        public PdfDynamicField(PdfFontBase font, PdfBrush brush)
            : base(font, brush)
        {
        }
        public PdfDynamicField(PdfFontBase font, RectangleF bounds)
            : base(font, bounds)
        {
        }
        #endregion
        #region Static Methods

        /// <summary>
        /// Returns PDF new page from canvas.
        /// </summary>
        internal static PdfNewPage GetNewPage(PdfCanvas graphics)
        {
            PdfNewPage result = graphics.Page as PdfNewPage;
            if (result == null)
                throw new NotSupportedException("NewPage_Only_Support_NewPage");
            return result;
        }
        /// <summary>
        /// Returns PDF loaded page from canvas.
        /// </summary>
        internal static PdfPageWidget GetPageWidget(PdfCanvas graphics)
        {
            PdfPageWidget result = graphics.Page as PdfPageWidget;
            if (result == null)
                throw new NotSupportedException("WidgetPage_Only_Support_WidgetPage");
            return result;
        }
        #endregion
    }

}
