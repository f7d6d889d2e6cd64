/*
 * Lays out PDF pages in unscaled coordinates and works out which of them a scrolled, zoomed view
 * shows. Layout methods call AdjustSize on each PageItem and then read its CropBox back, so each
 * page's top depends on the crop boxes before it; the document size and vertical scroll range come
 * from the last page's crop box. Paint scales the Graphics by the zoom, asks GetVisiablePageList
 * for the page indices in view and draws only those. The page list, the cached zoom and the extent
 * fields are shared state, so pages must be assigned and laid out before painting or scrolling.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Spire.PdfViewer.Win32Utilities;

namespace Spire.PdfViewer.Forms
{
    /// <summary>
    /// Pdf页面显示控件的布局引擎，提供基本布局算法。
    /// </summary>
    [ToolboxItem(false)]
    internal class LayoutEngineBase : ScrollableControlBase
    {
        #region Fields

        /// <summary>
        /// Spacing constants are in unscaled layout units and are multiplied by the zoom wherever
        /// they are compared with screen positions.
        /// </summary>
        private const int PAGEMARGIN = 4;
        private const int PAGEPADDING = 4;
        private const int PAGESPACE = 8;
        private const int TWOPAGESPACE = 16;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Layout mode last applied by ApplyLayout or Paint; GetVisiablePageList reads this field,
        /// not its own parameter, to decide whether pages come in pairs.
        /// </summary>
        private PageLayoutMode _layoutMode;
        private List<PageItem> _pageInfos;
        /// <summary>
        /// The extent fields cache the document size set by UpdateLayout or UpdateScrollBars; Paint
        /// passes _extendWidth to every page it draws.
        /// </summary>
        private int _extendHeight;
        private int _extendWidth;
        internal int firstVisiblePage;

        private PdfDocumentViewer _viewer;
        internal bool needsRelayout;
        private bool _layoutEngineCalled;
        bool _Smooth = true;
        private ViewerState _viewerState = new ViewerState();
        private TextStore _textStore = new TextStore();
        private Dictionary<int, Bitmap> _pageBitmaps = new Dictionary<int, Bitmap>();
        /// <summary>
        /// Zoom from the last Paint, GetVisiablePageList or SetZoom call; Paint compares the
        /// incoming zoom with it to tell pages that the scale changed.
        /// </summary>
        private float _zoom = 1f;
        #endregion

        public LayoutEngineBase()
        {
        }

        #region Methods

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Returns the first page whose zoomed vertical band holds y. Each band starts 10 units
        /// above the crop-box top, less PAGESPACE*zoom, and ends at the zoomed bottom. With a crop
        /// box from 8 to 808 at zoom 1.5, the band runs from -15 to 1212. A negative y, or one past
        /// every page, gives 0.
        /// </summary>
        internal int FindPageIndexAt(double y, double zoom)
        {
            if (y >= 0)
            {
                for (int i = 0; i < _pageInfos.Count; i++)
                {
                    int top = (int)((_pageInfos[i].CropBox.Top - 10) * zoom);
                    int bottom = (int)(_pageInfos[i].CropBox.Bottom * zoom);
                    if (y >= top - PAGESPACE * zoom && y <= bottom)
                    {
                        return i;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// 获得需要显示的页面的页码
        /// </summary>
        internal List<int> GetVisiablePageList(float horOffset, float zoom, PageLayoutMode pageLayout)
        {
            List<int> visiablePageList = new List<int>();
            // The horOffset value is used as the vertical scroll position.
            int nCurrentPage = FindPageIndexAt(horOffset, zoom);
            if (nCurrentPage < 0)
            {
                nCurrentPage = 0;
            }
            _zoom = zoom;
            bool isTwoPage = _layoutMode == PageLayoutMode.TwoPageContinuous || _layoutMode == PageLayoutMode.TwoPageDiscontinuous;

            // The page under the offset, and in two-page modes its right-hand partner, are always
            // listed. The discontinuous modes stop here.
            visiablePageList.Add(nCurrentPage);
            if (isTwoPage && nCurrentPage + 1 < _pageInfos.Count)
            {
                visiablePageList.Add(nCurrentPage + 1);
            }
            if (pageLayout == PageLayoutMode.SinglePageDiscontinuous || pageLayout == PageLayoutMode.TwoPageDiscontinuous)
            {
                return visiablePageList;
            }

            int nClientHeight = _viewer.ClientRectangle.Height;
            int nCurrentPageY = (int)(PageItems[nCurrentPage].CropBox.Top * _zoom);
            // m is how far the view has scrolled into the current page. With client height 600,
            // zoom 1, a page top of 8, page height 800 and offset 300: m = 300, and the space left
            // below the page is 600 - 800 + 300 = 100.
            int m = (int)(horOffset + PAGESPACE - nCurrentPageY);
            if (isTwoPage && nCurrentPage + 1 < _pageInfos.Count)
            {
                int max = Math.Max(_pageInfos[nCurrentPage].Height, _pageInfos[nCurrentPage + 1].Height);
                nClientHeight = (int)(nClientHeight - max * _zoom + m);
            }
            else
            {
                nClientHeight = (int)(nClientHeight - PageItems[nCurrentPage].Height * _zoom + m);
            }

            int optionalHeight = 0;
            int nNextPage = isTwoPage ? nCurrentPage + 2 : nCurrentPage + 1;
            if (nClientHeight > 0)
            {
                // Adds following pages or pairs until their summed heights pass the space left
                // below the current page. The page that crosses the limit is still added, so a
                // partly visible page gets drawn.
                while (nNextPage <= PageItems.Count - 1)
                {
                    visiablePageList.Add(nNextPage);
                    if (isTwoPage && nNextPage + 1 < _pageInfos.Count)
                    {
                        visiablePageList.Add(nNextPage + 1);
                        optionalHeight = optionalHeight + Math.Max((int)(_pageInfos[nNextPage].CropBox.Height * _zoom), (int)(_pageInfos[nNextPage + 1].CropBox.Height * _zoom));
                    }
                    else
                    {
                        optionalHeight = optionalHeight + (int)(PageItems[nNextPage].Height * _zoom + PAGESPACE * _zoom);
                    }
                    if (optionalHeight > nClientHeight)
                    {
                        break;
                    }
                    nNextPage = nNextPage + (isTwoPage ? 2 : 1);
                }
            }

            if (nClientHeight <= 0)
            {
                return visiablePageList;
            }

            // Walks backwards from the page before the current one, with optionalHeight carried on
            // from the forward loop. If the forward pages already filled the space, exactly one
            // previous page or pair is added before the break.
            int nPreviousPage = nCurrentPage - 1;
            while (nPreviousPage >= 0)
            {
                visiablePageList.Add(nPreviousPage);
                if (isTwoPage && nPreviousPage - 1 >= 0)
                {
                    visiablePageList.Add(nPreviousPage - 1);
                    optionalHeight = optionalHeight + Math.Max((int)(_pageInfos[nPreviousPage].CropBox.Height * _zoom), (int)(_pageInfos[nPreviousPage - 1].CropBox.Height * _zoom));
                }
                else
                {
                    optionalHeight = optionalHeight + (int)(PageItems[nPreviousPage].Height * _zoom + PAGESPACE * _zoom);
                }
                if (optionalHeight > nClientHeight)
                {
                    break;
                }
                nPreviousPage = nPreviousPage - (isTwoPage ? 2 : 1);
            }
            return visiablePageList;
        }

        /// <summary>
        /// Widest page plus PAGEMARGIN; with no pages the result is just 4.
        /// </summary>
        private int GetMaxWidth()
        {
            int width = 0;
            for (int i = 0; i < _pageInfos.Count; i++)
            {
                width = Math.Max(PageItems[i].Width, width);
            }
            return (width + PAGEMARGIN);
        }

        public void Paint(PaintEventArgs e, float horOffset, float verOffset, float zoom, PageLayoutMode pageLayout, bool showThumb)
        {
            // Nothing is drawn for an empty document; the later indexing needs at least one page.
            if (_pageInfos.Count == 0)
            {
                return;
            }
            // The flag must be worked out before _zoom is overwritten here and again inside
            // GetVisiablePageList.
            bool isCrollBarChange = zoom == _zoom ? false : true;
            _zoom = zoom;
            List<int> visiablePageList = null;
            _layoutMode = pageLayout;
            Graphics graphics = e.Graphics;
            GraphicsState graphicState = graphics.Save();
            // After this scale, pages draw in unscaled layout coordinates. The saved state is
            // restored at the end so the transform does not reach later painting.
            e.Graphics.ScaleTransform(zoom, zoom);

            visiablePageList = GetVisiablePageList(horOffset, zoom, pageLayout);
            foreach (int i in visiablePageList)
            {
                _pageInfos[i].Draw(e.Graphics, horOffset, zoom, isCrollBarChange, _extendWidth, showThumb);
            }
            graphics.Restore(graphicState);
        }

        /// <summary>
        /// 计算垂直布局
        /// </summary>
        internal void LayoutPages()
        {
            // Single-column stacking: each page starts at x 0, and the first page's top is 8. Each
            // next top is the previous top plus that page's crop-box height after AdjustSize, plus
            // PAGESPACE.
            int height = 8;
            for (int i = 0; i < _pageInfos.Count; i++)
            {
                Rectangle currentPageSize = new Rectangle(0, height, _pageInfos[i].Width, _pageInfos[i].Height);
                _pageInfos[i].AdjustSize(currentPageSize);
                height = height + (_pageInfos[i].CropBox.Height + PAGESPACE);
            }
        }

        /// <summary>
        /// Needs at least one page, because the height comes from the last page's crop box.
        /// firstVisiblePage is given the document height here.
        /// </summary>
        public void UpdateLayout()
        {
            LayoutPages();
            SetDocumentWidth(GetMaxWidth());
            SetDocumentHeight(_pageInfos[_pageInfos.Count - 1].CropBox.Bottom + PAGESPACE);
            firstVisiblePage = GetDocumentHeight();
            _extendHeight = GetDocumentHeight();
            _extendWidth = GetDocumentWidth();
        }

        /// <summary>
        /// Rebuilds the single-column layout and sets the scroll range to the zoomed bottom of the
        /// last page. The added PAGESPACE is not scaled. The horizontal bar is only shown here,
        /// never hidden.
        /// </summary>
        public void UpdateScrollBars(float zoom)
        {
            LayoutPages();
            _extendWidth = GetMaxWidth();
            this._extendHeight = _pageInfos[_pageInfos.Count - 1].CropBox.Bottom + PAGESPACE;
            SetDocumentWidth(_extendWidth);
            SetDocumentHeight(_extendHeight);
            if (_viewer != null)
            {
                int viewerWidth = _viewer.Width;
                if (GetDocumentWidth() * zoom > viewerWidth)
                {
                    _viewer.ShowHorizontalScrollBar();
                }
                int scrollHeight = (int)(_pageInfos[_pageInfos.Count - 1].CropBox.Bottom * zoom + PAGESPACE);
                _viewer.SetScrollBarRange(ScrollBarType.Vertical, 0, scrollHeight);
            }
            firstVisiblePage = GetDocumentHeight();
        }

        public void SetZoom(double zoom)
        {
            _zoom = (float)zoom;
        }

        /// <summary>
        /// Clicking gives the viewer keyboard focus, but only once a document is loaded and if it
        /// lacks focus already.
        /// </summary>
        protected void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (_viewer != null && _viewer.IsDocumentLoaded && !_viewer.Focused)
            {
                _viewer.Focus();
            }
        }

        /// <summary>
        /// 重新布局
        /// </summary>
        /// <param name="pageLayout"></param>
        /// <param name="scale"></param>
        internal void ApplyLayout(PageLayoutMode pageLayout, float scale)
        {
            _layoutMode = pageLayout;
            // The single-page modes reuse the single-column layout. Their document height is the
            // last bottom without the PAGESPACE that UpdateLayout adds.
            switch (_layoutMode)
            {
                case PageLayoutMode.SinglePageContinuous:
                case PageLayoutMode.SinglePageDiscontinuous:
                    {
                        LayoutPages();
                        SetDocumentWidth(GetMaxWidth());
                        SetDocumentHeight(_pageInfos[_pageInfos.Count - 1].CropBox.Bottom);
                        break;
                    }
                case PageLayoutMode.TwoPageContinuous:
                case PageLayoutMode.TwoPageDiscontinuous:
                    {
                        int pageCount = _pageInfos.Count;
                        int height = 8;
                        int width = TWOPAGESPACE;
                        int i = 0;
                        // Places pages in pairs. The left page keeps its crop-box left edge, and
                        // the right page starts TWOPAGESPACE past the left page's crop-box right
                        // edge, read before this row's AdjustSize call. The next row starts below
                        // the taller page's Height plus PAGESPACE.
                        while (i < pageCount - 1)
                        {
                            PageItem page1 = _pageInfos[i];
                            PageItem page2 = _pageInfos[i + 1];
                            Rectangle currentPageSize1 = new Rectangle(page1.CropBox.Left, height, page1.Width, page1.Height);
                            Rectangle currentPageSize2 = new Rectangle(page1.CropBox.Left + page1.CropBox.Width + width, height, page2.Width, page2.Height);
                            _pageInfos[i].AdjustSize(currentPageSize1);
                            _pageInfos[i + 1].AdjustSize(currentPageSize2);
                            int max = Math.Max(page1.Height, page2.Height);
                            height = height + max + PAGESPACE;
                            i = i + 2;
                        }
                        // With an odd count, the last page goes alone on a new row under the last
                        // pair, below its taller page, and keeps its own crop-box left edge and
                        // size. A single-page document places it on the first row.
                        if (_pageInfos.Count % 2 == 1)
                        {
                            int margin = height;
                            PageItem lastPage2 = _pageInfos[_pageInfos.Count - 1];
                            lastPage2.AdjustSize(new Rectangle(lastPage2.CropBox.Left, margin, lastPage2.CropBox.Width, lastPage2.CropBox.Height));
                        }
                        // Width fits two of the widest pages plus the gap and 20 units. With a
                        // widest page of 600: (600 + 4) * 2 + 16 + 20 = 1244.
                        SetDocumentWidth(GetMaxWidth() * 2 + width + 20);
                        SetDocumentHeight(_pageInfos[_pageInfos.Count - 1].CropBox.Bottom + PAGESPACE);
                        break;
                    }
                // Other modes change no page positions, but the scroll range below is still reset
                // from the current crop boxes.
                default:
                    break;
            }
            if (_viewer != null)
            {
                int viewerWidth = _viewer.Width;
                if (GetDocumentWidth() * scale > viewerWidth)
                {
                    _viewer.ShowHorizontalScrollBar();
                }
                // Scroll range is derived from the scale passed in, not from the cached _zoom.
                int scrollHeight = (int)(_pageInfos[_pageInfos.Count - 1].CropBox.Bottom * scale + PAGESPACE);
                _viewer.SetScrollBarRange(ScrollBarType.Vertical, 0, scrollHeight);
            }
        }

        /// <summary>
        /// Frees only page images; the list and its PageItems remain for redrawing.
        /// </summary>
        internal void DisposePages()
        {
            if (_pageInfos != null && _pageInfos.Count > 0)
            {
                foreach (PageItem var in _pageInfos)
                {
                    var.ClearImage();
                }
            }
        }

        /// <summary>
        /// reDraw false only clears images. With reDraw true each page's resources are cleared and
        /// the list is dropped; the PageItems getter then creates a new empty list.
        /// </summary>
        internal void ResetPages(bool reDraw)
        {
            if (!reDraw)
            {
                DisposePages();
                return;
            }
            if (_pageInfos != null && _pageInfos.Count > 0)
            {
                foreach (PageItem var in _pageInfos)
                {
                    var.ClearResource(reDraw);
                }
                _pageInfos.Clear();
                _pageInfos = null;
            }
        }

        #endregion

        #region Attributes

        /// <summary>
        /// Exposes the cached document height kept in _extendHeight.
        /// </summary>
        public int ScrollOffset
        {
            get
            {
                return _extendHeight;
            }
            set
            {
                _extendHeight = value;
            }
        }

        /// <summary>
        /// Reads and writes _extendWidth, the cached document width.
        /// </summary>
        public int ContentHeight
        {
            get
            {
                return _extendWidth;
            }
            set
            {
                _extendWidth = value;
            }
        }

        /// <summary>
        /// Creates the list on first access, so callers never get null from this property.
        /// </summary>
        public List<PageItem> PageItems
        {
            get
            {
                if (_pageInfos == null)
                {
                    _pageInfos = new List<PageItem>();
                }
                return _pageInfos;
            }
            set
            {
                _pageInfos = value;
            }
        }

        internal PdfDocumentViewer Viewer
        {
            get
            {
                return _viewer;
            }
            set
            {
                _viewer = value;
            }
        }

        /// <summary>
        /// Backed by the _layoutEngineCalled flag; nothing in this class sets it.
        /// </summary>
        public bool IsPrintable
        {
            get
            {
                return _layoutEngineCalled;
            }
            set
            {
                _layoutEngineCalled = value;
            }
        }

        #endregion
    }
}
