/*
 * Holds the per-page state for drawing an XPS fixed page onto a PDF page. The constructor captures
 * the target page and its canvas, the reader and the fixed page, and sets up a unit convertor and
 * an empty color-space map. The two accessors return the cached canvas and the shared private font
 * collection.
 */
using System;
using System.Collections.Generic;


using System.Drawing.Text;
using LanvoDex.Graphics;
using ImageList = LanvoDex.Utilities.ImageList;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Utilities;
using System.Web;
using LanvoDex.Exporting.XPS.Utilities;
using LanvoDex.ColorSpace;
using LanvoDex.Actions;
using Spire.License;

namespace LanvoDex
{
    partial class XpsPageRenderer : IDisposable
    {
        #region Fields
        PdfCanvas canvas;
		/// <summary>
		/// page
		/// </summary>
        PdfPageBase page;
		/// <summary>
		/// FixedPage
		/// </summary>
        FixedPage fixedPage;
		/// <summary>
		/// unit convertor
		/// </summary>
        PdfUnitConvertor unitConvertor;
        XpsDocumentReader cache;
        bool isFinished;
        ExportState currentMatrix;
       /// <summary>
       /// Canvas
       /// </summary>
        private Canvas currentCanvas;

        char[] separators = new char[] { ',' };

        /// <summary>
        /// Starts empty for each renderer, so cached ICC color spaces are reused only within this
        /// page.
        /// </summary>
        Dictionary<ColorSpaceKey, PdfICCColorSpace> colorSpaces;

        int counter;

        bool useXpsCanvas;
        #endregion

        public XpsPageRenderer(PdfPageBase page, XpsDocumentReader reader, FixedPage fixedPage, bool useXpsCanvas)
        {
            int stringKey = 1;
            // Only page is checked; reader and fixedPage may still be null.
            if (page == null) throw new ArgumentNullException(PdfNamedAction.b("", stringKey + 1));

            this.fixedPage = fixedPage;
            this.page = page;
            // The canvas is read once here, and GetCanvas returns this cached reference.
            canvas = page.Canvas;
            unitConvertor = new PdfUnitConvertor();
            this.cache = reader;
            colorSpaces = new Dictionary<ColorSpaceKey, PdfICCColorSpace>();
            this.useXpsCanvas = useXpsCanvas;
        }

        internal PdfCanvas GetCanvas()
        {
            return canvas;
        }

        internal PrivateFontCollection GetPrivateFonts()
        {
            // This is a static collection shared by every renderer, not one owned by this
            // instance.
            return PdfDocumentBase.PrivateFonts;
        }
    }
}
