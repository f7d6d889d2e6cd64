internal partial class PathBuilder : GeometryVisitor
{
  private readonly Matrix4x4 baseTransform;

  private Matrix4x4 figureTransform;

  /// <summary>
  /// Transformed points of the figure being built, recreated by each BeginFigure.
  /// </summary>
  private System.Collections.ArrayList points;

  /// <summary>
  /// Each entry is a group transform already multiplied into the entry below it.
  /// </summary>
  private readonly System.Collections.Stack transformStack = new System.Collections.Stack();

  public PathBuilder(Matrix4x4 transform)
  {
    baseTransform = transform;
  }

  public BitmapData2 Path()
  {
    // Before any BeginPath, this returns a fresh empty result instead of null.
    return abot ?? new BitmapData2();
  }

  public override void BeginPath(GroupNode group)
  {
    // Replacing the result here means Path returns only figures added since the latest BeginPath.
    abot = new BitmapData2();
    PushTransform(group.Parent());
  }

  public override void EndPath(GroupNode group)
  {
    PopTransform();
  }

  public override void BeginFigure(FigureNode figure)
  {
    points = new System.Collections.ArrayList();
    // Peek throws on an empty stack, so BeginFigure must follow BeginPath.
    Matrix4x4 current = (Matrix4x4)transformStack.Peek();
    // Starts from the figure's transform, or an identity-like new matrix, then multiplies in the
    // stack top and the base transform.
    figureTransform = (figure.Parent() != null) ? figure.Parent().Clone() : new Matrix4x4();
    figureTransform.Multiply(current);
    figureTransform.Multiply(baseTransform);
  }

  public override void EndFigure(FigureNode figure)
  {
    // A typed ToArray needs every element to be a PointF, which AddPoint guarantees.
    System.Drawing.PointF[] array = (System.Drawing.PointF[])points.ToArray(typeof(System.Drawing.PointF));
    abot.ets((PathSegment)ClipNode.hyu(array, true));
  }

  public override void AddPoint(PointNode point)
  {
    PointNode transformed = figureTransform.TransformPoint(point);
    points.Add(new System.Drawing.PointF(transformed.fas(), transformed.fat()));
  }

  private void PushTransform(Matrix4x4 transform)
  {
    Matrix4x4 combined = null;
    // With a null transform or an empty stack, the given matrix is pushed unchanged, even when it
    // is null.
    if (transform != null && transformStack.Count > 0)
    {
      Matrix4x4 current = (Matrix4x4)transformStack.Peek();
      if (current != null)
      {
        combined = current.Clone();
        combined.Multiply(transform);
      }
    }
    transformStack.Push(combined ?? transform);
  }

  private void PopTransform()
  {
    transformStack.Pop();
  }
}
