/// <summary>
/// The content-stream renderer under the names 024 ContentHelper.ProcessOperators / BuildType3Image /
/// PaintImageObject use for it (062 ImageXObject.Draw, the same painter's other copy, uses RenderContext,
/// pageContext and RenderPage at the same places).
/// </summary>
internal partial class ContentStreamRenderer
{
    internal PageContentWriter GetCanvas() { return RenderContext(); }
    internal DocumentContext Document { get { return pageContext; } }
    internal void Render() { RenderPage(); }
}
