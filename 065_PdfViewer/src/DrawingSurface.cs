/// <summary>
/// Abstract drawing target: subclasses implement outlining rectangles, ellipses and sprᣏ paths with
/// a g, filling paths and rectangles with an f, and translating, rotating, scaling, skewing and
/// resetting the transform. Save hands back a DrawingState that Restore later receives; what that
/// state holds is left to each subclass.
/// </summary>
internal abstract class DrawingSurface
{
    public abstract void DrawRectangle(g pen, float x, float y, float width, float height);
    public abstract void DrawPath(g pen, sprᣏ path);
    public abstract void DrawEllipse(g pen, float x, float y, float width, float height);
    public abstract void FillPath(f brush, sprᣏ path);
    public abstract void FillRectangle(f brush, float x, float y, float width, float height);
    public abstract void TranslateTransform(float dx, float dy);
    public abstract void ResetTransform();
    public abstract void Restore(DrawingState state);
    public abstract void RotateTransform(float angle);
    public abstract DrawingState Save();
    public abstract void ScaleTransform(float sx, float sy);
    public abstract void SkewTransform(float x, float y);
}
