/// <summary>
/// Mutable bag of layout inputs: target bounds, text direction, alignments, page setup, paddings,
/// cy items and scale.
/// </summary>
internal class TextLayoutContext {
    public WelriTec.Rendering.DrawingTextDirection TextDirection;

    public System.Drawing.RectangleF Bounds;

    public WelriTec.Documents.VerticalAlignment VerticalAlignment;

    public WelriTec.Documents.HorizontalAlignment HorizontalAlignment;

    public WelriTec.PageSetup PageSetup;

    public bool Flag;

    public float Offset;

    public WelriTec.Formatting.Paddings Paddings;

    public System.Collections.Generic.List<cy> Items;

    /// <summary>
    /// Scale starts at 1, while all other fields keep their type defaults.
    /// </summary>
    public float Scale = 1f;

    public TextLayoutContext() {
    }
}
