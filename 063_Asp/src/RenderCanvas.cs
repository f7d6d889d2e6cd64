/// <summary>
/// Abstract drawing surface whose subclasses draw images and paths either into an explicit x, y,
/// width and height box or by a PlaceholderA placement. Paths are built with MoveTo, LineTo and
/// EndPath, and state is saved and restored through GetState and SetState.
/// </summary>
internal abstract class RenderCanvas
{
    public abstract void DrawImage(ImageData image, float x, float y, float width, float height);

    public abstract void DrawImage(ImageData image, PlaceholderA placement);

    public abstract void DrawImageAt(ImageData image, float x, float y, float width, float height);

    public abstract void DrawPath(PathShape path, PlaceholderA placement);

    public abstract void DrawPath(PathShape path, float x, float y, float width, float height);

    public abstract void MoveTo(float x, float y);

    public abstract void EndPath();

    public abstract void SetState(CanvasState state);

    public abstract void SetLineWidth(float width);

    public abstract CanvasState GetState();

    public abstract void LineTo(float x, float y);

    public abstract void Translate(float x, float y);
}
