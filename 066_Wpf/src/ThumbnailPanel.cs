/*
 * Shows a vertical column of page thumbnails for a PdfDocumentViewer inside a parent ScrollViewer,
 * and keeps the highlighted thumbnail in step with the viewer's current page. RebuildPages turns
 * each page's size and the zoom percent into stacked boxes with matching items, and sets the
 * panel's own Width and Height from them. OnRender draws only the pages that GetVisiblePages finds
 * at the stored vertical offset, rendering each thumbnail the first time it is needed. A click
 * hit-tests the boxes, sends the viewer to that page and moves the selection, while the viewer's
 * events rebuild the layout on load and move the selection on page changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Markup;
using Spire.PdfViewer;
using Spire.PdfViewer.Wpf;

class ThumbnailPanel : FrameworkElement
{
    #region 初始化

    /// <summary>
    /// Gap in device-independent units above the first box and between boxes; GetVisiblePages also
    /// widens each box upward by this amount when it matches the scroll offset.
    /// </summary>
    const int PageSpacing = 8;
    /// <summary>
    /// Extra height added under each scaled page for its caption; DrawPages subtracts it again to
    /// get the image height.
    /// </summary>
    const int CaptionHeight = 18;
    PdfDocumentViewer viewer;
    List<ThumbnailItem> items;
    List<Rect> pageBoxes;
    /// <summary>
    /// Scale applied to page sizes, in percent; it starts at 8, so a page 612 wide is laid out
    /// 48.96 wide.
    /// </summary>
    private int zoomPercent = PageSpacing;//分辨率
    DrawingVisual visual;
    DrawingContext context;
    /// <summary>
    /// Zero-based index of the highlighted thumbnail, while the viewer reports one-based page
    /// numbers.
    /// </summary>
    int selectedIndex;
    /// <summary>
    /// Set for the duration of a click so that the PageNumberChanged raised by GoToPage does not
    /// change selectedIndex under the click handler.
    /// </summary>
    bool selectingPage;
    /// <summary>
    /// Scroll position in panel coordinates; GetVisiblePages uses it to decide which pages
    /// DrawPages renders.
    /// </summary>
    double verticalOffset;
    double horizontalOffset;

    #region //缩放比例
    public int GetZoomPercent()
    {
        return zoomPercent;
    }

    public void SetZoomPercent(int percent)
    {
        // Kept before a viewer and boxes exist; the pages are rebuilt once both are there. A
        // negative value is stored as its magnitude.
        if (zoomPercent != percent)
        {
            zoomPercent = Math.Abs(percent);
            if (pageBoxes != null && viewer != null)
                RebuildPages();
        }
    }

    #endregion

    #region //滚动时是否更新事件
    public bool IsSelectingPage()
    {
        return selectingPage;
    }

    public void SetSelectingPage(bool selecting)
    {
        selectingPage = selecting;
    }

    #endregion



    #region //PageBoxes属性
    internal List<Rect> GetPageBoxes()
    {
        return pageBoxes;
    }

    #endregion

    #region //PdfDocumentView视图属性
    public PdfDocumentViewer GetViewer()
    {
        return viewer;
    }

    public void SetViewer(PdfDocumentViewer newViewer)
    {
        if (viewer != newViewer)
        {
            if (viewer != null)
            {
                viewer.PdfLoaded -= new DocumentOpenedEventHandler(OnPdfLoaded);
                viewer.PageNumberChanged -= new PageNumberChangedEventHandler(OnPageNumberChanged);
            }
            viewer = newViewer;
            // Handlers move from the previous viewer to the new one, if any.
            if (viewer != null)
            {
                viewer.PdfLoaded += new DocumentOpenedEventHandler(OnPdfLoaded);
                viewer.PageNumberChanged += new PageNumberChangedEventHandler(OnPageNumberChanged);
            }
            // Lays out at once if the new viewer already has a loaded document; otherwise
            // RebuildPages does nothing and layout waits for PdfLoaded.
            RebuildPages();
        }
    }
    #endregion
    #region //选中页偏移
    //选中页偏移
    public void SetOffsets(double horizontal, double vertical)
    {
        // Stores the offsets without requesting a redraw, unlike ScrollTo.
        horizontalOffset = horizontal;
        verticalOffset = vertical;
    }

    #endregion



    /// <summary>
    /// Initialize leaves both lists unset, so the constructors always create empty ones here; with
    /// no viewer, nothing is drawn until SetViewer is called.
    /// </summary>
    public ThumbnailPanel()
    {
        Initialize();
        if (items == null || pageBoxes == null)
        {
            items = new List<ThumbnailItem>();
            pageBoxes = new List<Rect>();
        }
        viewer = null;
    }
    public ThumbnailPanel(PdfDocumentViewer documentViewer)
    {
        Initialize();
        if (items == null || pageBoxes == null)
        {
            items = new List<ThumbnailItem>();
            pageBoxes = new List<Rect>();
        }
        // Passing null leaves viewer null, since SetViewer only acts when the value differs.
        SetViewer(documentViewer);
    }

    private void Initialize()
    {
        // Placeholder size until RebuildPages sets Width and Height from the laid-out boxes.
        Height = 20;
        Width = 20;
        visual = new DrawingVisual();
        // Opens a drawing context on the private visual; OnRender later replaces the field with
        // the frame's context.
        context = visual.RenderOpen();
        AddVisualChild(visual);
        AddLogicalChild(visual);
    }


    #endregion

    #region 事件处理
    protected void OnPdfLoaded(object sender, EventArgs e)
    {
        // A newly loaded document starts with the first thumbnail highlighted.
        selectedIndex = 0;
        RebuildPages();
    }
    protected void OnPageNumberChanged(object sender, EventArgs e)
    {
        // Converts the one-based page number to an index; a page number of 0 would give -1, which
        // is clamped to 0.
        if (pageBoxes != null && selectedIndex != viewer.CurrentPageNumber - 1)
        {
            if (!selectingPage)
            {
                selectedIndex = viewer.CurrentPageNumber - 1;
                if (viewer.CurrentPageNumber - 1 < 0)
                {
                    selectedIndex = 0;//从头展示
                }
                InvalidateVisual();
            }
        }
    }
    #endregion

    #region 重绘
    internal void RebuildPages()
    {
        double top, maxWidth, width, height;
        int pageIndex;
        double left;

        #region //绘制所有页面的外矩形框
        if (viewer != null)
        {
            if (true == viewer.IsDocumentLoaded)
            {
                if (0 < viewer.PageCount)
                {
                    #region 创建预览图外矩形框
                    if (null == pageBoxes)
                    {
                        pageBoxes = new List<Rect>();
                    }
                    else
                    {
                        pageBoxes.Clear();
                    }

                    if (null == items)
                    {
                        items = new List<ThumbnailItem>();
                    }
                    else
                    {
                        items.Clear();
                    }

                    top = PageSpacing;//8;
                    maxWidth = 0;
                    width = 0;
                    height = 0;
                    pageIndex = 0;

                    // First pass finds the widest scaled page so that every box can share one left
                    // edge.
                    while (pageIndex < viewer.PageCount)
                    {
                        width = viewer.Pages[pageIndex].GetWidth() * zoomPercent / 100d;
                        if (maxWidth < width)
                        {
                            maxWidth = width;
                        }
                        pageIndex++;
                    }

                    left = 0;
                    Width = maxWidth;
                    // Centers the column when the panel is wider than the widest page, e.g. an
                    // ActualWidth of 100 and a maxWidth of 48.96 give a left of 25.52.
                    if (ActualWidth > maxWidth)
                    {
                        left = (ActualWidth - maxWidth) / 2;//设置横向偏移
                    }

                    pageIndex = 0;
                    // Second pass stacks the boxes top to bottom: at 8 percent a page 792 high
                    // gives 63.36 + 18 = 81.36, so the boxes start at 8, 97.36 and 186.72.
                    while (pageIndex < viewer.PageCount)
                    {
                        width = viewer.Pages[pageIndex].GetWidth() * zoomPercent / 100d;
                        height = viewer.Pages[pageIndex].GetHeight() * zoomPercent / 100d;
                        Rect box = new Rect(left, top, width, height + CaptionHeight);
                        pageBoxes.Add(box);
                        // Items are replaced rather than reused, one per page, each tied to its
                        // box.
                        ThumbnailItem item = new ThumbnailItem(pageIndex, box);
                        items.Add(item);
                        top += box.Height + PageSpacing;
                        pageIndex++;
                    }

                    Rect lastBox = pageBoxes[pageBoxes.Count - 1];
                    // The panel ends at the last box's bottom, with no spacing after it.
                    Height = lastBox.Bottom;



                    int currentPage = viewer.CurrentPageNumber;
                    // When the viewer is past page 1 and no scroll position has been set, scrolls
                    // the parent so the current page's box sits just below the top gap, e.g. page
                    // 2 at top 97.36 gives offset 89.36. Parent must be a ScrollViewer or the cast
                    // throws.
                    if (currentPage > 1 && verticalOffset <= 0)
                    {
                        Rect currentBox = GetPageBoxes()[currentPage - 1];
                        double offset = currentBox.Top - PageSpacing;
                        verticalOffset = offset;
                        selectedIndex = currentPage - 1;
                        ((ScrollViewer)Parent).ScrollToVerticalOffset(verticalOffset);
                    }


                    #endregion

                    InvalidateVisual();
                }
            }
        }
        #endregion
    }
    #endregion

    #region 通过滚动条确定第几页
    public void ScrollTo(double horizontal, double vertical)
    {
        horizontalOffset = horizontal;
        verticalOffset = vertical;
        InvalidateVisual();
    }
    #endregion

    #region 图像绘制
    protected override void OnRender(DrawingContext drawingContext)
    {
        // Keeps the frame's context in the field, replacing the one opened in Initialize.
        context = drawingContext;
        base.OnRender(drawingContext);
        DrawPages(context);
    }

    private void DrawPages(DrawingContext dc)
    {
        List<int> visiblePages;
        int position, pageIndex;
        ThumbnailItem item;
        int imageWidth, imageHeight;
        BitmapSource image;
        Rect box;

        if (viewer != null && true == viewer.IsDocumentLoaded && 0 < viewer.PageCount)//显示区域内绘制页面
        {
            // Only pages near the stored vertical offset are drawn, so a long document does not
            // render every thumbnail on each pass.
            visiblePages = GetVisiblePages(verticalOffset);//得到页面序号集
            if (0 < visiblePages.Count)//只有被捕获才绘制
            {
                position = 0;
                while (position < visiblePages.Count)//根据页面序号更新预览项
                {
                    pageIndex = visiblePages[position];
                    item = items[pageIndex];
                    // A thumbnail is requested from the viewer only while its item holds no image,
                    // and is reused from the item afterwards.
                    if (null == item.GetImage())
                    {
                        box = pageBoxes[pageIndex];
                        // The box size is truncated to whole pixels and the caption strip is taken
                        // off the height, e.g. 48.96 by 81.36 gives 48 by 63.
                        imageWidth = (int)box.Width;
                        imageHeight = (int)box.Height - CaptionHeight;
                        image = viewer.RenderThumbnail(pageIndex, imageWidth, imageHeight);
                        item.SetImage(image);
                    }
                    // Each drawn item has its selected flag set again from selectedIndex on every
                    // render.
                    if (pageIndex != selectedIndex)
                    {
                        item.SetSelected(false);
                    }
                    else
                    {
                        item.SetSelected(true);
                    }
                    item.Draw(dc);
                    position++;
                }
            }
        }
    }

    #endregion

    #region 捕获出现在视图内的页面
    internal List<int> GetVisiblePages(double offset)
    {
        List<int> pages;
        FrameworkElement container;
        double remaining, top, bottom;
        int first, index, next;
        pages = new List<int>();
        // The parent's height is the budget for how many boxes fit; Parent must be a
        // FrameworkElement here.
        container = Parent as FrameworkElement;
        remaining = container.ActualHeight;
        first = -1;
        index = 0;
        while (index < pageBoxes.Count)
        {
            // Each box is matched from 8 above its top down to its bottom, so with the first box
            // at 8 an offset of 0 hits page 0, and the gaps between boxes count toward the page
            // below them.
            top = pageBoxes[index].Top;
            bottom = pageBoxes[index].Bottom;
            //滚动条位于该页范围内
            if (offset >= top - PageSpacing && offset <= bottom)
            {
                first = index;
                break;
            }
            index++;
        }

        // If no box matches, no page is returned.
        if (first == -1)
        {
            return pages;
        }
        pages.Add(first);
        // The first page costs its height plus one gap and later pages only their height; e.g. a
        // budget of 200 with boxes of 81.36 leaves 110.64, then 29.28, then -52.08, so pages 0 to
        // 2 are taken before the extra page.
        remaining = remaining - (pageBoxes[first].Height + PageSpacing);
        next = first + 1;
        while (remaining > 0 && next <= items.Count - 1)
        {
            pages.Add(next);
            remaining = remaining - pageBoxes[next].Height;
            next++;
        }

        // Adds one extra page that may be only partly in view.
        if (next < pageBoxes.Count)//捕获部分显示的下一页
        {
            pages.Add(next);
        }
        return pages;
    }

    #endregion

    #region 收到点击事件
    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        double x, y;
        int hitIndex, index;
        double top, bottom, left, right;
        base.OnMouseLeftButtonDown(e);
        if (viewer != null)
        {
            if (viewer.IsDocumentLoaded == true)
            {
                selectingPage = true;//允许翻页模式
                // The position is in panel coordinates, the same space the boxes use, so the
                // scroll offset needs no correction here.
                Point position = e.GetPosition(this);
                x = position.X;
                y = position.Y;
                hitIndex = -1;//判断当前视图区域内是否有页面
                index = 0;
                while (index < GetPageBoxes().Count)
                {
                    top = GetPageBoxes()[index].Top;
                    bottom = GetPageBoxes()[index].Bottom;
                    left = GetPageBoxes()[index].Left;
                    right = GetPageBoxes()[index].Right;
                    // Edges are inclusive and the caption strip is part of the box; clicks in the
                    // gaps between boxes hit nothing.
                    if (y >= top && y <= bottom)//筛选满足高度的页面序号
                    {
                        if (x >= left && x <= right)//筛选满足宽度的页面序号
                        {
                            hitIndex = index;
                            break;
                        }
                    }
                    index++;
                }

                if (hitIndex != -1)
                {
                    // The viewer's page numbers are one-based, so index 0 goes to page 1.
                    viewer.GoToPage(hitIndex + 1);
                    ThumbnailItem previousItem = items[selectedIndex];
                    previousItem.SetSelected(false);
                    ThumbnailItem hitItem = items[hitIndex];
                    hitItem.SetSelected(true);
                    // Requests a full redraw with the current offsets; the two changed items are
                    // also drawn into the private visual below.
                    ScrollTo(horizontalOffset, verticalOffset);
                    DrawingContext drawing = visual.RenderOpen();
                    previousItem.Draw(drawing);
                    hitItem.Draw(drawing);
                    drawing.Close();
                    // selectedIndex is updated only after the old item has been looked up through
                    // it.
                    selectedIndex = hitIndex;
                    selectingPage = false;
                    return;
                }
                else
                {
                    // A miss clears the flag and leaves the selection unchanged.
                    selectingPage = false;
                    return;
                }
            }
            else
            {
                return;
            }
        }
    }
    #endregion

    #region 边界处理
    //当视图大小发生改变时触发,同时刷新界面
    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
        base.OnRenderSizeChanged(sizeInfo);
        // Parent must be a ScrollViewer; the scroll bar is only switched to Visible here and is
        // not hidden again.
        ScrollViewer scrollViewer = Parent as ScrollViewer;
        if (ActualWidth > scrollViewer.ActualWidth)
        {
            scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
        }
        // Rebuilding after a size change recomputes the centering offset from the new ActualWidth.
        RebuildPages();
    }

    #endregion

}
