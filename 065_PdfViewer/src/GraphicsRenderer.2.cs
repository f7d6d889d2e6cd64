/// <summary>
/// Abstract drawing surface that concrete renderers implement. It draws figures and paths into a
/// box, fills them with a Brush, and applies scale, rotation and translation transforms. SaveState
/// captures the current state as a GraphicsState, which is later passed to RestoreState.
/// </summary>
internal abstract class GraphicsRenderer
{
	public abstract void DrawFigure(Figure figure, float x, float y, float width, float height);

	public abstract void FillFigure(Figure figure, Brush brush);

	public abstract void DrawFigureBounds(Figure figure, float x, float y, float width, float height);

	public abstract void FillPath(Path path, Brush brush);

	public abstract void DrawPath(Path path, float x, float y, float width, float height);

	public abstract void ScaleTransform(float scaleX, float scaleY);

	public abstract void Reset();

	public abstract void RestoreState(GraphicsState state);

	public abstract void RotateTransform(float angle);

	public abstract GraphicsState SaveState();

	public abstract void TranslateTransform(float offsetX, float offsetY);

	public abstract void SetOrigin(float x, float y);
}
