// The EMF device context (015 copy) under the accessor names its callers in the other renderings
// use (the EMF players call them as methods); each forwards to the property of this copy.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class DeviceContext
{
    public IntPtr GetHdc() { return Hdc; }
    public IntPtr adui() { return Hdc; }
    public Pen GetPen() { return Pen; }
    public Pen adun() { return Pen; }
    public Brush GetBrush() { return Brush; }
    public Brush adum() { return Brush; }
    public Font GetFont() { return Font; }
    public GraphicsPath GetPath() { return Path; }
    public GraphicsPath aduo() { return Path; }
    public void SetPath(GraphicsPath path) { Path = path; }
    public bool IsPathOpen() { return InPath; }
    public bool IsInPath() { return InPath; }
    public bool adus() { return InPath; }
    public void SetInPath(bool value) { InPath = value; }
    public PointF GetCurrentPosition() { return CurrentPosition; }
    public void SetCurrentPosition(PointF value) { CurrentPosition = value; }
    public FillMode GetFillMode() { return PolyFillMode; }
    public FillMode aduy() { return PolyFillMode; }
    public void SetFillMode(FillMode value) { PolyFillMode = value; }
    public StockCache GetObjectTable() { return Gdi; }
    public Bitmap GetImage() { return Bitmap; }
    public Graphics GetGraphics() { return Graphics; }
    public Color GetTextColor() { return TextColor; }
    public Color GetBackgroundColor() { return BackgroundColor; }
    public float GetScale() { return Scale; }
    public GraphicsState GetSavedState() { return SavedState; }
    public void aduk(LanvoDex.Native.AD_ANGLEDIRECTION value) { ArcDirection = value; }
    public void aduk(Color value) { TextColor = value; }
}
