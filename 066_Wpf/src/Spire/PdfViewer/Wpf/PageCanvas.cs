/*
 * Lays out a list of PDF pages in one column or in side-by-side pairs, sizes this element to fit
 * them at a zoom factor, and draws the pages around the current scroll position. The layout
 * methods write each page's bounds in unscaled units, starting PageSpacing from the top and
 * separating rows by PageSpacing. The hit-testing and visibility methods multiply those bounds by
 * the zoom and compare them with a scaled vertical offset. OnRender uses whatever offset, zoom and
 * layout mode were last set, so those setters and a layout call must come before Redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using System.ComponentModel;
using System.Globalization;
using System.Security.Permissions;


namespace Spire.PdfViewer.Wpf
{
    [ToolboxItem(false)]
    internal class PageCanvas : FrameworkElement
    {
        /// <summary>
        /// Passed with an empty string to PdfPagePonit.b, whose result serves as both the warning
        /// font family and the warning text.
        /// </summary>
        private const int WarningTextKey = 4;
        /// <summary>
        /// Added once to the widest page width, so the canvas is slightly wider than any page.
        /// </summary>
        private const int WidthPadding = 4;
        /// <summary>
        /// Unscaled space below the last page; visibility also adds it, scaled, after each single
        /// page.
        /// </summary>
        private const int BottomPadding = 8;
        /// <summary>
        /// Horizontal gap between the left and right page of a two-page row.
        /// </summary>
        private const int PageGap = 16;
        /// <summary>
        /// Unscaled gap above the first page and between rows; also the warning text's y position.
        /// </summary>
        private const double PageSpacing = 10.0;
        private System.ComponentModel.IContainer components;
        private PageLayoutMode pageLayoutMode;
        private String pageText;
        private Color pageColor;
        /// <summary>
        /// minHeight and minWidth hold the unscaled canvas size, exposed as BaseHeight and
        /// BaseWidth.
        /// </summary>
        private double minHeight;
        private double minWidth;
        /// <summary>
        /// Scaled scroll position read by OnRender.
        /// </summary>
        private double verticalOffset;
        PdfDocumentViewer fatherFrame;
        /// <summary>
        /// Created lazily by Pages; methods that use this field directly expect Pages to have been
        /// read first.
        /// </summary>
        private List<PdfPage> pages;

        internal string PageText
        {
            get
            {
                return pageText;
            }
            set
            {
                pageText = value;
            }
        }

        public Color PageColor
        {
            get
            {
                return pageColor;
            }
            set
            {
                pageColor = value;
            }
        }

        /// <summary>
        /// Scans pages in order; a page's band runs from PageSpacing above its top to its bottom,
        /// scaled. Example: top 10, bottom 810, scale 0.5 gives band 0..405, so y 300 returns 0.
        /// The first match wins, so the gap above a page belongs to that page; negative y or no
        /// match returns 0.
        /// </summary>
        internal int YPointToPageIndex(double yCoord, double scale)
        {
            if (yCoord >= 0)
            {
                for (int i = 0; i < pages.Count; i++)
                {
                    Rect rect = pages[i].GetBounds();
                    int yStart = (int)((rect.Top - PageSpacing) * scale);
                    rect = pages[i].GetBounds();
                    int yEnd = (int)(rect.Bottom * scale);
                    if (yCoord >= yStart && yCoord <= yEnd)
                    {
                        return i;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Starts from the page under yCoord, adds its partner in two-page modes, and returns at
        /// once for discontinuous modes. Otherwise it works out how much viewport height is left
        /// below the starting page(s). It then adds following pages until their summed heights
        /// exceed that, and then preceding pages. The first entry is the starting page, which
        /// OnRender draws differently. The two-page test reads the stored layout mode, while the
        /// early return uses the mode argument.
        /// </summary>
        internal List<int> GetVisiblePageIndexes(double yCoord, double scale, PageLayoutMode mode)
        {
            List<int> visiblePages = new List<int>();
            int pageIndex = YPointToPageIndex(yCoord, scale);
            if (pageIndex < 0)
            {
                pageIndex = 0;
            }
            bool twoPages = pageLayoutMode == PageLayoutMode.TwoPageContinuous || pageLayoutMode == PageLayoutMode.TwoPageDiscontinuous;
            // Side effect: the stored zoom takes this scale, which the height sums below also use.
            zoom = scale;
            visiblePages.Add(pageIndex);
            if (twoPages && pageIndex + 1 < pages.Count)
            {
                visiblePages.Add(pageIndex + 1);
            }
            if (mode == PageLayoutMode.SinglePageDiscontinuous || mode == PageLayoutMode.TwoPageDiscontinuous)
            {
                return visiblePages;
            }
            // Parent must be a FrameworkElement; its ActualHeight is the viewport height.
            double remainingHeight = ((FrameworkElement)Parent).ActualHeight;
            Rect rect = Pages[pageIndex].GetBounds();
            double locationTop = rect.Top * zoom;
            // Example: viewport 600, zoom 1, page top 10, height 800, yCoord 210 gives
            // offsetInPage 208 and remainingHeight 600 - 800 + 208 = 8, so following pages are
            // added until more than 8 is used.
            double offsetInPage = yCoord + BottomPadding - locationTop;
            if (twoPages && pageIndex + 1 < pages.Count)
            {
                double pairHeight = Math.Max(pages[pageIndex].GetHeight(), pages[pageIndex + 1].GetHeight());
                // The int cast truncates the remaining height.
                remainingHeight = (int)(remainingHeight - pairHeight * zoom + offsetInPage);
            }
            else
            {
                remainingHeight = (int)(remainingHeight - Pages[pageIndex].GetHeight() * zoom + offsetInPage);
            }
            int usedHeight = 0;
            int step = twoPages ? 2 : 1;
            if (remainingHeight > 0)
            {
                int index = pageIndex + step;
                while (index <= Pages.Count - 1)
                {
                    visiblePages.Add(index);
                    bool hasPair = twoPages && index + 1 < pages.Count;
                    if (hasPair)
                    {
                        visiblePages.Add(index + 1);
                        int leftHeight = (int)(pages[index].GetBounds().Height * zoom);
                        int rightHeight = (int)(pages[index + 1].GetBounds().Height * zoom);
                        usedHeight = usedHeight + Math.Max(leftHeight, rightHeight);
                    }
                    else
                    {
                        // A single page counts its height plus scaled padding; a pair above counts
                        // only the taller page.
                        usedHeight += (int)(Pages[index].GetHeight() * zoom + BottomPadding * zoom);
                    }
                    if (usedHeight > remainingHeight)
                    {
                        break;
                    }
                    index += step;
                }
            }
            // When the starting page(s) fill the viewport, no neighbours are added.
            if (!(remainingHeight > 0))
            {
                return visiblePages;
            }
            // usedHeight carries over from the forward pass, so if that pass already exceeded the
            // budget, at most one earlier page or pair is added before the break.
            int previous = pageIndex - 1;
            while (previous >= 0)
            {
                visiblePages.Add(previous);
                bool hasPair = twoPages && previous - 1 >= 0;
                if (hasPair)
                {
                    visiblePages.Add(previous - 1);
                    int rightHeight = (int)(pages[previous].GetBounds().Height * zoom);
                    int leftHeight = (int)(pages[previous - 1].GetBounds().Height * zoom);
                    usedHeight = usedHeight + Math.Max(rightHeight, leftHeight);
                }
                else
                {
                    usedHeight += (int)(Pages[previous].GetHeight() * zoom + BottomPadding * zoom);
                }
                if (usedHeight > remainingHeight)
                {
                    break;
                }
                previous -= step;
            }
            return visiblePages;
        }

        /// <summary>
        /// Returns the widest unscaled page width plus WidthPadding; an empty list gives 4.
        /// </summary>
        private double CalculateMaximumLengthPageWidth()
        {
            int index;
            double temporaryWidth = 0;
            for (index = 0; index < pages.Count; index++)
            {
                temporaryWidth = Math.Max(Pages[index].GetWidth(), temporaryWidth);
            }
            return temporaryWidth + WidthPadding;
        }

        /// <summary>
        /// Draws in red at size 12 at (2, PageSpacing), inside the scale transform pushed by
        /// OnRender, so the text scales with the pages.
        /// </summary>
        private void DrawWarningInfo(DrawingContext warningText)
        {
            Typeface textTypeFace = new Typeface(new FontFamily(PdfPagePonit.b("", WarningTextKey)), FontStyles.Normal,
            FontWeights.Normal, FontStretches.Normal);
            CultureInfo cultureInfo = CultureInfo.InvariantCulture;
            Brush textStyleSolidColorBrush = new SolidColorBrush(Colors.Red);
            double textSize = 12;
            FormattedText formattedText = new FormattedText(PdfPagePonit.b("", WarningTextKey), cultureInfo,
            FlowDirection.LeftToRight, textTypeFace, textSize, textStyleSolidColorBrush);
            Point textStartPoint = new Point(2, PageSpacing);
            warningText.DrawText(formattedText, textStartPoint);
        }

        /// <summary>
        /// Draws only when the parent is a PdfDocumentViewer with WriteWarning set.
        /// </summary>
        internal void RenderWarningText(DrawingContext drawingContext)
        {
            if (!(Parent is PdfDocumentViewer) || !(Parent as PdfDocumentViewer).WriteWarning)
            {
                return;
            }
            DrawWarningInfo(drawingContext);
        }

        /// <summary>
        /// Stacks pages at x = 0 from PageSpacing down. Each step advances by the page's bounds
        /// height read before SetBounds replaces it. Example: heights 800 and 600 with matching
        /// bounds give tops 10 and 820, and the next top is 1430.
        /// </summary>
        private void CalculatePdfPageBounds()
        {
            double temporaryHeight = PageSpacing;
            for (var index = 0; index < pages.Count; index++)
            {
                Rect rectTemp = new Rect(0, temporaryHeight, pages[index].GetWidth(), pages[index].GetHeight());
                double temporaryDouble = temporaryHeight;
                temporaryHeight = temporaryDouble + (pages[index].GetBounds().Height + PageSpacing);
                pages[index].SetBounds(rectTemp);
            }
        }

        private bool enabled = true;
        private spr᪸ pageHelper = new spr᪸();
        /// <summary>
        /// Current scale, used by OnRender's transform and GetPageIndex; SetZoom, SetZoomFactor and
        /// GetVisiblePageIndexes change it.
        /// </summary>
        internal double zoom = 1.0;

        public PageCanvas()
        {
            VerticalAlignment = VerticalAlignment.Top;
        }

        /// <summary>
        /// Pushes a scale transform so pages draw in unscaled coordinates. Each visible page then
        /// gets the canvas width, text and colour. Only the first page in the list is drawn with
        /// the true flag.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            List<int> visiblePages;
            int index, pageIndex;
            if (pages.Count == 0)
            {
                return;
            }
            dc.PushTransform(new ScaleTransform(zoom, zoom));
            visiblePages = GetVisiblePageIndexes(verticalOffset, zoom, pageLayoutMode);
            for (index = 0; index < visiblePages.Count; ++index)
            {
                pageIndex = visiblePages[index];
                // Width here is the scaled canvas width set by the layout methods.
                pages[pageIndex].SetContainerWidth(Width);
                pages[pageIndex].SetText(PageText);
                pages[pageIndex].SetColor(PageColor);
                if (index != 0)
                {
                    pages[pageIndex].Draw(dc, zoom, false);
                }
                else
                {
                    pages[pageIndex].Draw(dc, zoom, true);
                }
            }
            RenderWarningText(dc);
        }

        /// <summary>
        /// Takes effect on the next render; call Redraw to repaint.
        /// </summary>
        internal void SetVerticalOffset(double locationCumulativeY)
        {
            verticalOffset = locationCumulativeY;
        }

        internal void SetZoom(float zoomFactor)
        {
            zoom = zoomFactor;
        }

        internal void SetLayoutMode(PageLayoutMode layoutMode)
        {
            pageLayoutMode = layoutMode;
        }

        /// <summary>
        /// Same band test as YPointToPageIndex but uses the stored zoom. Any offset up to
        /// PageSpacing returns 0 without scanning.
        /// </summary>
        internal int GetPageIndex(double locationCumulativeY)
        {
            if (locationCumulativeY > PageSpacing)
            {
                for (int i = 0; i < pages.Count; i++)
                {
                    Rect rect = pages[i].GetBounds();
                    double cbp = (rect.Top - PageSpacing) * zoom;
                    rect = pages[i].GetBounds();
                    double h = rect.Bottom * zoom;
                    if (locationCumulativeY >= cbp && locationCumulativeY <= h)
                    {
                        return i;
                    }
                }
            }
            return 0;
        }

        public void Redraw()
        {
            InvalidateVisual();
        }

        /// <summary>
        /// Unscaled single-column layout; reads the last page's bounds, so at least one page is
        /// required. The base sizes equal Width and Height.
        /// </summary>
        public void ArrangePages()
        {
            CalculatePdfPageBounds();
            Width = CalculateMaximumLengthPageWidth();
            Rect rectFull = pages[pages.Count - 1].GetBounds();
            Height = rectFull.Bottom + BottomPadding;
            minHeight = Height;
            minWidth = Width;
        }

        /// <summary>
        /// Same layout as ArrangePages but scales Width and Height. Example: widest page 600 and
        /// last bottom 1632 give a base of 604 by 1640; zoom 1.5 gives 906 by 2460.
        /// </summary>
        public void ScaleTo(float zoomFactor)
        {
            CalculatePdfPageBounds();
            minWidth = CalculateMaximumLengthPageWidth();
            Rect rectFull = pages[pages.Count - 1].GetBounds();
            minHeight = rectFull.Bottom + BottomPadding;
            Width = minWidth * zoomFactor;
            Height = minHeight * zoomFactor;
        }

        public void SetZoomFactor(double zoomFactor)
        {
            zoom = (float)zoomFactor;
        }

        public double BaseHeight
        {
            get
            {
                return minHeight;
            }
            set
            {
                minHeight = value;
            }
        }

        public double BaseWidth
        {
            get
            {
                return minWidth;
            }
            set
            {
                minWidth = value;
            }
        }

        /// <summary>
        /// Creates the list on first access so callers can add pages before any layout.
        /// </summary>
        public List<PdfPage> Pages
        {
            get
            {
                if (pages == null)
                {
                    pages = new List<PdfPage>();
                }
                return pages;
            }
        }

        /// <summary>
        /// Single-page modes stack pages, then size the canvas to the scaled widest width and the
        /// scaled last bottom, with no BottomPadding. Two-page modes place pages in rows of two,
        /// and any other mode leaves the layout unchanged. Both branches need at least one page.
        /// </summary>
        internal void LocatePdfPagesPosition(PageLayoutMode layoutMode, float zoomFactor)
        {
            pageLayoutMode = layoutMode;
            switch (pageLayoutMode)
            {
                case PageLayoutMode.SinglePageContinuous:
                case PageLayoutMode.SinglePageDiscontinuous:
                    CalculatePdfPageBounds();
                    Width = CalculateMaximumLengthPageWidth() * zoomFactor;
                    Rect singleRect = pages[pages.Count - 1].GetBounds();
                    Height = singleRect.Bottom * zoomFactor;
                    return;
                case PageLayoutMode.TwoPageContinuous:
                case PageLayoutMode.TwoPageDiscontinuous:
                    break;
                default:
                    return;
            }
            int count = pages.Count;
            double temporaryHeight = PageSpacing;
            double gap = PageGap;
            // Stops at count - 1, so only complete pairs are placed here.
            for (int index = 0; index < count - 1; index += 2)
            {
                PdfPage leftPage = pages[index];
                PdfPage rightPage = pages[index + 1];
                Rect leftBounds = leftPage.GetBounds();
                // The left page keeps its current Left; the right page starts PageGap past the
                // left page's existing width.
                Rect rectToLeft = new Rect(leftBounds.Left, temporaryHeight, leftPage.GetWidth(), leftPage.GetHeight());
                Rect rectToRight = new Rect(leftBounds.Left + leftBounds.Width + gap, temporaryHeight, rightPage.GetWidth(), rightPage.GetHeight());
                pages[index].SetBounds(rectToLeft);
                pages[index + 1].SetBounds(rectToRight);
                // A row is as tall as its taller page, plus PageSpacing before the next row.
                double rowHeight = Math.Max(leftPage.GetHeight(), rightPage.GetHeight());
                temporaryHeight += rowHeight + PageSpacing;
            }
            // An odd last page keeps its left edge and size and moves to the next row's top.
            if (pages.Count % 2 == 1)
            {
                double lastTop = temporaryHeight;
                PdfPage lastPage = pages[pages.Count - 1];
                Rect lastBounds = lastPage.GetBounds();
                lastPage.SetBounds(new Rect(lastBounds.Left, lastTop, lastBounds.Width, lastBounds.Height));
            }
            // Two widest widths, each including WidthPadding, plus the gap, all scaled. Example:
            // widest 600 at zoom 1 gives 604 + 16 + 604 = 1224.
            Width = CalculateMaximumLengthPageWidth() * zoomFactor + PageGap * zoomFactor + CalculateMaximumLengthPageWidth() * zoomFactor;
            Rect rectFull = pages[pages.Count - 1].GetBounds();
            // Includes PageSpacing below the last page before scaling.
            Height = (rectFull.Bottom + PageSpacing) * zoomFactor;
        }
    }
}
