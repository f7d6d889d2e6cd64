/*
 * A label that paints itself with a translucent yellow background and keeps an image in Picture.
 * It briefly hides and reshows itself whenever it moves.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

[ToolboxItem(false)]
internal class ImageLabel : Label
{
    private Image m_Image;
    internal Image Picture
    {
        get
        {
            return m_Image;
        }
        set
        {
            m_Image = value;
        }
    }

    public ImageLabel()
    {
        this.SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint, true);
        // Alpha 80 of 255 is about 31% opacity. A non-opaque BackColor is accepted only because
        // SupportsTransparentBackColor is set above.
        this.BackColor = Color.FromArgb(80, 255, 255, 0);
    }

    public ImageLabel(Image value) : this()
    {
        this.Picture = value;
    }

    protected override void OnLocationChanged(EventArgs e)
    {
        this.Visible = false;
        Thread.Sleep(10);
        this.Visible = true;
        base.OnLocationChanged(e);
    }
}
