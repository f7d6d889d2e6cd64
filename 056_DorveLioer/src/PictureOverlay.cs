/*
 * A user-painted control that draws its Picture at its top-left corner over a CadetBlue background
 * and carries an Index and an Offset point for callers. On each move it hides itself, blocks the
 * calling thread for 10 ms, and shows itself again before the base LocationChanged event is
 * raised. The mouse enter and leave overrides only call the base.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;

[ToolboxItem(false)]
internal class PictureOverlay : Control
{
    private int m_BorderSize;
    private PointF _LocationBeforeMove;
    private Image m_Image;

    internal int Index
    {
        get { return m_BorderSize; }
        set 
        {
            m_BorderSize = value;
        }
    }

    internal PointF Offset
    {
        get { return _LocationBeforeMove; }
        set 
        {
            _LocationBeforeMove = value;
        }
    }

    protected override CreateParams CreateParams
    {
        get 
        {
            CreateParams x = base.CreateParams;
            // Adds an extended window style bit on top of whatever the base class requests when
            // the window handle is created.
            x.ExStyle |= 0x20;
            return x;
        }
    }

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

    public PictureOverlay()
    {
        this.SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint, true);
        this.BackColor = Color.CadetBlue;
    }

    public PictureOverlay(Image value)
        : this()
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

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        // With no Picture, only the base painting happens.
        if (this.Picture == null)
            return;
        // Draws the image at its own size from the origin; any part beyond the control's bounds is
        // clipped.
        e.Graphics.DrawImage(m_Image, 0, 0);
    }

    protected override void OnMouseEnter(EventArgs e)
    {
        base.OnMouseEnter(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
    }
}
