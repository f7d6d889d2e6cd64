/*
 * Draws a frame shape as a preset line geometry, a single MoveTo/LineTo path with fixed guide and
 * handle entries, placed in the shape's offset-size rectangle. The rectangle's origin is the
 * renderer's start point when the shape has one, otherwise the negated shape bounds origin.
 * Rendering switches the target to anti-aliasing, strokes each built path with the shape's pen,
 * renders the shape content through the base class and then restores the previous smoothing mode.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FrameRenderer : ShapeRenderer3
{
    // Methods
    internal FrameRenderer(Canvas A_0, float A_1, float A_2, LayoutItem A_3) : base(A_0, A_1, A_2, A_3)
    {
    }

    internal override void Render()
    {
        // The preset geometry is built from no named values, two formula tokens, two handle
        // entries and one open two-point path, whose point references match the handle entry
        // values.
        NamedValue[] E_0 = new NamedValue[0];
        FormulaToken5[] E_1 = new FormulaToken5[]
        {
            new FormulaToken5("", default(SegmentKind), -27273042329601L, 1L, 4L, true),
            new FormulaToken5("", default(SegmentKind), -27273042329601L, 3L, 4L, true)
        };
        ArchiveEntry2[] E_2 = new ArchiveEntry2[] { new ArchiveEntry2(-27273042329608L, -27273042329609L, -27273042329612L), new ArchiveEntry2(-27273042329610L, -27273042329611L, -27273042329613L) };
        PathGeometry[] E_3 = new PathGeometry[1];
        PathPointType[] E_4 = new PathPointType[] { PathPointType.MoveTo, PathPointType.LineTo };
        E_3[0] = new PathGeometry(E_4, new long[] { -27273042329608L, -27273042329609L, -27273042329610L, -27273042329611L }, 0L, 0L, FillMode2.Normal, true, true);
        PresetGeometry interface1 = new PresetGeometry(E_0, E_1, E_2, null, E_3, null, null);
        interface1.Kind(RenderFlags.None);
        float single1;
        float single2;
        if (this.Shape.HasStartPoint)
        {
            single1 = this.StartX;
            single2 = this.StartY;
        }
        else
        {
            // Without a start point, the origin is moved back by the shape's bounds position so
            // the geometry lands at the shape's own origin.
            single1 = -this.Shape.Bounds.X;
            single2 = -this.Shape.Bounds.Y;
        }
        float single3 = this.Shape.OffsetBounds.Width;
        float single4 = this.Shape.OffsetBounds.Height;
        RectangleF ef1 = new RectangleF(single1, single2, single3, single4);
        // The current mode is saved so it can be restored once drawing and content rendering are
        // done.
        SmoothingMode smoothingMode = this.Target.SmoothingMode();
        this.Target.SetSmoothingMode(SmoothingMode.AntiAlias);
        GraphicsPath path1 = new GraphicsPath();
        path1.AddRectangle(ef1);
        GeometryHelper3.CreateBrush(this.Shape.LayoutHandler, path1);
        Pen pen1 = GeometryHelper3.CreatePen(this.Shape.PaddingCalc);
        GraphicsPath[] pathArray1 = interface1.BuildPaths(ef1.X, ef1.Y, ef1.Width, ef1.Height);
        int num1 = pathArray1.Length;
        if (num1 == 0)
        {
            return;
        }
        for (int num2 = 0; num2 < num1; num2++)
        {
            // The path is stroked only when the shape has a non-empty pen definition; it is never
            // filled.
            if (!this.Shape.PaddingCalc.IsEmpty)
            {
                this.Target.DrawPath(pen1, pathArray1[num2]);
            }
        }
        base.RenderContent();
        this.Target.SetSmoothingMode(smoothingMode);
    }
}
