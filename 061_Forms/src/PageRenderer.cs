/*
 * Holds one page's image and pixel bounds, and paints that image onto a target Graphics.
 * ConfigurePage stores a supplied image and sets the page size from it or from a paper size,
 * depending on the file type. CreateCanvas instead makes a blank bitmap of the current bounds and
 * keeps its Graphics. RenderPage scales the target, centres the image horizontally within
 * ViewWidth, and records that left margin in HorizontalOffset.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Collections.Generic;
using Spire.OfficobvoVia.Forms;

[ToolboxItem(false)]
internal class PageRenderer
{
    private double realWidth;
    private double realHeight;
    string error;

    double viewWidth;


    static Pen blackPen = new Pen(Color.Black);
    RectangleF bounds;
    internal Graphics canvas;
    private List<Dictionary<string, BookmarkTarget>> m_searchText;
    private List<Dictionary<string, RectangleF>> m_pointList;
    private float m_startY;

    public List<Dictionary<string, BookmarkTarget>> PageLayers
    {
        get { return m_searchText; }
        set { m_searchText = value; }
    }
    public List<Dictionary<string, RectangleF>> PageRegions
    {
        get { return m_pointList; }
        set { m_pointList = value; }
    }
    /// <summary>
    /// RenderPage writes this with the left margin it used to centre the image.
    /// </summary>
    internal float HorizontalOffset
    {
        get { return m_startY; }
        set { m_startY = value; }
    }
    public double PageWidth
    {
        get
        {
            return realWidth;
        }
    }

    public double PageHeight
    {
        get
        {
            return realHeight;
        }
    }

    public RectangleF PageBounds
    {
        get
        {
            return bounds;
        }
        set
        {
            bounds = value;
        }
    }

    public float BoundsWidth
    {
        get { return bounds.Width; }
        set { bounds.Width = value; }
    }

    public float BoundsHeight
    {
        get { return bounds.Height; }
        set { bounds.Height = value; }
    }

    /// <summary>
    /// The width the image is centred in during RenderPage; it defaults to zero, so set it before
    /// rendering.
    /// </summary>
    internal double ViewWidth
    {
        get
        {
            return viewWidth;
        }
        set
        {
            viewWidth = value;
        }
    }
    internal Image PageImage
    {
        get
        {
            return image;
        }
    }
    /// <summary>
    /// Replaces the page image with a blank bitmap whose size is the current bounds truncated to
    /// whole pixels, so the bounds must be set first.
    /// </summary>
    public Graphics CreateCanvas()
    {
        image = new Bitmap((int)BoundsWidth, (int)BoundsHeight);
        canvas = Graphics.FromImage(image);
        return canvas;
    }
    Image image = null;


    public PageRenderer()
    {
    }

    public PageRenderer(Image image)
    {
        this.image = image;
    }
    public void ConfigurePage(Image originalimage, SizeF newPaperSize, bool EqualSekectedZoom, FileType fileType)
    {
        int x, y;
        image = originalimage;
        // The file type decides where the page size comes from and in which units.
        switch (fileType)
        {
            case FileType.Excel:
            case FileType.Ppt:
                // Excel and PowerPoint pages take their size straight from the image.
                x = (int)(originalimage.Width + 0.5);
                y = (int)(originalimage.Height + 0.5);
                break;
            case FileType.PDF:
                // PDF paper sizes are used directly, truncated to int.
                x = (int)newPaperSize.Width;
                y = (int)newPaperSize.Height;
                break;
            default:
                // Other types give paper size in points, which Dimension converts to pixels.
                x = (int)Dimension.FromPoints((double)newPaperSize.Width).ToPixels();
                y = (int)Dimension.FromPoints((double)newPaperSize.Height).ToPixels();
                break;
        }
        this.bounds.Width = x;
        this.bounds.Height = y;
        this.BoundsWidth = x;
        this.BoundsHeight = y;
        // PageWidth and PageHeight report these values, and only this method sets them.
        this.realWidth = x;
        this.realHeight = y;
    }

    internal void DrawEvaluationWarning(Graphics g)
    {
        // Draws the red notice at (1, 6) only when DocumentViewer.ShouldShowWarning returns true.
        if (DocumentViewer.ShouldShowWarning())
        {
            string copyrightinfo = "Evaluation Warning : The version can be used only for evaluation purpose...";
            Font fontCopyRight = new Font("Arial", 11f);
            g.DrawString(copyrightinfo, fontCopyRight, Brushes.Red, new PointF(1, 6));
        }
    }

    public void RenderPage(Graphics g, float scaleFactor, bool drawImage, float lineWidth, bool showGridLines)
    {
        // Draw with the invariant culture and restore the previous one afterwards.
        System.Globalization.CultureInfo currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        // Saving the state lets the finally block undo the scale transform, so later drawing on g
        // is unaffected.
        GraphicsState state = g.Save();
        try
        {
            g.TranslateTransform(0, 0);
            g.ScaleTransform(scaleFactor, scaleFactor);

            if (image != null)
            {
                // For example, a ViewWidth of 800 and an image 600 wide give an offset of 100.
                HorizontalOffset = (float)((ViewWidth - image.Width) / 2);
                g.DrawImage(image, (float)((ViewWidth - image.Width) / 2), PageBounds.Y);
            }
            else if (showGridLines)
            {
                // With no image, the warning is drawn only when showGridLines is set.
                DrawEvaluationWarning(g);
            }
        }
        catch (Exception e)
        {
            // Exceptions are not rethrown; only the stack trace is kept in error.
            error = e.StackTrace;
        }
        finally
        {
            g.Restore(state);
            System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
        }
    }
}
