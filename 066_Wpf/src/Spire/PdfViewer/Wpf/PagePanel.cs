/*
 * Lays out and draws the pages of a PDF viewer as a single WPF element. Page positions are first
 * computed in unscaled units, by LayoutPages for single-page stacking or by ArrangePages for
 * side-by-side pairs. The element's Width and Height are then set from those positions, multiplied
 * by the zoom. The host supplies the vertical offset, scale and layout mode through setters, and
 * OnRender uses GetVisiblePages to draw only the pages near the viewport under a scale transform.
 * The shared pages list and the scale field tie these steps together, so positions must exist
 * before rendering.
 */
using Spire.License;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System;
namespace Spire.PdfViewer.Wpf {
    [ToolboxItem(false)]
    
    /// <summary>
    /// Summary description for pagepanel.
    /// </summary>
    internal class PagePanel:FrameworkElement {
        
        
        #region Fields

        #endregion



        #region Constants
        const int BorderSize = 4;
        const int HorizontalPadding = 4;
        const int BottomPadding = 8;
        const int PageGap = 16;
        const double PageSpacing = 10;

        private System.ComponentModel.IContainer components;
        #endregion


        #region Constructors
        /// <summary>
        /// Pins the panel to the top of its parent and renders it through bitmap caches at scale 1,
        /// with ClearType and pixel snapping enabled.
        /// </summary>
        public PagePanel() {
            this.VerticalAlignment = VerticalAlignment.Top;
            CacheMode = new BitmapCache {
                RenderAtScale = 1,
                EnableClearType = true,
                SnapsToDevicePixels = true
            };
            this.VisualCacheMode = new BitmapCache {
                RenderAtScale = 1,
                EnableClearType = true,
                SnapsToDevicePixels = true
            };
        }
        #endregion
        #region Properties
        Spire.PdfViewer.Wpf.PageLayoutMode layoutMode;
        List<sprᾙ> pages;
        double contentHeight;
        double contentWidth;   //Width

        double verticalOffset;
        /// <summary>
        /// Written by SetScale, SetZoom and GetVisiblePages, and read by OnRender and the
        /// single-argument GetPageIndexAt.
        /// </summary>
        internal double scale = 1;
        bool needsLayout = true;
        sprᥲ pageCache = new sprᥲ();
        private PdfDocumentViewer viewer;

