/*
 * Collects the points of each visited element into polygon paths inside one LineShape, mapping
 * every point through nested transforms. BeginPath starts a fresh shape and pushes the container's
 * transform; the matching container Handle pops it, so these calls must come in balanced pairs.
 * Each element's matrix is combined with the top of that stack and then with the base transform
 * given to the constructor.
 */
using System.Collections;

internal class GeometryPathBuilder : MessageProcessor
{
  private readonly Matrix2 baseTransform;
  private Matrix2 currentTransform;
  private readonly Stack transformStack = new Stack();
  private ArrayList points;
  private LineShape shape;
  public GeometryPathBuilder(Matrix2 transform) => baseTransform = transform;
  [System.Runtime.CompilerServices.SpecialName]
  public LineShape Output() => shape != null ? shape : new LineShape();
  public override void BeginPath(ContainerNode node)
  {
    shape = new LineShape();
    PushTransform(node.vbb());
  }
  public override void Handle(ContainerNode node) => PopTransform();
  public override void BeginElement(VisitableElement element)
  {
    points = new ArrayList();
    currentTransform = element.vbb() == null ? new Matrix2() : element.vbb().Clone();
    // Peek throws if no BeginPath has pushed a transform first.
    Matrix2 parentTransform = (Matrix2) transformStack.Peek();
    currentTransform.Multiply(parentTransform);
    currentTransform.Multiply(baseTransform);
  }
  /// <summary>
  /// Each element becomes one path built from its points in visit order.
  /// </summary>
  public override void Handle(VisitableElement element) => shape.Add3(PdfPath2.CreatePath((System.Drawing.PointF[]) points.ToArray(typeof (System.Drawing.PointF)), true));
  public override void Handle(PointElement point)
  {
    PointElement transformed = currentTransform.TransformPoint(point);
    points.Add(new System.Drawing.PointF(transformed.jis(), transformed.jit()));
  }
  private void PushTransform(Matrix2 transform)
  {
    Matrix2 combined = null;
    if (transform != null && transformStack.Count > 0)
    {
      Matrix2 top = (Matrix2) transformStack.Peek();
      if (top != null)
      {
        combined = top.Clone();
        combined.Multiply(transform);
      }
    }
    // A transform is combined with the stack top only when both are non-null; otherwise it is
    // pushed as given, even if null.
    transformStack.Push(combined ?? transform);
  }
  private void PopTransform() => transformStack.Pop();
}
