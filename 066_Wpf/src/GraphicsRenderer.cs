/// <summary>
/// Declares an abstract drawing contract for rectangles, images, text and lines, along with path,
/// line-width and transform state that concrete renderers implement.
/// </summary>
abstract class GraphicsRenderer
{
    public abstract void DrawRect(RenderTarget target, float x, float y, float width, float height);
    public abstract void DrawImage(RenderTarget target, Paint paint);
    public abstract void FillRect(RenderTarget target, float x, float y, float width, float height);
    public abstract void DrawText(Shape shape, Paint paint);
    public abstract void DrawLine(Shape shape, float x1, float y1, float x2, float y2);
    /// <summary>
    /// MoveTo and Close take no target or shape, so they work on state held by the renderer itself.
    /// </summary>
    public abstract void MoveTo(float x, float y);
    public abstract void Close();
    public abstract void SetTransform(Transform transform);
    public abstract void SetLineWidth(float width);
    public abstract Transform GetTransform();
    public abstract void Translate(float dx, float dy);
    public abstract void Scale(float sx, float sy);
}
