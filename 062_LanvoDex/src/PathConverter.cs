/*
 * Flattens visited groups and nodes into a 2D PathGeometry by transforming each Point3D and
 * keeping two of its coordinates. A group visit starts a fresh path and pushes a composed
 * transform, and Process(GroupNode) pops it. Process(VisitNode) has to run before a node's points,
 * since it creates the point list and the node's transform. Visit(VisitNode) then adds the
 * collected points as one curve figure.
 */
using System.Drawing;
using System.Collections;

internal class PathConverter : Visitor
{
    private readonly Transform3D baseTransform;

    private Transform3D currentTransform;

    private ArrayList points;

    private PathGeometry path;

    private readonly Stack transformStack;

    private void PopTransform()
    {
        this.transformStack.Pop();
    }

    /// <summary>
    /// Pushes a clone of the stack top multiplied by A_0. With an empty stack or a null top, A_0
    /// itself is pushed, and a null A_0 pushes null.
    /// </summary>
    private void PushTransform(Transform3D A_0)
    {
        Transform3D combined = null;
        if (A_0 != null && this.transformStack.Count > 0)
        {
            Transform3D top = (Transform3D)this.transformStack.Peek();
            if (top != null)
            {
                combined = top.Clone();
                combined.Multiply(A_0);
            }
        }
        this.transformStack.Push(combined != null ? combined : A_0);
    }

    public PathConverter(Transform3D A_0)
    {
        this.transformStack = new Stack();
        this.baseTransform = A_0;
    }

    public PathGeometry Recorder()
    {
        return (this.path != null) ? this.path : new PathGeometry();
    }

    public override void Visit(GroupNode A_0)
    {
        this.path = new PathGeometry();
        this.PushTransform(A_0.State());
    }

    public override void Process(GroupNode A_0)
    {
        this.PopTransform();
    }

    public override void Process(VisitNode A_0)
    {
        this.points = new ArrayList();
        Transform3D data = (Transform3D)this.transformStack.Peek();
        // The node's own transform, or a new Transform3D when it has no state, is multiplied by
        // the enclosing group's transform and then by the base transform.
        this.currentTransform = (A_0.State() != null) ? A_0.State().Clone() : new Transform3D();
        this.currentTransform.Multiply(data);
        this.currentTransform.Multiply(this.baseTransform);
    }

    public override void Visit(VisitNode A_0)
    {
        this.path.Add3(PathFigure2.CreateCurvePath((PointF[])this.points.ToArray(typeof(PointF)), true));
    }

    public override void Visit(Point3D A_0)
    {
        Point3D m = this.currentTransform.TransformPoint(A_0);
        this.points.Add(new PointF(m.RotationX(), m.RotationY()));
    }
}
