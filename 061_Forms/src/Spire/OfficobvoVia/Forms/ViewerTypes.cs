// Types of 061 held by no folder, written from their callers: the page data the PDF and slide loaders hand to the page
// display (DocumentViewer OnPdfPageRendered/OnSlideRendered, ShowPdfPage/ShowSlide), the measured PDF page (LoadPdfPages),
// the Word page source and the Excel page bounds the loaders pass along, the bookmark link of a page (DocumentPagePanel
// DrawRectangle), the "please wait" panel shown while saving (its twin is 056's LoadingDialog, taken by path) and the
// spinner shown while pages load; and the licence hand-on of the PDF document (ApplyLicense), over LanvoDex's
// PdfDocument.SetCustomAttribute.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using LanvoDex;

namespace Spire.OfficobvoVia.Forms
{
    /// <summary>One rendered page of a PDF or a presentation: its index, all page sizes, its image, its text areas, the page count and the measured pages.</summary>
    internal class PageRenderData
    {
        private int index;
        private int count;
        private SizeF[] sizes;
        private Image image;
        private List<Dictionary<string, RectangleF>> regions;
        private List<PdfPageData> pages = new List<PdfPageData>();

        internal void SetIndex(int value) { index = value; }
        internal void SetSizes(SizeF[] value) { sizes = value; }
        internal void SetImage(Image value) { image = value; }
        internal void SetRegions(List<Dictionary<string, RectangleF>> value) { regions = value; }
        internal void SetPages(List<PdfPageData> value) { pages = value; }
        internal void SetCount(int value) { count = value; }

        internal int GetIndex() { return index; }
        internal Image GetImage() { return image; }
        internal SizeF[] GetSizes() { return sizes; }
        internal List<Dictionary<string, RectangleF>> GetRegions() { return regions; }
        internal List<PdfPageData> GetPages() { return pages; }
    }

    /// <summary>A PDF page measured for the page display.</summary>
    internal class PdfPageData
    {
        private SizeF size;

        internal PdfPageData(PdfPageBase page)
        {
        }

        /// <summary>Measures the page: its size in points when inPoints is set, else in pixels at 96 dpi (the unit the display lays PDF pages out in).</summary>
        internal void Measure(PdfPageBase page, bool inPoints)
        {
            SizeF points = page.Size;
            size = inPoints ? points : new SizeF(points.Width * 96f / 72f, points.Height * 96f / 72f);
        }

        internal double GetWidth() { return size.Width; }
        internal double GetHeight() { return size.Height; }
    }

    /// <summary>The laid-out pages of a rendered Word document (the viewer keeps it; nothing reads it yet).</summary>
    internal class PageSource
    {
    }

    /// <summary>A bounds area of a rendered Excel page (the loader passes a list of them along; nothing reads it).</summary>
    internal class PageBoundsData
    {
    }

    /// <summary>A bookmark link on a page: where it stands (1-based page, bounds in points) and where its bookmark stands.</summary>
    internal class BookmarkTarget
    {
        private readonly int pageNumber;
        private readonly RectangleF bounds;
        private readonly int destinationPage;
        private readonly RectangleF destinationBounds;

        internal BookmarkTarget(int pageNumber, RectangleF bounds, int destinationPage, RectangleF destinationBounds)
        {
            this.pageNumber = pageNumber;
            this.bounds = bounds;
            this.destinationPage = destinationPage;
            this.destinationBounds = destinationBounds;
        }

        internal int PageNumber() { return pageNumber; }
        internal RectangleF Bounds() { return bounds; }
        internal int DestinationPage() { return destinationPage; }
        internal RectangleF DestinationBounds() { return destinationBounds; }
    }

    /// <summary>The "please wait" panel shown while a document is saved (056's LoadingDialog: a label and a marquee bar).</summary>
    internal class ProgressPanel : LoadingDialog
    {
    }

    /// <summary>The spinner shown while the pages of a document load: SetProgressStyle sets its style, StartSpinning starts it, StopSpinning stops it.</summary>
    internal class LoadingIndicator : Control
    {
        private const int Spokes = 12;
        private readonly Timer timer = new Timer();
        private LoadingProgressStyle style;
        private int step;

        public LoadingIndicator()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
            Width = 60;
            Height = 60;
            timer.Interval = 80;
            timer.Tick += delegate { step = (step + 1) % Spokes; Invalidate(); };
        }

        internal void SetProgressStyle(LoadingProgressStyle value) { style = value; Invalidate(); }
        internal void StartSpinning() { timer.Start(); }
        internal void StopSpinning() { timer.Stop(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            float cx = Width / 2f, cy = Height / 2f, outer = System.Math.Min(Width, Height) / 2f - 4, inner = outer / 2f;
            for (int i = 0; i < Spokes; i++)
            {
                double angle = 2 * System.Math.PI * ((i + step) % Spokes) / Spokes;
                float cos = (float)System.Math.Cos(angle), sin = (float)System.Math.Sin(angle);
                Color color = Color.FromArgb(255 * (i + 1) / Spokes, Color.DodgerBlue);
                if (style == LoadingProgressStyle.Line)
                    using (Pen pen = new Pen(color, 3))
                        e.Graphics.DrawLine(pen, cx + inner * cos, cy + inner * sin, cx + outer * cos, cy + outer * sin);
                else
                    using (Brush brush = new SolidBrush(color))
                        e.Graphics.FillEllipse(brush, cx + outer * cos - 3, cy + outer * sin - 3, 6, 6);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                timer.Dispose();
            base.Dispose(disposing);
        }
    }

    internal static class PdfDocumentCalls
    {
        /// <summary>Hands the document the licence it is viewed under (LanvoDex's own licence test decides what it is worth).</summary>
        internal static void __n5feceb66ffc86f38d952786c(this PdfDocument document, Spire.License.InternalLicense license)
        {
            document.SetCustomAttribute(license);
        }
    }
}
