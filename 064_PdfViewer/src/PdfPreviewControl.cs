/*
 * Renders a PDF page preview into a cached bitmap and paints that bitmap onto a Graphics supplied
 * by the caller. LoadPdfPage must run first. It builds the page renderer, loads a snapshot of the
 * page layers, and sets the control size and m_pageSize from the page size converted from points
 * to pixels. SetZoom stores one scale for both axes and marks the bitmap dirty. The next OnDraw
 * then calls DrawPage, which recreates the bitmap at page size times scale, resizes the control to
 * match, and fills a white bordered page area.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LanvoDex;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using LanvoDex.Graphics;
using System.Drawing.Imaging;
using System.IO;

/// <summary>
/// Draws PdfPage object
/// </summary>
[ToolboxItem(false)]
internal class PdfPreviewControl : System.Windows.Forms.Control, IPageLayoutListener
{
    /// <summary>
    /// X is the thickness and inset of the two strips that OnDrawDuang draws along the right and
    /// bottom edges.
    /// </summary>
    const int X = 4;
    const int Y = 4;

    private System.ComponentModel.IContainer components;

    private Size m_pageSize;
    private Rectangle m_pageArea;

    /// <summary>
    /// Dirty for other reason
    /// </summary>
    private bool _dirty = false;
    /// <summary>
    /// A scale X for pdf page
    /// </summary>
    private float m_xScale = 1;
    /// <summary>
    /// A scale Y for pdf page
    /// </summary>
    private float m_yScale = 1;

    private float dpix;
    private float dpiy;

    /// <summary>
    /// Pdf page back image
    /// </summary>
    private Bitmap m_bitmap = null;

    private PageSnapshot m_page = null;

    private PdfPageRenderer m_renderer;

    private static Pen borderpen = new Pen(Color.Black);

    public PdfPreviewControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Divides by 72 because PDF points are 1/72 inch, and multiplies by the DPI captured in
    /// DrawPage. For example, 36 points at 96 DPI gives 48 pixels. Before the first DrawPage, dpix
    /// is 0, so the result is 0.
    /// </summary>
    internal float PointsToPixelsX(float points)
    {
        return points * dpix / 72f;
    }

    internal float PointsToPixelsY(float points)
    {
        return points * dpiy / 72f;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
            if (m_bitmap != null)
            {
                m_bitmap.Dispose();
                m_bitmap = null;
            }
        }
        base.Dispose(disposing);
    }

    #region 绘制与初始化
    /// <summary>
    /// Draw the pdf page on Graphics
    /// </summary>
    /// <param name="g">Graphics to draw</param>
    internal void OnDraw(Graphics g)
    {

        System.Drawing.Drawing2D.GraphicsState oldstate = g.Save();// 保存g当前状态;


        // The translation places the cached bitmap at SkinRect's origin. Save and Restore leave
        // the caller's transform as it was.
        g.TranslateTransform(SkinRect.X, SkinRect.Y);

        // The bitmap is rebuilt only on the first draw or after SetZoom. Clearing the flag lets
        // later paints reuse it.
        if (_dirty || m_bitmap == null) DrawPage();
        _dirty = false;

        g.DrawImageUnscaled(m_bitmap, Point.Empty);

        g.Restore(oldstate); // 恢复g的状态


    }

    /// <summary>
    /// Draws at the origin in pixel units. When anti is true, the bitmap is still rebuilt if
    /// needed, but nothing is drawn. PageUnit is set before Save, so it stays Pixel after Restore.
    /// </summary>
    internal void OnDraw(Graphics g, bool anti)
    {

        g.PageUnit = GraphicsUnit.Pixel;
        System.Drawing.Drawing2D.GraphicsState oldState = g.Save();
        g.TranslateTransform(0, 0);

        if (_dirty || m_bitmap == null)
            DrawPage();
        _dirty = false;

        if (!anti)
            g.DrawImageUnscaled(m_bitmap, Point.Empty);

        g.Restore(oldState);
    }

    private void OnDrawShadow(Graphics g, Rectangle rect)
    {
        // Shrinking by the pen width keeps the outline inside the bitmap. With a 1-pixel pen and a
        // 200x300 rect at 0,0, the border covers pixels 0..199 by 0..299.
        if (Width > 0 && Height > 0)
        {
            rect.Width -= (int)borderpen.Width;
            rect.Height -= (int)borderpen.Width;

            g.FillRectangle(Brushes.White, rect);
            g.DrawRectangle(borderpen, rect);
        }
    }

    private void OnDrawDuang(Graphics g, RectangleF rect)
    {
        System.Drawing.Drawing2D.GraphicsState state = g.Save();

        g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Low;
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
        g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;

        // The red strip sits just right of rect, starting X below its top and ending at its
        // bottom. The black strip sits just below rect, starting X right of its left edge.
        RectangleF rec1 = new RectangleF(rect.Right, rect.Top + X, X, rect.Height - X);
        g.FillRectangle(Brushes.Red, rec1);

        RectangleF rec2 = new RectangleF(rect.Left + X, rect.Bottom, rect.Width, X);
        g.FillRectangle(Brushes.Black, rec2);
        g.Restore(state);
        return;
    }

    private void DrawPage()
    {
        Graphics g;
        // The bitmap size is the page size times the scale, truncated to whole pixels. For
        // example, a 612x792 page at zoom 1.5 gives 918x1188. Before LoadPdfPage, m_pageSize is
        // empty, and a zero-width Bitmap throws ArgumentException.
        float newWidth = (float)m_pageSize.Width * m_xScale, newHeight = (float)m_pageSize.Height * m_yScale;

        if (m_bitmap != null)
        {
            m_bitmap.Dispose();
            m_bitmap = null;
        }

        m_bitmap = new Bitmap((int)newWidth, (int)newHeight);
        // The control is resized to match the new bitmap exactly.
        this.Width = (int)newWidth;
        this.Height = (int)newHeight;
        g = Graphics.FromImage(m_bitmap);

        try
        {
            // The fill and border use SkinRect's old origin in bitmap coordinates. SkinRect then
            // keeps that origin and takes the new control size.
            Rectangle tmprectrect = SkinRect;
            RectangleF rec1 = new RectangleF(tmprectrect.Left, tmprectrect.Top, Width, Height);
            g.FillRectangle(Brushes.White, rec1);
            SkinRect = new Rectangle(SkinRect.Left, SkinRect.Top, this.Width, this.Height);
            OnDrawShadow(g, Rectangle.Round(rec1));

            // The scale is applied after the fill, so it affects only later drawing on g. The DPI
            // of this bitmap Graphics feeds PointsToPixelsX and PointsToPixelsY.
            g.ScaleTransform(m_xScale, m_yScale);
            dpix = g.DpiX;
            dpiy = g.DpiY;

        }
        finally
        {
            if (g != null)
                g.Dispose();
        }
    }
    #endregion

    #region 接口及属性

    /// <summary>
    /// Refresh page
    /// </summary>
    /// <param name="cpage">Current shown page</param>
    internal void LoadPdfPage(PdfPageBase cpage)
    {
        m_renderer = PdfRendererFactory.GetFactory().Create(cpage);

        MemoryStream stream = new MemoryStream();

        try
        {
            // The layers are copied into memory and rewound, and their bytes are parsed into the
            // snapshot held in m_page.
            cpage.PageLayers.CopyTo(stream);

            stream.Position = 0;
            PageSnapshot pd = new PdfDataLoader(stream.ToArray()).Load();
            m_page = pd;
        }
        finally
        {
            if (stream != null) stream.Dispose();
        }

        PdfUnitConvertor convertor = new PdfUnitConvertor();
        // Page dimensions in points are converted to pixels and truncated to integers.
        Size fSize = new Size((int)convertor.ConvertToPixels(cpage.Size.Width, LanvoDex.Graphics.PdfGraphicsUnit.Point), (int)convertor.ConvertToPixels(cpage.Size.Height, LanvoDex.Graphics.PdfGraphicsUnit.Point));

        this.Width = fSize.Width;
        this.Height = fSize.Height;

        // m_pageSize holds the unscaled size. DrawPage multiplies it by the zoom.
        m_pageSize = new Size(this.Width, this.Height);
    }

    /// <summary>
    /// Page shown in viewer
    /// </summary>
    void IPageLayoutListener.Draw(PdfPageBase page)
    {
    }
    /// <summary>
    /// Invalidate queues a repaint, but OnPaint is empty, so the rebuilt bitmap appears only on the
    /// next OnDraw call.
    /// </summary>
    public void SetZoom(float zoom)
    {
        m_xScale = m_yScale = zoom;
        _dirty = true;
        this.Invalidate();
    }
    /// <summary>
    /// Get the actual size of control
    /// </summary>
    internal Size PageSize { get { return m_pageSize; } }
    /// <summary>
    /// 得到页域
    /// </summary>
    internal Rectangle SkinRect
    {
        get { return m_pageArea; }
        set { m_pageArea = value; }
    }
    /// <summary>
    /// Scale size factor
    /// </summary>
    void IPageLayoutListener.SetZoom(float zoom)
    {
    }
    #endregion

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
    }
    #endregion

    /// <summary>
    /// Base painting is not called, so this control shows content only through OnDraw.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
    }
}
