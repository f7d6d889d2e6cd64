// The view-layer path a layer builds (written from its callers: 062 PathBuilder.2, which implements these members explicitly and reads Segments of another path in AppendPath; 062 RenderObjectFactory.CreatePath returns it).
internal interface IPath
{
    object Segments { get; set; }

    void AddShape(AffineMatrix2 matrix);

    void CurveTo(float x1, float y1, float x2, float y2, float x3, float y3);

    void QuadraticTo(float x2, float y2, float x3, float y3);

    void SmoothCurveTo(float x1, float y1, float x3, float y3);

    void AddRectangle(float x, float y, float width, float height);

    void MoveTo(float x, float y);

    void AppendPath(IPath path);
}
