/*
 * Visits a chart tree and collects it into one GraphicsPath3. Group layouts are kept in
 * matrixStack, and each one is pushed combined with the layout below it. Each ChartAxis opens a
 * point list whose matrix joins its own layout, the stack top and clipMatrix. Each ChartTitle
 * inside the axis adds one point mapped by that matrix, and leaving the axis appends the points to
 * path as one segment. BeginPath must come first, because EnterNode peeks the stack and Peek
 * throws when the stack is empty.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;


internal class GeometryPathBuilder : ChartVisitor
{
    private readonly LayoutSettings clipMatrix;
    private LayoutSettings currentMatrix;
    private ArrayList points;
    private GraphicsPath3 path;
    private readonly Stack matrixStack = new Stack();

    public GeometryPathBuilder(LayoutSettings clipMatrix)
    : base()
    {
        this.clipMatrix = clipMatrix;
    }


    public GraphicsPath3 GetCurrentPath()
    {
        // Before any BeginPath an empty path is returned but not stored, so each such call yields
        // a new instance.
        if (this.path == null)
        {
            return new GraphicsPath3();
        }
        return this.path;
    }
    public override void BeginPath(GroupNode2 node)
    {
        this.path = new GraphicsPath3();
        this.PushMatrix(node.Layout());
    }
    public override void Leave(GroupNode2 node)
    {
        this.PopMatrix();
    }
    public override void EnterNode(ChartAxis node)
    {
        this.points = new ArrayList();
        LayoutSettings parentMatrix = (LayoutSettings)this.matrixStack.Peek();
        this.currentMatrix = node.Layout() == null ? new LayoutSettings() : node.Layout().ajed();
        this.currentMatrix.ajea(parentMatrix);
        this.currentMatrix.ajea(this.clipMatrix);
    }
    public override void Leave(ChartAxis node)
    {
        this.path.__n454f63ac30c8322997ef025e((PdfElement2)BezierSegment2.omn((PointF[])this.points.ToArray(typeof(PointF)), true));
    }
    public override void Leave(ChartTitle node)
    {
        ChartTitle element_ = this.currentMatrix.ajea(node);
        this.points.Add(new PointF(element_.jko(), element_.jkp()));
    }
    private void PushMatrix(LayoutSettings matrix)
    {
        LayoutSettings combined = null;
        // A null matrix, an empty stack or a null top pushes matrix unchanged, so a null entry can
        // end up on the stack.
        if (matrix != null && this.matrixStack.Count > 0)
        {
            LayoutSettings top = (LayoutSettings)this.matrixStack.Peek();
            if (top != null)
            {
                combined = top.ajed();
                combined.ajea(matrix);
            }
        }
        this.matrixStack.Push(combined == null ? matrix : combined);
    }
    private void PopMatrix()
    {
        this.matrixStack.Pop();
    }
}
