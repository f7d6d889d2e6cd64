/*
 * Loads a PDF through DocumentLoader, lays its pages out as a vertical stack of rectangles, and
 * renders single pages to bitmaps at the current zoom. Open must run before ComputePageBounds or
 * RenderPage, because both read Document without a null check. ComputePageBounds fills PageBounds,
 * which callers read for layout. RenderPage reads Zoom and IsFitToWidth as set beforehand, and
 * uses the width of the static pen shared by every instance to trim each rendered width.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex;

internal class PdfPagobvoVia
{
    private ViewerDocument document;

    private float zoom = 1f;

    private bool isFitToWidth;

    private int pageCount;

    /// <summary>
    /// One rectangle per page in document order, stacked top to bottom with a 4-unit gap.
    /// </summary>
    private List<Rectangle> pageBounds;

    private static Pen borderPen;

    internal float Zoom
    {
        get
        {
            return zoom;
        }
        set
        {
            zoom = value;
        }
    }

    internal bool IsFitToWidth
    {
        get
        {
            return isFitToWidth;
        }
        set
        {
            isFitToWidth = value;
        }
    }

    internal int PageCount
    {
        get
        {
            // With no document loaded it returns the last cached count, which is 0 before the
            // first Open.
            if (Document != null && Document.Pages != null)
            {
                pageCount = Document.Pages.Count;
            }

            return pageCount;
        }
    }

    internal ViewerDocument Document
    {
        get
        {
            return document;
        }
    }

    internal List<Rectangle> PageBounds
    {
        get
        {
            return pageBounds;
        }
        set
        {
            pageBounds = value;
        }
    }

    internal void Open(string fileName)
    {
        document = DocumentLoader.GetInstance().Load(fileName, true);
        // Bounds are rebuilt right after loading so that PageBounds describes the new document.
        ComputePageBounds();
    }

    internal void Open(string fileName, string password)
    {
        document = DocumentLoader.GetInstance().Load(fileName, password, true);
        ComputePageBounds();
    }

    internal void CloseDocument()
    {
        if (Document != null)
        {
            Document.Close();
        }
    }

    internal void ComputePageBounds()
    {
        int top = 0;
        // An existing list is reused and not cleared, so each call appends another rectangle per
        // page.
        if (pageBounds == null)
        {
            pageBounds = new List<Rectangle>();
        }

        PdfPageBase page = null;
        int width = 0;
        int height = 0;
        for (int index = 0; index < Document.Pages.Count; index++)
        {
            page = Document.Pages[index];
            // Quarter-turn rotations swap width and height so the rectangle has the displayed
            // shape; for example, a 612x792 page rotated 90 gives a 792x612 box.
            switch (page.Rotation)
            {
                case PdfPageRotateAngle.RotateAngle0:
                case PdfPageRotateAngle.RotateAngle180:
                    width = (int)page.Size.Width;
                    height = (int)Math.Abs(page.Size.Height);
                    break;
                case PdfPageRotateAngle.RotateAngle90:
                case PdfPageRotateAngle.RotateAngle270:
                    width = (int)page.Size.Height;
                    height = (int)page.Size.Width;
                    break;
            }

            Rectangle item = new Rectangle(0, top, width, height);
            pageBounds.Add(item);
            // The next top moves down by the same displayed height plus 4, so two unrotated
            // 792-high pages get tops 0 and 796.
            switch (page.Rotation)
            {
                case PdfPageRotateAngle.RotateAngle0:
                case PdfPageRotateAngle.RotateAngle180:
                    top += (int)Document.Pages[index].Size.Height + 4;
                    break;
                case PdfPageRotateAngle.RotateAngle90:
                case PdfPageRotateAngle.RotateAngle270:
                    top += (int)Document.Pages[index].Size.Width + 4;
                    break;
            }
        }
    }

    public Image CreateMetafile(Stream stream, int width, int height)
    {
        Image result;
        // The bitmap only supplies a reference device context for the metafile and is disposed
        // once the metafile exists; the caller owns the returned Metafile.
        using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppPArgb))
        {
            bitmap.SetResolution(100f, 100f);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                IntPtr hdc = graphics.GetHdc();
                RectangleF frameRect = new RectangleF(0f, 0f, width, height);
                result = new Metafile(stream, hdc, frameRect, MetafileFrameUnit.Pixel,
                    EmfType.EmfPlusDual);
                graphics.ReleaseHdc(hdc);
            }
        }

        return result;
    }

    private void FillBackground(Graphics graphics, RectangleF bounds)
    {
        // Takes the pen width and the left offset off the fill; with the 1-pixel pen and a left of
        // 0, a 500-wide area fills 499.
        bounds.Width -= (int)borderPen.Width + bounds.Left;
        bounds.Height -= (int)borderPen.Width;
        graphics.FillRectangle(Brushes.White, bounds);
    }

    internal void DrawWatermark(Graphics graphics)
    {
        // Any drawing failure is swallowed so that it cannot stop page rendering.
        try
        {
            float x = 0f;
            float y = 0f;
            PointF point = new PointF(x * zoom, y * zoom);
            graphics.DrawString(Spire.PdfViewer.Forms.PdfPagePonit.b("", 10), new Font(Spire.PdfViewer.Forms.PdfPagePonit.b("", 10), 10f), Brushes.Red, point);
        }
        catch
        {
        }
    }

    internal Image RenderPage(int pageIndex)
    {
        Image result;
        using (PageContent content = new PageContent(Document.Pages[pageIndex]))
        {
            content.Load(Document.Pages[pageIndex], true);
            float x = 0f;
            float y = 0f;
            Rectangle rectangle = content.GetBounds();
            // The content width times zoom, minus the pen width scaled the same way: at zoom 1.5,
            // a 600-wide page gives 898.5, and the bitmap is 898 pixels wide.
            float width = (float)rectangle.Width * zoom - (int)borderPen.Width * zoom;
            Rectangle rectangle2 = content.GetBounds();
            RectangleF bounds = new RectangleF(x, y, width,
                (float)rectangle2.Height * zoom);
            // Not disposed here; it is returned, and the caller owns it.
            Bitmap bitmap = new Bitmap((int)bounds.Width, (int)bounds.Height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                FillBackground(graphics, bounds);
                // The clip is set before scaling, so it is in bitmap pixels rather than in page
                // units.
                graphics.SetClip(bounds, CombineMode.Replace);
                // The renderer draws in page units, and the scale makes its output land at the
                // zoomed size.
                graphics.ScaleTransform(zoom, zoom);
                using (PageRenderer renderer = new PageRenderer(content.GetContents(), content.GetResources(), graphics, content, true))
                {
                    renderer.Render();
                }

                // Reset to identity so that the watermark, which scales its own point by zoom, is
                // not scaled twice.
                graphics.Transform = new Matrix();

                if (isFitToWidth)
                {
                    DrawWatermark(graphics);
                }

                graphics.Transform = new Matrix();
            }

            result = bitmap;
        }

        return result;
    }

    static PdfPagobvoVia()
    {
        // A default Pen is 1 unit wide, so the width trims above each subtract 1.
        borderPen = new Pen(Color.Black);
    }
}
