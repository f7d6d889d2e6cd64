/// <summary>
/// The text state of a page content renderer (024 GraphicsRenderer.GetTextState(): the current font resource
/// name and the Tf font size), read and set by ContentHelper.PaintContent to carry the text state of a page
/// into the renderer of a form XObject it draws.
/// </summary>
internal class RendererTextState
{
    private readonly GraphicsRenderer renderer;

    internal RendererTextState(GraphicsRenderer renderer)
    {
        this.renderer = renderer;
    }

    internal string GetFont()
    {
        return renderer.GetCurrentFontName();
    }

    internal void SetFont(string fontName)
    {
        renderer.SetCurrentFontName(fontName);
    }

    internal float GetFontSize()
    {
        return renderer.GetCharSpacing();
    }

    internal void SetFontSize(float size)
    {
        renderer.SetCharSpacing(size);
    }
}