        /// <summary>
        /// Each page claims the band from PageSpacing above its Top down to its Bottom, both scaled
        /// by zoom and truncated to int. For example, a page spanning 10 to 110 at zoom 2 covers
        /// offsets 0 to 220. A negative offset, or one in no band, returns 0.
        /// </summary>
        internal int GetPageIndexAt(double offset, double zoom) {
            if(offset >= 0) {
                for(int index = 0; index < pages.Count; index++) {
                    var top = (int)((pages[index].ᜂ().Top - PageSpacing) * zoom);
                    var bottom = (int)(pages[index].ᜂ().Bottom * zoom);
                    if(offset >= top && offset <= bottom) {
                        return index;
                    }
                }
            }

            return 0;
        }
        /// <summary>
        /// Collects page indices around the viewport. It starts with the page at the offset and its
        /// partner in two-page modes, and returns only those in the discontinuous modes. Otherwise
        /// it keeps adding pages below and then above until their summed scaled heights exceed the
        /// remaining viewport height.
        /// </summary>
        internal List<int> GetVisiblePages(double offset, double zoom, PageLayoutMode mode) {
            var result = new List<int>();
            var first = GetPageIndexAt(offset, zoom);
            if(first < 0) {
                first = 0;
            }

            scale = zoom;
            result.Add(first);
            var twoPages = layoutMode == Spire.PdfViewer.Wpf.PageLayoutMode.TwoPageContinuous || layoutMode == Spire.PdfViewer.Wpf.PageLayoutMode.TwoPageDiscontinuous;
            if(twoPages && first + 1 < pages.Count) {
                result.Add(first + 1);
            }
            if(mode == Spire.PdfViewer.Wpf.PageLayoutMode.SinglePageDiscontinuous || mode == Spire.PdfViewer.Wpf.PageLayoutMode.TwoPageDiscontinuous) {
                return result;
            }

            // The parent's height is reduced by the first row's scaled height and increased by the
            // part of that row scrolled above the viewport. For example, with parent height 800,
            // scale 1, first top 10 and offset 300: hidden is 300+8-10=298. A 1000-unit page then
            // leaves 800-1000+298=98.
            double available = ((FrameworkElement)this.Parent).ActualHeight;
            var top = Pages[first].ᜂ().Top * scale;
            var hidden = offset + BottomPadding - top;
            if(twoPages && first + 1 < pages.Count) {
                var rowHeight = Math.Max(pages[first].ᜌ(), pages[first + 1].ᜌ());
                available = (int)(available - rowHeight * scale + hidden);
            } else {
                available = (int)(available - Pages[first].ᜌ() * scale + hidden);
            }

            var used = 0;
            var next = twoPages ? first + 2 : first + 1;
            // Pages below the first are added before the size check. So the page that pushes used
            // past available is still included.
            if(available > 0) {
                while(next <= Pages.Count - 1) {
                    result.Add(next);
                    if(twoPages && next + 1 < pages.Count) {
                        result.Add(next + 1);
                        used += Math.Max((int)(pages[next].ᜂ().Height * scale), (int)(pages[next + 1].ᜂ().Height * scale));
                    } else {
                        used += (int)(Pages[next].ᜌ() * scale + BottomPadding * scale);
                    }
                    if(used > available) {
                        break;
                    }
                    next += twoPages ? 2 : 1;
                }
            }

            // The upward pass continues the same used total. As a result, pages above are added
            // only while space remains after the downward pass.
            if(available > 0) {
                var previous = first - 1;
                while(previous >= 0) {
                    result.Add(previous);
                    if(twoPages && previous - 1 >= 0) {
                        result.Add(previous - 1);
                        used += Math.Max((int)(pages[previous].ᜂ().Height * scale), (int)(pages[previous - 1].ᜂ().Height * scale));
                    } else {
                        used += (int)(Pages[previous].ᜌ() * scale + BottomPadding * scale);
                    }
                    if(used > available) {
                        break;
                    }
                    previous -= twoPages ? 2 : 1;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the largest ᜀ() value across all pages plus HorizontalPadding. An empty list
        /// gives 4.
        /// </summary>
        double GetMaxPageWidth() {
            double width = 0;
            for(int index = 0; index < pages.Count; index++) {
                width = Math.Max(Pages[index].ᜀ(), width);
            }

            return width + HorizontalPadding;
        }

        /// <summary>
        /// Draws only when the parent is a PdfDocumentViewer with WriteWarning set. It uses red
        /// 12-point text at (2, PageSpacing) with invariant culture.
        /// </summary>
        internal void DrawWarning(System.Windows.Media.DrawingContext context) {
            if(Parent is Spire.PdfViewer.Wpf.PdfDocumentViewer && (Parent as Spire.PdfViewer.Wpf.PdfDocumentViewer).WriteWarning) {
                var typeface = new Typeface(new System.Windows.Media.FontFamily(Spire.PdfViewer.Wpf.PdfPagePonit.b("", 8)), default(FontStyle), default(FontWeight), default(FontStretch));
                var culture = System.Globalization.CultureInfo.InvariantCulture;
                var brush = new SolidColorBrush(Colors.Red);
                var text = new FormattedText(Spire.PdfViewer.Wpf.PdfPagePonit.b("", 8), culture, FlowDirection.LeftToRight, typeface, 12, brush);
                var origin = new Point(2, PageSpacing);
                context.DrawText(text, origin);

            }

        }
        #endregion

        #region Methods

        /// <summary>
        /// Stacks pages in one column at x 0, starting PageSpacing from the top. Each next top
        /// advances by the previous page's ᜂ() height plus PageSpacing. For example, heights 800
        /// and 600 give tops 10 and 820.
        /// </summary>
        private void LayoutPages() {


            double top = PageSpacing;
            for(int index = 0; index < pages.Count; index++) {
                var bounds = new Rect(0, top, pages[index].ᜀ(), pages[index].ᜌ());
                top += pages[index].ᜂ().Height + PageSpacing;
                pages[index].ᜀ(bounds);
            }
        }


        /// <summary>
        /// Nothing is drawn for an empty page list. The first visible index is the only one passed
        /// true, and the warning text is drawn inside the same scale transform.
        /// </summary>
        protected override void OnRender(System.Windows.Media.DrawingContext dc) {
            if(pages.Count > 0) {
                dc.PushTransform(new ScaleTransform(scale, scale));
                var visiblePages = GetVisiblePages(verticalOffset, scale, layoutMode);

                for(int index = 0; index < visiblePages.Count; index++) {
                    var pageIndex = visiblePages[index];
                    pages[pageIndex].ᜁ(this.Width);
                    if(index == 0) {
                        pages[pageIndex].ᜀ(dc, scale, true);
                    } else {
                        pages[pageIndex].ᜀ(dc, scale, false);
                    }
                }
                DrawWarning(dc);
            }
        }

        internal void SetVerticalOffset(double offset) {
            verticalOffset = offset;
        }
        internal void SetScale(float value) {
            scale = value;
        }

        internal void SetLayoutMode(Spire.PdfViewer.Wpf.PageLayoutMode mode) {
            layoutMode = mode;
        }
        /// <summary>
        /// Uses the stored scale without integer truncation. Any offset at or below PageSpacing
        /// returns page 0 without scanning.
        /// </summary>
        internal int GetPageIndexAt(double offset) {
            if(offset > PageSpacing) {
                for(int index = 0; index < pages.Count; index++) {
                    var top = (pages[index].ᜂ().Top - PageSpacing) * scale;
                    var bottom = pages[index].ᜂ().Bottom * scale;
                    if(offset >= top && offset <= bottom) {
                        return index;
                    }
                }
            }

            return 0;
        }
        public void Refresh() {
            InvalidateVisual();
        }
        /// <summary>
        /// Sets Width and Height to the unscaled content size. The Bottom of the last page's ᜂ()
        /// means the list must hold at least one page.
        /// </summary>
        public void UpdateSize() {
            LayoutPages();
            this.Width = GetMaxPageWidth();
            this.Height = pages[pages.Count - 1].ᜂ().Bottom + BottomPadding;
            contentHeight = Height;
            contentWidth = Width;
        }
        /// <summary>
        /// Stores the unscaled content size and sizes the element to that size times zoom. For
        /// example, content 604 by 1610 at zoom 1.5 gives 906 by 2415.
        /// </summary>
        public void UpdateSize(float zoom) {
            this.LayoutPages();
            contentWidth = GetMaxPageWidth();
            contentHeight = pages[pages.Count - 1].ᜂ().Bottom + BottomPadding;
            this.Width = contentWidth * zoom;
            this.Height = contentHeight * zoom;
        }

        public void SetZoom(double zoom) {
            scale = (float)zoom;
        }
        public double ContentHeight {
            get {
                return contentHeight;
            }
            set {
                contentHeight = value;
            }
        }
        public double ContentWidth {
            get {
                return contentWidth;
            }
            set {
                contentWidth = value;
            }
        }
        /// <summary>
        /// Creates the list on first access. Members that read the pages field directly rely on
        /// this getter having run.
        /// </summary>
        public List<sprᾙ> Pages {
            get {
                if(pages == null) {
                    pages = new List<sprᾙ>();
                }

                return pages;
            }
        }

        /// <summary>
        /// Records the mode and places pages for it, then sizes the element at the given zoom.
        /// Single-page modes reuse LayoutPages without the bottom padding.
        /// </summary>
        internal void ArrangePages(PageLayoutMode mode, float zoom) {
            layoutMode = mode;
            var current = layoutMode;
            switch(current) {
                case Spire.PdfViewer.Wpf.PageLayoutMode.SinglePageDiscontinuous:
                case Spire.PdfViewer.Wpf.PageLayoutMode.SinglePageContinuous:
                    this.LayoutPages();
                    this.Width = GetMaxPageWidth() * zoom;
                    this.Height = pages[pages.Count - 1].ᜂ().Bottom * zoom;
                    break;
                case Spire.PdfViewer.Wpf.PageLayoutMode.TwoPageContinuous:
                case Spire.PdfViewer.Wpf.PageLayoutMode.TwoPageDiscontinuous:
                    var count = pages.Count;
                    var top = PageSpacing;
                    var gap = PageGap;
                    // Pairs pages two by two. The right page starts PageGap after the left page's
                    // right edge, and the row advances by the taller page's ᜌ() plus PageSpacing.
                    for(int index = 0; index < count - 1; index += 2) {
                        var leftPage = pages[index];
                        var rightPage = pages[index + 1];
                        var leftBounds = new Rect(leftPage.ᜂ().Left, top, leftPage.ᜀ(), leftPage.ᜌ());
                        var rightBounds = new Rect(leftPage.ᜂ().Left + leftPage.ᜂ().Width + gap, top, rightPage.ᜀ(), rightPage.ᜌ());
                        pages[index].ᜀ(leftBounds);
                        pages[index + 1].ᜀ(rightBounds);
                        var rowHeight = Math.Max(leftPage.ᜌ(), rightPage.ᜌ());
                        top += rowHeight + PageSpacing;
                    }
                    // With an odd count the loop leaves the last page unpaired. It is moved to the
                    // next row's top with its own left, width and height kept.
                    if(pages.Count % 2 == 1) {
                        var lastTop = top;
                        var lastPage = pages[pages.Count - 1];
                        lastPage.ᜀ(new Rect(lastPage.ᜂ().Left, lastTop, lastPage.ᜂ().Width, lastPage.ᜂ().Height));
                    }

                    // The width allows two of the widest pages plus the gap. For example,
                    // GetMaxPageWidth of 604 at zoom 1 gives 604+16+604=1224.
                    this.Width = GetMaxPageWidth() * zoom + PageGap * zoom + GetMaxPageWidth() * zoom;
                    var lastBounds = pages[pages.Count - 1].ᜂ();
                    this.Height = (lastBounds.Bottom + PageSpacing) * zoom;
                    break;
            }

        }
        #endregion
    }
}
