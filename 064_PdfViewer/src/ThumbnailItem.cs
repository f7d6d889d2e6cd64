/*
 * One thumbnail entry: a page index, its preview image, a bounds rectangle and a selected flag,
 * with Draw painting the image at the bounds' top-left corner and a 1-based page label centred
 * beneath it.
 */
using System;
using System.Drawing;

class ThumbnailItem
{
    /// <summary>
    /// Zero-based page index; Draw shows it plus one.
    /// </summary>
    private int nUmMine;
    Image m_foremessage;

    private Rectangle mRect;
    bool m_foreshow;

    public int GetPageNumber()
    {
        return nUmMine;
    }

    public void SetPageNumber(int value)
    {
        nUmMine = value;
    }

    public Image GetImage()
    {
        return m_foremessage;
    }

    public void SetImage(Image value)
    {
        m_foremessage = value;
    }

    public int GetHeight()
    {
        return mRect.Height;
    }

    public int GetWidth()
    {
        return mRect.Width;
    }

    public Rectangle GetBounds()
    {
        return mRect;
    }

    public void SetBounds(Rectangle value)
    {
        mRect = value;
    }

    public ThumbnailItem(int num, Rectangle rect)
    {
        nUmMine = num;
        mRect = rect;
    }

    public bool IsSelected()
    {
        return m_foreshow;
    }

    public void SetSelected(bool value)
    {
        m_foreshow = value;
    }

    public ThumbnailItem(int num, Image image)
    {
        nUmMine = num;
        m_foremessage = image;
    }

    /// <summary>
    /// Needs both an image and bounds set first, since it reads the image size and the rectangle's
    /// position and width; the graphics state is saved and restored around the drawing.
    /// </summary>
    public void Draw(Graphics graphics)
    {
        Brush brush;
        System.Drawing.Drawing2D.GraphicsState gs = graphics.Save();

        Rectangle rect = new Rectangle(mRect.Left, mRect.Top, m_foremessage.Width, m_foremessage.Height);
        graphics.DrawImage(m_foremessage, rect);

        Point point = new Point(this.GetBounds().Left, this.GetBounds().Top);
        string message = Convert.ToString(GetPageNumber() + 1);
        Font font = new Font("Arial", 10, FontStyle.Bold);
        SizeF size = graphics.MeasureString(message, font);
        int width = (int)size.Width;
        // Centres the label within the bounds width: a width of 100 and text 20 pixels wide give
        // an offset of 40.
        int offsetX = (this.GetWidth() - width) / 2;
        int offsetY = m_foremessage.Height + 2;
        point.Offset(offsetX, offsetY);

        // Selected items get a red label, others black.
        if (!m_foreshow)
        {
            brush = System.Drawing.Brushes.Black;
        }
        else
        {
            brush = System.Drawing.Brushes.Red;
        }

        graphics.DrawString(message, font, brush, point);

        graphics.Restore(gs);
    }
}
