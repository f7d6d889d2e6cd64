/*
 * Gathers transformed points into figures on an output text element as a Dispatcher walks
 * elements. Each element start makes a fresh output element and pushes its transform onto a stack,
 * and its close pops that transform. Each path start opens a new point list and composes a
 * transform from the path's own matrix, the stack top and the base transform. Points are mapped
 * and collected, and each path end adds one figure built from the list.
 */
using System.Drawing;
using System.Collections;
using System.Drawing.Drawing2D;

internal class PathBuilder2 : Dispatcher
{
    // Fields
    private readonly Matrix4 baseTransform;
    private readonly Stack transformStack = new Stack();
    private Matrix4 currentTransform;
    private ArrayList points;

    // Methods
    public PathBuilder2(Matrix4 transform)
    {
        baseTransform = transform;
    }

    public TextElement Output()
    {
        // Returns an empty element when no element start has been processed.
        if (apww == null)
        {
            return new TextElement();
        }

        return apww;
    }

    public override void Process(ElementStart element)
    {
        // Each start replaces the previous output, so only figures added after the last start are
        // returned.
        apww = new TextElement();
        PushTransform(element.uje());
    }

    public override void CloseElement(ElementStart element)
    {
        PopTransform();
    }

    public override void BeginPath(ElementEnd element)
    {
        points = new ArrayList();
        // Peek throws on an empty stack, so a path must come inside a processed element start.
        Matrix4 parent = (Matrix4)transformStack.Peek();
        // Cloning keeps the in-place Multiply calls below from altering the path's own matrix.
        currentTransform = element.uje() != null ? element.uje().Clone() : new Matrix4();
        currentTransform.Multiply(parent);
        currentTransform.Multiply(baseTransform);
    }

    public override void Process(ElementEnd element)
    {
        apww.iho((IElement)FigurePath.CreateFromPoints((PointF[])points.ToArray(typeof(PointF)), true));
    }

    public override void Process(PointNode point)
    {
        PointNode transformed = currentTransform.TransformPoint(point);
        points.Add(new PointF(transformed.irj(), transformed.irk()));
    }

    private void PushTransform(Matrix4 transform)
    {
        Matrix4 combined = null;
        if (transform != null && transformStack.Count > 0)
        {
            Matrix4 parent = (Matrix4)transformStack.Peek();
            if (parent != null)
            {
                combined = parent.Clone();
                combined.Multiply(transform);
            }
        }

        // Pushes the uncombined transform, which may be null, when there is no non-null parent to
        // combine with.
        transformStack.Push(combined ?? transform);
    }

    private void PopTransform()
    {
        transformStack.Pop();
    }
}
