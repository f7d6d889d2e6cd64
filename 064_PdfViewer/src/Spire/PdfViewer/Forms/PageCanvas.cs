/*
 * Positions PDF page items either stacked in one column or paired side by side, sizes the canvas
 * from them, hands the viewer its vertical scroll range, and paints only the pages near the
 * current scroll offset under a zoom transform. UpdatePageLayout, ApplyZoom and RefreshLayout
 * place pages (the single-column case through LayoutPages) and then size the canvas. PaintPages
 * asks ComputeRowStarts, which starts from FindPageIndex, for the indices to draw. The pages list,
 * zoom and layoutMode are shared by all of these, and the layout methods read the last page, so
 * pages must be loaded before any of them runs.
 */
namespace Spire.PdfViewer.Forms
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using Spire.PdfViewer.Win32Utilities;

    [ToolboxItem(false)]
    internal class PageCanvas : sprῩ
    {
        private const int MarginX = 4;
        private const int MarginY = 4;
        private const int PageSpacing = 8;
        private const int PageGap = 0x10;
        private IContainer components;
        private PageLayoutMode layoutMode;
        private bool isActive = true;
        private sprី helper = new sprី();
        private List<PageItem> pages;
        private ViewState viewState = new ViewState();
        private Dictionary<int, Bitmap> bitmapCache = new Dictionary<int, Bitmap>();
        /// <summary>
        /// Set to the last page's bottom plus 8 by ApplyZoom and to ᜊ() by RefreshLayout.
        /// </summary>
        private int verticalOffset;
        /// <summary>
        /// Holds MaxPageWidth() after ApplyZoom and ᜋ() after RefreshLayout; PaintPages passes it
        /// to every page it draws.
        /// </summary>
        private int contentHeight;
        internal int LastScrollOffset;
        /// <summary>
        /// Written by SetZoom, ComputeRowStarts and PaintPages; PaintPages compares it with the
        /// incoming scale to tell pages whether the zoom changed.
        /// </summary>
        private float zoom = 1f;
        private PdfDocumentViewer documentViewer;
        internal bool NeedsRelayout;
        private bool isUpdating;

        /// <summary>
        /// Returns the first page whose band, from scaled (Top − 10) minus 8·scale down to scaled
        /// Bottom, contains the offset. Bands overlap, so the earlier page wins. Example at scale 1
        /// with a page at Top 8 and Bottom 108: the band is −10 to 108.
        /// </summary>
        internal int FindPageIndex(double offset, double scale)
        {
            // Written as a negated test so that a NaN offset also falls back to page 0.
            if (!(offset >= 0.0))
            {
                return 0;
            }
            for (int num = 0; num < this.pages.Count; num++)
            {
                int top = (int) ((this.pages[num].ᜃ().Top - 10) * scale);
                int bottom = (int) (this.pages[num].ᜃ().Bottom * scale);
                if ((offset >= (top - (8.0 * scale))) && (offset <= bottom))
                {
                    return num;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the page indices to paint: the page or pair at the offset, then pages after it,
        /// then pages before it, until the viewer height is used up. As a side effect it stores
        /// scale in zoom.
        /// </summary>
        internal List<int> ComputeRowStarts(float offset, float scale, PageLayoutMode mode)
        {
            List<int> list = new List<int>();
            int start = this.FindPageIndex((double) offset, (double) scale);
            if (start < 0)
            {
                start = 0;
            }
            this.zoom = scale;
            list.Add(start);
            // Pairing follows the stored layoutMode, while the early return below follows the mode
            // argument.
            bool twoPage = (this.layoutMode == PageLayoutMode.TwoPageContinuous) || (this.layoutMode == PageLayoutMode.TwoPageDiscontinuous);
            if (twoPage && ((start + 1) < this.pages.Count))
            {
                list.Add(start + 1);
            }
            // Discontinuous modes show only the current page or pair.
            if ((mode == PageLayoutMode.SinglePageDiscontinuous) || (mode == PageLayoutMode.TwoPageDiscontinuous))
            {
                return list;
            }
            int available = this.documentViewer.ClientRectangle.Height;
            int top = (int) (this.Pages[start].ᜃ().Top * this.zoom);
            // Example: viewer height 600, page Top 8, height 800, zoom 1, offset 300 gives hidden
            // 300 and available 600 − 800 + 300 = 100 pixels left below the current row.
            int hidden = (int) ((offset + 8f) - top);
            if (twoPage && ((start + 1) < this.pages.Count))
            {
                int rowHeight = Math.Max(this.pages[start].ᜌ(), this.pages[start + 1].ᜌ());
                available = (int) ((available - (rowHeight * this.zoom)) + hidden);
            }
            else
            {
                available = (int) ((available - (this.Pages[start].ᜌ() * this.zoom)) + hidden);
            }
            // The current row already fills the view.
            if (available <= 0)
            {
                return list;
            }
            // Shared by both loops, so pages before start get only the budget the forward loop
            // left.
            int used = 0;
            int index = twoPage ? (start + 2) : (start + 1);
            while (index <= (this.Pages.Count - 1))
            {
                // Each page is added before the budget check, so one row past the limit is
                // included.
                list.Add(index);
                if (twoPage && ((index + 1) < this.pages.Count))
                {
                    list.Add(index + 1);
                    // Paired rows count the taller scaled height with no spacing, while single
                    // rows below add 8·zoom spacing.
                    used += Math.Max((int) (this.pages[index].ᜃ().Height * this.zoom), (int) (this.pages[index + 1].ᜃ().Height * this.zoom));
                }
                else
                {
                    used += (int) ((this.Pages[index].ᜌ() * this.zoom) + (8f * this.zoom));
                }
                if (used > available)
                {
                    break;
                }
                index += twoPage ? 2 : 1;
            }
            int previous = start - 1;
            while (previous >= 0)
            {
                list.Add(previous);
                // The test is >= 0, so in two-page mode page 0 is added as the partner of page 1.
                if (twoPage && ((previous - 1) >= 0))
                {
                    list.Add(previous - 1);
                    used += Math.Max((int) (this.pages[previous].ᜃ().Height * this.zoom), (int) (this.pages[previous - 1].ᜃ().Height * this.zoom));
                }
                else
                {
                    used += (int) ((this.Pages[previous].ᜌ() * this.zoom) + (8f * this.zoom));
                }
                if (used > available)
                {
                    break;
                }
                previous -= twoPage ? 2 : 1;
            }
            return list;
        }

        /// <summary>
        /// Widest page plus 4; an empty list gives 4.
        /// </summary>
        private int MaxPageWidth()
        {
            int num = 0;
            int num2 = 0;
            while (num2 < this.pages.Count)
            {
                num = Math.Max(this.Pages[num2].ᜁ(), num);
                num2++;
            }
            return (num + 4);
        }

        /// <summary>
        /// With true, each page gets ᜁ(true) and the list is cleared and set to null, so the Pages
        /// getter later creates a new one. With false, pages are only cleared through ClearPages
        /// and the list is kept.
        /// </summary>
        internal void DisposePages(bool disposing)
        {
            if (disposing)
            {
                if ((this.pages != null) && (this.pages.Count > 0))
                {
                    foreach (PageItem page in this.pages)
                    {
                        page.ᜁ(disposing);
                    }
                    this.pages.Clear();
                    this.pages = null;
                }
            }
            else
            {
                this.ClearPages();
            }
        }

        private void InitializeComponent()
        {
            this.components = new Container();
        }

        /// <summary>
        /// Gives the viewer keyboard focus on a click once a document is loaded.
        /// </summary>
        protected void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (((this.documentViewer != null) && this.documentViewer.IsDocumentLoaded) && !this.documentViewer.Focused)
            {
                this.documentViewer.Focus();
            }
        }

        /// <summary>
        /// Both branches index the last page, so an empty list throws here.
        /// </summary>
        internal void UpdatePageLayout(PageLayoutMode mode, float scale)
        {
            this.layoutMode = mode;
            switch (this.layoutMode)
            {
                case PageLayoutMode.SinglePageContinuous:
                case PageLayoutMode.SinglePageDiscontinuous:
                    this.LayoutPages();
                    this.ᜃ(this.MaxPageWidth());
                    // Single-page height is the last page's bottom with no trailing 8, unlike the
                    // two-page branch.
                    this.ᜂ(this.pages[this.pages.Count - 1].ᜃ().Bottom);
                    break;

                case PageLayoutMode.TwoPageContinuous:
                case PageLayoutMode.TwoPageDiscontinuous:
                {
                    int count = this.pages.Count;
                    // Rows start at y = 8. Each left page keeps its current Left, and its partner
                    // sits 16 to the right of it: a left page at x 0, width 600, puts the right
                    // page at x 616.
                    int top = 8;
                    int gap = 0x10;
                    int index = 0;
                    while (index < (count - 1))
                    {
                        PageItem left = this.pages[index];
                        PageItem right = this.pages[index + 1];
                        Rectangle leftBounds = new Rectangle(left.ᜃ().Left, top, left.ᜁ(), left.ᜌ());
                        Rectangle rightBounds = new Rectangle((left.ᜃ().Left + left.ᜃ().Width) + gap, top, right.ᜁ(), right.ᜌ());
                        this.pages[index].ᜀ(leftBounds);
                        this.pages[index + 1].ᜀ(rightBounds);
                        // The next row starts 8 below the taller page of this row.
                        top += Math.Max(left.ᜌ(), right.ᜌ()) + 8;
                        index += 2;
                    }
                    // An odd final page is placed alone at the start of the next row, 8 units
                    // below the taller page of the row before it.
                    if ((this.pages.Count % 2) == 1)
                    {
                        int lastTop = top;
                        PageItem last = this.pages[this.pages.Count - 1];
                        last.ᜀ(new Rectangle(last.ᜃ().Left, lastTop, last.ᜃ().Width, last.ᜃ().Height));
                    }
                    // Example: widest page 600 gives MaxPageWidth 604 and a width of 604·2 + 16 +
                    // 20 = 1244.
                    this.ᜃ((this.MaxPageWidth() * 2) + gap + 20);
                    this.ᜂ(this.pages[this.pages.Count - 1].ᜃ().Bottom + 8);
                    break;
                }
            }
            if (this.documentViewer != null)
            {
                // When the zoomed canvas is wider than the viewer, the viewer is asked to adjust,
                // before the vertical range is set.
                if (this.ᜋ() * scale > this.documentViewer.Width)
                {
                    this.documentViewer.ᜐ();
                }
                // The scroll range is the last page's scaled bottom plus 8 unscaled pixels.
                int height = (int) ((this.pages[this.pages.Count - 1].ᜃ().Bottom * scale) + 8f);
                this.documentViewer.ᜀ(ScrollBarType.Vertical, 0, height);
            }
        }

        /// <summary>
        /// Stacks every page at x 0, starting at y 8 with 8 between pages. Heights 800 and 600 give
        /// tops 8 and 816.
        /// </summary>
        internal void LayoutPages()
        {
            int offset = 8;
            for (int i = 0; i < this.pages.Count; i++)
            {
                Rectangle rectangle = new Rectangle(0, offset, this.pages[i].ᜁ(), this.pages[i].ᜌ());
                this.pages[i].ᜀ(rectangle);
                offset += this.pages[i].ᜃ().Height + 8;
            }
        }

        /// <summary>
        /// Always lays pages out in one column, whatever the mode, then sets the canvas size and
        /// the viewer's scroll range as UpdatePageLayout does.
        /// </summary>
        public void ApplyZoom(float scale)
        {
            this.LayoutPages();
            this.contentHeight = this.MaxPageWidth();
            this.verticalOffset = this.pages[this.pages.Count - 1].ᜃ().Bottom + 8;
            this.ᜃ(this.contentHeight);
            this.ᜂ(this.verticalOffset);
            if (this.documentViewer != null)
            {
                if (this.ᜋ() * scale > this.documentViewer.Width)
                {
                    this.documentViewer.ᜐ();
                }
                int height = (int) ((this.pages[this.pages.Count - 1].ᜃ().Bottom * scale) + 8f);
                this.documentViewer.ᜀ(ScrollBarType.Vertical, 0, height);
            }
            this.LastScrollOffset = this.ᜊ();
        }

        /// <summary>
        /// Stores the value only, with no relayout.
        /// </summary>
        public void SetZoom(double value)
        {
            this.zoom = (float) value;
        }

        public void PaintPages(PaintEventArgs e, float verticalPosition, float horizontalPosition, float scale, PageLayoutMode mode, bool drawFlag)
        {
            if (this.pages.Count != 0)
            {
                // Computed before zoom is overwritten, so pages learn whether the scale changed
                // since the last paint.
                bool flag = this.zoom != scale;
                this.zoom = scale;
                this.layoutMode = mode;
                Graphics g = e.Graphics;
                // The state is saved so the scale transform is undone after drawing and does not
                // reach later painting.
                GraphicsState gstate = g.Save();
                e.Graphics.ScaleTransform(scale, scale);
                foreach (int num in this.ComputeRowStarts(verticalPosition, scale, mode))
                {
                    this.pages[num].ᜀ(e.Graphics, verticalPosition, scale, flag, this.contentHeight, drawFlag);
                }
                g.Restore(gstate);
            }
        }

        /// <summary>
        /// Same single-column layout as ApplyZoom, with no viewer scroll update. It then copies ᜊ()
        /// into both offsets and ᜋ() into contentHeight.
        /// </summary>
        public void RefreshLayout()
        {
            this.LayoutPages();
            this.ᜃ(this.MaxPageWidth());
            this.ᜂ(this.pages[this.pages.Count - 1].ᜃ().Bottom + 8);
            this.LastScrollOffset = this.ᜊ();
            this.verticalOffset = this.ᜊ();
            this.contentHeight = this.ᜋ();
        }

        /// <summary>
        /// Calls ᜉ() on every page but keeps the list and its items.
        /// </summary>
        internal void ClearPages()
        {
            if (this.pages != null)
            {
                if (this.pages.Count > 0)
                {
                    foreach (PageItem page in this.pages)
                    {
                        page.ᜉ();
                    }
                }
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
        public int VerticalOffset
        {
            get
            {
                return this.verticalOffset;
            }
            set
            {
                this.verticalOffset = value;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
        public int ContentHeight
        {
            get
            {
                return this.contentHeight;
            }
            set
            {
                this.contentHeight = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced), Browsable(false)]
        public List<PageItem> Pages
        {
            get
            {
                // Creates an empty list on first read, including after DisposePages(true) has set
                // the field to null.
                if (this.pages == null)
                {
                    this.pages = new List<PageItem>();
                }
                return this.pages;
            }
            set
            {
                this.pages = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced), Browsable(false)]
        internal PdfDocumentViewer DocumentViewer
        {
            get
            {
                return this.documentViewer;
            }
            set
            {
                this.documentViewer = value;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsUpdating
        {
            get
            {
                return this.isUpdating;
            }
            set
            {
                this.isUpdating = value;
            }
        }
    }
}
