/*
 * Holds an optional image and paints it at native size from the top-left corner, with a
 * transparent window style so that content beneath shows where the image does not cover. Moving
 * the control briefly hides and reshows it to force a repaint, and CurrentIndex and Origin are
 * only stored.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

[ToolboxItem(false)]
internal class ImagePanel : Control
{
    private int currentIndex;
    private PointF origin;
    private Image image;

    #region Properties

    internal int CurrentIndex
	{
		get{ return currentIndex;}
		set{ currentIndex=value;}
	}

    internal PointF Origin
    {
        get { return origin; }
        set { origin = value; }
    }

    protected override System.Windows.Forms.CreateParams CreateParams
    {
        get
        {
            CreateParams cp = base.CreateParams;
            // With this extended style, sibling windows beneath paint first, so this control's
            // image is drawn over them.
            cp.ExStyle |= 0x00000020;//必须将CreateParams的ExStyle设置为WS_EX_TRANSPARENT，  
            return cp;
        }
    }

    internal Image Image
    {
        get { return image; }
        set { image = value; }
    }

    #endregion
	
    public ImagePanel()
    {
        this.SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint, true);//使控件支持透明背景  
        this.BackColor = Color.CadetBlue;//设置透明颜色  
    }
    public ImagePanel(Image transImg)
        : this()
    {
        this.Image = transImg;
    }

    protected override void OnLocationChanged(EventArgs e)//控件的位置改变的时候应该大范围的重画控件容易引起闪烁，必须将控件设置为隐藏都显示。  
    {
        // This runs before the base handler, so LocationChanged subscribers see the control
        // visible again. The sleep blocks the UI thread for 10 ms on every move.
        this.Visible = false;
        Thread.Sleep(10);
        this.Visible = true;
        base.OnLocationChanged(e);
    }
    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        //画背景透明图片使其与背景重叠从而达到透明的效果  
        if (Image != null)
        {
            e.Graphics.DrawImage(image, 0, 0);
        }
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
