/*
 * Draws an image at the control's top-left corner over a transparent background and shows a
 * tooltip holding link text, which OpenLink can launch as a process. SetToolTipText rewrites the
 * text and pushes it into the tooltip. Mouse enter refreshes the tooltip and mouse leave hides it.
 * SetVisibleState keeps the tooltip's Active flag in step with visibility, and a location change
 * hides and reshows the control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Spire.DorveLioer.Forms;

[ToolboxItem(false)]
class TooltipImageControl : Control
{
    #region 字段
    private string hyperlink;
    private Image image;
    private System.Windows.Forms.ToolTip tooltip;
    #endregion

    #region 超链接
    /// <summary>
    /// Text starting with the 000019 or 000006 prefixes is kept as is. A 000001 prefix causes every
    /// 000001 string to become the 000006 string. Otherwise every 000006 string becomes 000004.
    /// value must not be null.
    /// </summary>
    internal void SetToolTipText(string value)
    {
        if (value.StartsWith(SprDocBar.sproy(string.Empty, "000001")))
            hyperlink = value.Replace(SprDocBar.sproy(string.Empty, "000001"), SprDocBar.sproy(string.Empty, "000006"));
        else if (value.StartsWith(SprDocBar.sproy(string.Empty, "000019")))
            hyperlink = value;
        else if (value.StartsWith(SprDocBar.sproy(string.Empty, "000006")))
            hyperlink = value;
        else
            hyperlink = value.Replace(SprDocBar.sproy(string.Empty, "000006"), SprDocBar.sproy(string.Empty, "000004"));
        UpdateToolTip();
    }
    #endregion

    #region 方法
    #region 契约方法
    internal string GetToolTipText() { return hyperlink; }
    internal Image GetPageImage() { return image; }
    internal void SetPageImage(Image value)
    {
        this.image = value;
    }
    #endregion
    internal void SetVisibleState(bool value)
    {
        this.Visible = value;
        // Active is only changed when it differs from the requested state, so repeated calls with
        // the same value leave the tooltip untouched.
        if ((!value) && (tooltip.Active))
            tooltip.Active = false;
        else if (value && (!tooltip.Active))
            tooltip.Active = true;
    }
    #endregion

    #region 构造函数
    internal TooltipImageControl()
    {
        tooltip = new ToolTip();
        tooltip.UseAnimation = false;
        this.DoubleBuffered = true;
        // SupportsTransparentBackColor is what lets the Transparent back color below be accepted,
        // and UserPaint with AllPaintingInWmPaint routes drawing through OnPaint.
        this.SetStyle(ControlStyles.UserPaint |ControlStyles.SupportsTransparentBackColor| ControlStyles.AllPaintingInWmPaint, true);
        this.BackColor = Color.Transparent;
    }
    internal TooltipImageControl(Image image) : this()
    {
        SetPageImage(image);
    }
    #endregion

    #region 事件重写
    protected override void OnLocationChanged(EventArgs e)
    {
        // Each move hides and reshows the control, with a 10 ms pause on the calling thread in
        // between.
        this.SetVisibleState(false);
        System.Threading.Thread.Sleep(10);
        this.SetVisibleState(true);
        base.OnLocationChanged(e);
        return;
    }
    protected override void Dispose(bool disposing)
    {
        if (disposing && tooltip != null)
            tooltip.Dispose();
        base.Dispose(disposing);
    }
    protected override CreateParams CreateParams
    {
        get
        {
            CreateParams param = base.CreateParams;
            param.ExStyle |= (int)Win32.WinConst.WS_EX_TRANSPARENT;
            return param;
        }
    }
    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        // The image is drawn at its natural size from the origin, without scaling.
        if (this.GetPageImage() != null)
            e.Graphics.DrawImage(image, 0, 0);
    }
    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        if (this.tooltip != null)
            this.tooltip.Hide(this);
    }
    protected override void OnMouseEnter(EventArgs e)
    {
        this.UpdateToolTip();
        base.OnMouseEnter(e);
        return;
    }
    #endregion

    #region 辅助方法
    private void UpdateToolTip()
    {
        tooltip.UseAnimation = false;
        tooltip.SetToolTip(this, this.GetToolTipText());
        return;
    }
    internal void OpenLink()
    {
        try
        {
            string actualPath;
            // Links with the 000024 prefix have every 000025 string removed and 000024 replaced by
            // 000022 before launch. Other text is launched unchanged, and any exception is caught
            // and ignored.
            if (hyperlink.StartsWith(SprDocBar.sproy(string.Empty, "000024")))
            {
                actualPath = hyperlink.Replace(SprDocBar.sproy(string.Empty, "000025"), "").Replace(SprDocBar.sproy(string.Empty, "000024"), SprDocBar.sproy(string.Empty, "000022"));
                System.Diagnostics.Process.Start(actualPath);
            }
            else
            {
                System.Diagnostics.Process.Start(hyperlink);
            }
        }
        catch (Exception) { }
        return;
    }
    #endregion
}
