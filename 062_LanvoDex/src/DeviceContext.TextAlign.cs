// The EMF device context's text-align setter under the overloaded setter name the EMF+ renderer
// (024 EmfPlusRenderer.3 PlayTextAlign) calls, beside the arc-direction and text-colour overloads.
internal partial class DeviceContext
{
    public void aduk(LanvoDex.Native.TA_TEXT_ALIGN value) { TextAlign = value; }

    // The same accessors under the names 015 EmfRecordPlayer.2.2 calls (smu() into GdiNative calls,
    // smw(...) as the object/fill-mode/path/in-path setter, sni(o) when a stored object is deleted)
    // and EmfRecordPlayer.4/.5 (Handle(), Objects().Store).
    public System.IntPtr smu() { return Hdc; }
    public System.IntPtr Handle() { return Hdc; }
    public System.Drawing.Pen smz() { return Pen; }
    public System.Drawing.Brush smy() { return Brush; }
    public System.Drawing.Drawing2D.FillMode snk() { return PolyFillMode; }
    public System.Drawing.Drawing2D.GraphicsPath sna() { return Path; }
    public StockCache smt() { return Gdi; }
    public StockCache Objects() { return Gdi; }
    public bool sne() { return InPath; }
    public System.Drawing.PointF snd() { return CurrentPosition; }
    public void smw(object value) { ApplyTo(value); }
    public void smw(System.Drawing.Drawing2D.FillMode value) { PolyFillMode = value; }
    public void smw(System.Drawing.Drawing2D.GraphicsPath value) { Path = value; }
    public void smw(bool value) { InPath = value; }
    public void sni(object value) { ReleaseObject(value); }
}
