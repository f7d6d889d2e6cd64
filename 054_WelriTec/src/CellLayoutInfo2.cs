/// <summary>
/// Groups one cell's layout inputs (bounds, text direction, alignments, margins, page setup,
/// auto-fit and scale), with zoom starting at 1.
/// </summary>
internal class CellLayoutInfo2
{
    public WelriTec.Rendering.DrawingTextDirection TextDirection;
    public System.Drawing.RectangleF Bounds;
    public WelriTec.Documents.VerticalAlignment VerticalAlign;
    public WelriTec.Documents.HorizontalAlignment HorizontalAlign;
    public WelriTec.PageSetup PageLayout;
    public bool AutoFit;
    public float Scale;
    public WelriTec.Formatting.Paddings Margins;
    public float ZoomFactor = 1f;
}
