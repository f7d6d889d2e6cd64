/*
 * Records GDI-style drawing calls (text, lines, polygons, arcs, rectangles, images and explicit
 * paths) as a tree of GraphicItemNode objects under the root node held in aees. Most primitives
 * become an ActionSource built by PathFactory, with the flag aeev choosing between two factory and
 * PathBuilder variants. DrawWithStyle or DrawPath attaches a pen, a brush, a fill mode and a
 * transform taken from the graphics state returned by ikt().qwc(), and AddElement appends the
 * result. Between BeginPath and EndPath the flag aeer is set, and line and polygon geometry
 * collects in a pending builder (aeet) that CommitPending moves into the open path aeeu. FillPath,
 * FlushPen, StrokeAndFillPath or SetClipRegion later consume that open path once. ScaledOutput
 * maps the context's aidf rectangle onto the output size, and UnscaledOutput removes that mapping
 * again.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal partial class PathRecorder : RendererBase
{
    /// <summary>
    /// Fields are set before InitializeOutput is called, because that method reads aeeq.aidf().
    /// aeev comes from format.asiy() and stays fixed for the life of the recorder.
    /// </summary>
    internal PathRecorder(PageContext2 context, SizeF outputSize, bool flag, LayoutFormat format) : base(context, flag)
    {
        this.aeeq = context;
        this.aeep = outputSize;
        this.aeev = format.asiy();
        this.InitializeOutput();
    }

    internal PointF CurrentPoint()
    {
        return this.ikt().qwb();
    }

    internal void SetCurrentPoint(PointF point)
    {
        this.ikt().qwc(point);
    }

    /// <summary>
    /// The transform is set on the same root node that is returned, so a later UnscaledOutput call
    /// changes what callers already hold. For an aidf rectangle at (50,20) of size 200×100 and an
    /// output of 100×50, the scale is 0.5 on both axes. The translation is prepended, so it applies
    /// first: the point (50,20) maps to (0,0) and (250,120) maps to (100,50).
    /// </summary>
    internal GraphicItemNode ScaledOutput()
    {
        float scaleX = this.aeep.Width / this.aeeq.aidf().Width;
        float scaleY = this.aeep.Height / this.aeeq.aidf().Height;
        this.aees.ahyq(new TransformMatrix(scaleX, 0f, 0f, scaleY, 0f, 0f));
        this.aees.Transform().akov(-this.aeeq.aidf().X, -this.aeeq.aidf().Y, MatrixOrder.Prepend);
        return this.aees;
    }

    internal GraphicItemNode UnscaledOutput()
    {
        this.aees.ahyq((TransformMatrix)null);
        return this.aees;
    }

    /// <summary>
    /// Only the recorded elements are discarded; the path-mode flag, the pending builder and the
    /// open path keep their values.
    /// </summary>
    public void Reset()
    {
        this.InitializeOutput();
    }

    /// <summary>
    /// A fresh root node replaces the old one, and the path built from the context's aidf rectangle
    /// is passed to its ahyq.
    /// </summary>
    private void InitializeOutput()
    {
        this.aees = new GraphicItemNode();
        this.aees.ahyq(ActionSource.ihs(this.aeeq.aidf()));
    }

    /// <summary>
    /// When the alignment carries UpdateCP, the location argument is ignored and the current point
    /// is used instead. The current point then advances by the summed text size. The background is
    /// added before the text, so the text element sits above it in the tree.
    /// </summary>
    internal override void DrawText(PointF location, string text, SizeF[] advances, GdiGraphicsMode graphicsMode, float exScale, float eyScale)
    {
        GraphicsState2 state = this.ikt().qwc();
        bool updateCurrentPosition = (state.qvd() & GdiTextAlign.UpdateCP) != 0;
        // Control characters are stripped before measuring, so measured advances match the
        // characters that are actually drawn.
        text = this.ReplaceControlCharacters(text);
        if (advances == null)
        {
            advances = this.MeasureCharacters(text);
        }
        // For example, advances of 5×0, 7×0 and 6×0 give a text size of 18×0. AddDescent then adds
        // qux().yif() to that height to get the box size.
        SizeF textSize = this.SumSizes(advances);
        SizeF boxSize = this.AddDescent(textSize);
        if (updateCurrentPosition)
        {
            location = this.ikt().qwb();
            this.ikt().qwc(StreamUtil.aaws(location, textSize));
        }
        TransformMatrix matrix = state.qvb(location, boxSize, graphicsMode, exScale, eyScale);
        this.AddTextBackground(boxSize, matrix);
        this.AddTextElement(text, advances, matrix, graphicsMode, exScale, eyScale);
    }

    private string ReplaceControlCharacters(string text)
    {
        StringBuilder stringBuilder = new StringBuilder();
        // Each code point from CharEnumerable is turned back into a string by
        // CharacterConverter.aeqr, unless it falls in a control range.
        foreach (int codePoint in new CharEnumerable(text))
        {
            stringBuilder.Append(this.IsControlCharacter(codePoint) ? "" : CharacterConverter.aeqr(codePoint));
        }
        return stringBuilder.ToString();
    }

    private bool IsControlCharacter(int codePoint)
    {
        // Both ranges are inclusive: 31 and 128 are removed, while 32 and 127 are kept.
        return codePoint >= 0 && codePoint <= 31 || (codePoint >= 128 && codePoint <= 159);
    }

    private SizeF[] MeasureCharacters(string text)
    {
        ArrayList arrayList = new ArrayList();
        foreach (int codePoint in new CharEnumerable(text))
        {
            // Only the width comes from the state's qvb measurement, and each height is 0. The
            // summed height is therefore 0 unless the caller passed its own advances.
            arrayList.Add(new SizeF(this.ikt().qwc().qvb(CharacterConverter.aeqr(codePoint)).Width, 0f));
        }
        return (SizeF[])arrayList.ToArray(typeof(SizeF));
    }

    private SizeF SumSizes(SizeF[] sizes)
    {
        SizeF result = new SizeF(0f, 0f);
        for (int i = 0; i < sizes.Length;i++)
        {
            // The sum is taken component by component, and an empty array yields 0×0.
            result += sizes[i];
        }
        return result;
    }

    private SizeF AddDescent(SizeF size)
    {
        return new SizeF(size.Width, size.Height + this.ikt().qwc().qux().yif());
    }

    private void AddTextElement(string text, SizeF[] advances, TransformMatrix matrix, GdiGraphicsMode graphicsMode, float exScale, float eyScale)
    {
        GraphicsState2 state = this.ikt().qwc();
        GraphicItemNode node = new GraphicItemNode();
        node.ahyq(matrix);
        // The element is placed at the origin, so its position on the page comes only from the
        // node's matrix.
        ChartElement element = new AnnotationItem(state.qux(), state.qvc(), ArgbColor.aaop, default(PointF), text, 0f);
        node.ihh(element);
        this.AddElement(node);
    }

    private void AddTextBackground(SizeF size, TransformMatrix matrix)
    {
        // No background is recorded when quy().aaor() returns 0.
        if (this.ikt().qwc().quy().aaor() == 0)
        {
            return;
        }
        ActionSource box = this.CreateTextBox(default(PointF), size);
        box.ihq(new ColorFill(this.ikt().qwc().quy()));
        box.ihq(matrix.akpf());
        this.AddElement(box);
    }

    private ActionSource CreateTextBox(PointF location, SizeF size)
    {
        // The box's top edge sits qux().yic() above the given location, and its size is the full
        // text box.
        return ActionSource.ihs(new RectangleF(new PointF(location.X, location.Y - this.ikt().qwc().qux().yic()), size));
    }

    internal override void DrawPoint(PointF point, ArgbColor color)
    {
        // A point is recorded as a zero-length segment, stroked with a new pen of the given color
        // and no brush.
        ActionSource path = ActionSource.__n5ef6fdf32513aa7cd11f72be(point, point);
        this.DrawWithStyle(path, new Pen2(color), (Brush2)null);
    }

    internal override void LineTo(PointF point)
    {
        // In path mode the segment from the current point is appended to the pending builder, and
        // nothing is drawn yet.
        if (this.aeer)
        {
            this.EnsureCurrentPath();
            PointF[] array = new PointF[2];
            array[0] = this.ikt().qwb();
            array[1] = point;
            if (!this.aeev)
            {
                this.aeet.ntn(array);
                return;
            }
            // The builder is passed by ref, so this variant can replace the pending builder.
            PathBuilder.ntk(ref this.aeet, array);
            return;
        }
        ActionSource line = ActionSource.__n5ef6fdf32513aa7cd11f72be(this.ikt().qwb(), point);
        this.DrawPath(line, true, false);
    }

    internal override void PaintRectangle(RectangleF rectangle)
    {
        // Stroke and fill both come from the state; DrawPath drops whichever of the pen or brush
        // is missing.
        ActionSource path = ActionSource.ihs(rectangle);
        this.DrawPath(path, true, true);
    }

    internal override void DrawRectangle(RectangleF rectangle)
    {
        // Fill only, with no stroke.
        ActionSource path = ActionSource.ihs(rectangle);
        this.DrawPath(path, false, true);
    }

    internal override void FillAndStrokeRectangle(RectangleF rectangle)
    {
        // Fill only, with the state's brush replaced by a solid quy() color when a brush exists.
        ActionSource path = ActionSource.ihs(rectangle);
        this.DrawPath(path, false, true, true);
    }

    internal override void DrawRectangleList(RectangleList rectangles, Pen2 pen, Brush2 brush)
    {
        ActionSource path = new ActionSource();
        // Every rectangle becomes a subpath of one path, which is drawn with the pen and brush
        // passed in rather than the state's.
        for (int i = 0; i < rectangles.aiao().Count; i++)
        {
            path.ihh(PathBuilder.ntl((RectangleF)rectangles.aiao()[i]));
        }
        this.DrawWithStyle(path, pen, brush);
    }

    internal override void StrokePolyline(PointF[] points)
    {
        // An empty array records nothing.
        if (points.Length <= 0)
        {
            return;
        }
        if (this.aeer)
        {
            this.EnsureCurrentPath();
            if (!this.aeev)
            {
                this.aeet.ntn(points);
                return;
            }
            PathBuilder.ntk(ref this.aeet, points);
            return;
        }
        ActionSource path;
        if (!this.aeev)
        {
            // Outside path mode the polyline is built open (false) and is stroked only.
            path = PathFactory.aabn(points, false);
        }
        else
        {
            path = PathFactory.aabo(points, false);
        }
        this.DrawPath(path, true, false);
    }

    internal override void DrawPolygon(PointF[] points)
    {
        if (points.Length <= 0)
        {
            return;
        }
        if (this.aeer)
        {
            if (!this.aeev)
            {
                this.EnsureCurrentPath();
                this.aeet.ntm(points);
                return;
            }
            // Moving the current point to the first vertex matters only when EnsureCurrentPath
            // creates a new builder, which then starts at that vertex.
            this.SetCurrentPoint(points[0]);
            this.EnsureCurrentPath();
            PathBuilder.ntl(ref this.aeet, points);
            return;
        }
        ActionSource path;
        if (!this.aeev)
        {
            path = PathFactory.aabn(points);
        }
        else
        {
            path = PathFactory.aabo(points);
        }
        this.DrawPath(path, true, false);
    }

    internal override void DrawPolyPolygon(PointF[][] polygons)
    {
        if (this.aeer)
        {
            // With aeev set, all polygons go into one builder. Otherwise each polygon becomes its
            // own builder, committed unclosed straight away.
            if (this.aeev)
            {
                this.EnsureCurrentPath();
                for (int i = 0; i < polygons.GetLength(0); i++)
                {
                    PathBuilder.ntk(ref this.aeet, polygons[i]);
                }
                return;
            }
            foreach (PointF[] points in polygons)
            {
                this.EnsureCurrentPath();
                this.aeet.ntn(points);
                this.CommitPending(false);
            }
            return;
        }
        ActionSource path;
        if (!this.aeev)
        {
            path = PathFactory.aabn(polygons, false);
        }
        else
        {
            path = PathFactory.aabo(polygons, false);
        }
        this.DrawPath(path, true, false);
    }

    internal override void DrawPolyline(PointF[] points)
    {
        if (points.Length <= 0)
        {
            return;
        }
        // With aeev set, path mode does not apply here; the polyline is drawn immediately instead.
        if (this.aeer && !this.aeev)
        {
            this.EnsureCurrentPath();
            this.aeet.ntn(points);
            this.CommitPending(true);
            return;
        }
        ActionSource path;
        if (!this.aeev)
        {
            path = PathFactory.aabn(points, true);
        }
        else
        {
            path = PathFactory.aabo(points, true);
        }
        if (this.aeev)
        {
            // The first subpath of the drawn path becomes the pending builder. A later
            // CommitPending, for example through Flush, therefore also adds it to the open path.
            this.aeet = (PathBuilder)path.ihf(0);
        }
        this.DrawPath(path, true, true);
    }

    internal override void DrawPolyPolyline(PointF[][] polylines)
    {
        if (polylines.Length <= 0)
        {
            return;
        }
        // Each polyline is committed as its own closed builder.
        if (this.aeer && !this.aeev)
        {
            foreach (PointF[] points in polylines)
            {
                this.EnsureCurrentPath();
                this.aeet.ntn(points);
                this.CommitPending(true);
            }
            return;
        }
        ActionSource path;
        if (!this.aeev)
        {
            path = PathFactory.aabn(polylines, true);
        }
        else
        {
            path = PathFactory.aabo(polylines, true);
        }
        this.DrawPath(path, true, true);
    }

    internal override void DrawArcOutline(RectangleF bounds, PointF start, PointF end)
    {
        // Empty bounds record nothing. The arc outline is stroked only and never joins an open
        // path.
        if (bounds.IsEmpty)
        {
            return;
        }
        ActionSource path;
        if (!this.aeev)
        {
            path = PathFactory.aabp(bounds, start, end);
        }
        else
        {
            path = PathFactory.aabq(bounds, start, end);
        }
        this.DrawPath(path, true, false);
    }

    internal override void FillEllipse(RectangleF bounds)
    {
        // Empty bounds are skipped; otherwise the shape is stroked and filled.
        if (bounds.IsEmpty)
        {
            return;
        }
        ActionSource path;
        if (!this.aeev)
        {
            path = PathFactory.aabn(bounds);
        }
        else
        {
            path = PathFactory.aabo(bounds);
        }
        this.DrawPath(path, true, true);
    }

    internal override void DrawArc(RectangleF bounds, PointF start, PointF end)
    {
        if (bounds.IsEmpty)
        {
            return;
        }
        ActionSource path;
        if (!this.aeev)
        {
            path = PathFactory.aabs(bounds, start, end);
        }
        else
        {
            path = PathFactory.aabt(bounds, start, end);
        }
        this.DrawPath(path, true, true);
    }

    internal override void DrawPie(RectangleF bounds, PointF start, PointF end)
    {
        // Unlike the arc and ellipse methods, this has no empty-bounds check.
        ActionSource path;
        if (!this.aeev)
        {
            path = PathFactory.aabn(bounds, start, end);
        }
        else
        {
            path = PathFactory.aabo(bounds, start, end);
        }
        this.DrawPath(path, true, true);
    }

    internal override void DrawEllipse(RectangleF bounds, SizeF corner)
    {
        ActionSource path;
        if (!this.aeev)
        {
            path = PathFactory.aabn(bounds, corner);
        }
        else
        {
            path = PathFactory.aabo(bounds, corner);
        }
        this.DrawPath(path, true, true);
    }

    internal override void DrawImage(RectangleF destination, RectangleF source, byte[] imageData)
    {
        GraphicItemNode node = new GraphicItemNode();
        // The image occupies the source rectangle's position and size. Its node transform comes
        // from the state's qur().nxi().akpf().
        PointF location = new PointF(source.Left, source.Top);
        SizeF size = new SizeF(source.Width, source.Height);
        EmbeddedImage image = new EmbeddedImage(location, size, imageData);
        node.ihh(image);
        node.ahyq(this.ikt().qwc().qur().nxi().akpf());
        this.AddElement(node);
    }

    internal override void DrawTransformedImage(RectangleF destination, RectangleF source, TransformMatrix matrix, byte[] imageData)
    {
        GraphicItemNode node = new GraphicItemNode();
        PointF location = new PointF(source.Left, source.Top);
        SizeF size = new SizeF(source.Width, source.Height);
        EmbeddedImage image = new EmbeddedImage(location, size, imageData);
        node.ihh(image);
        node.ahyq(this.ikt().qwc().qur().nxi().akpf());
        // The given matrix is prepended, so it applies to the image before the state's transform.
        node.Transform().akov(matrix, MatrixOrder.Prepend);
        this.AddElement(node);
    }

    private void DrawPath(ActionSource path, bool stroke, bool fill)
    {
        this.DrawPath(path, stroke, fill, false);
    }

    private void DrawPath(ActionSource path, bool stroke, bool fill, bool solidFill)
    {
        GraphicsState2 state = this.ikt().qwc();
        // The recorded element gets its own Pen2 instance from CopyPen, and a false flag leaves
        // the pen or brush null.
        Pen2 pen = stroke ? PathRecorder.CopyPen(state.quu()) : null;
        Brush2 brush = fill ? state.quv() : null;
        // The solid-fill substitution happens only when the state has a brush; with no brush
        // nothing is filled.
        if (solidFill && brush != null)
        {
            brush = new ColorFill(state.quy());
        }
        this.DrawWithStyle(path, pen, brush);
    }

    public static Pen2 CopyPen(Pen2 pen)
    {
        // A null pen gives null. The constructor is chosen by ygq: 0 builds from yha(), and any
        // other value builds from yhb(). The remaining properties are then copied through the ygu
        // and ygx setters.
        Pen2 result = null;
        if (pen == null)
        {
            return null;
        }
        // If a constructor throws, result is still null and null is returned. A later failure
        // returns a pen with only some properties copied.
        try
        {
            if (pen.ygq == 0)
            {
                result = new Pen2(pen.yha(), pen.ygu());
            }
            else
            {
                result = new Pen2(pen.yhb(), pen.ygu());
            }
            if (pen.yhb() != null)
            {
                result.ygu(pen.yhb());
            }
            result.ygu(pen.ygx());
            result.ygx(pen.ygy());
            result.ygu(pen.yhd());
            result.ygx(pen.ygw());
            // yhf() is copied only when yhe() is nonzero.
            if (pen.yhe() != 0)
            {
                result.ygx(pen.yhf());
            }
            result.ygu(pen.yhe());
            result.ygu(pen.ygz());
            result.ygu(pen.yhc());
            result.ygq = pen.ygq;
        }
        catch
        {
            // The partly copied pen is returned.
        }
        return result;
    }

    private void DrawWithStyle(ActionSource path, Pen2 pen, Brush2 brush)
    {
        // With neither a pen nor a brush, nothing is recorded.
        if (pen == null && brush == null)
        {
            return;
        }
        path.ihq(pen);
        path.ihq(brush);
        GraphicsState2 state = this.ikt().qwc();
        // Fill mode and transform are read from the current state when the call is made.
        path.ihq(GdiConverter.ToFillMode(state.qve()));
        path.ihq(state.qur().nxi().akpf());
        this.AddElement(path);
    }

    internal override void SetPolyFillMode(GdiFillMode fillMode)
    {
        // This applies only in path mode. It uses the state's fill mode (qve) and sets it on the
        // open path.
        if (this.aeer)
        {
            this.aeeu.ihq(GdiConverter.ToFillMode(this.ikt().qwc().qve()));
        }
    }

    private void EnsureCurrentPath()
    {
        if (this.aeet == null)
        {
            // With aeev set, a new builder starts at the current point.
            this.aeet = ((!this.aeev) ? new PathBuilder() : new PathBuilder(this.CurrentPoint()));
        }
    }

    internal override void Flush()
    {
        this.CommitPending(true);
    }

    internal override void BeginPath()
    {
        // Path mode starts with an empty open path. Any pending builder is dropped without being
        // committed.
        this.aeer = true;
        this.aeeu = new ActionSource();
        this.aeet = null;
    }

    internal override void EndPath()
    {
        // The pending geometry is committed unclosed, then path mode ends. The open path stays
        // available for FillPath, FlushPen, StrokeAndFillPath or SetClipRegion.
        this.CommitPending(false);
        this.ApplyPathTransform();
        this.aeer = false;
    }

    internal override void CloseFigure()
    {
        this.ApplyPathTransform();
    }

    private void ApplyPathTransform()
    {
        // The state transform is set only while the open path still has no transform, so the first
        // CloseFigure or EndPath fixes it.
        if (this.aeer && TransformMatrix.akox(this.aeeu.__nd4735e3a265e16eee03f5971(), null))
        {
            this.aeeu.ihq(this.ikt().qwc().qur().nxi().akpf());
        }
    }

    public override void CommitPending(bool close)
    {
        // Nothing happens when no geometry is pending. After a commit aeet is null, so the next
        // geometry starts a new builder.
        if (this.aeet == null)
        {
            return;
        }
        this.aeet.ntl(close);
        // An open path is created on demand only in the aeev variant.
        if (this.aeeu == null && this.aeev)
        {
            this.aeeu = new ActionSource();
        }
        this.aeeu.ihh(this.aeet);
        this.aeet = null;
    }

    internal override void FillPath()
    {
        Brush2 brush = this.ikt().qwc().quv();
        // This needs both an open path and a brush. The pending builder is committed closed, and
        // no pen is attached.
        if (this.aeeu != null && brush != null)
        {
            this.CommitPending(true);
            this.aeeu.ihq(brush);
            this.EmitPath();
        }
    }

    internal override void FlushPen()
    {
        Pen2 pen = this.ikt().qwc().quu();
        if (this.aeeu != null && pen != null)
        {
            // The pending builder is committed unclosed, and only the pen is attached.
            this.CommitPending(false);
            this.aeeu.ihq(pen);
            this.EmitPath();
        }
    }

    internal override void StrokeAndFillPath()
    {
        Brush2 brush = this.ikt().qwc().quv();
        Pen2 pen = this.ikt().qwc().quu();
        if (this.aeeu != null && (brush != null || pen != null))
        {
            this.CommitPending(false);
            // A missing brush or pen is attached as null.
            this.aeeu.ihq(brush);
            this.aeeu.ihq(pen);
            this.EmitPath();
        }
    }

    private void EmitPath()
    {
        // Dropping the reference means the path is recorded once. Another fill or stroke call does
        // nothing until BeginPath creates a new open path.
        this.AddElement(this.aeeu);
        this.aeeu = null;
    }

    internal override void SetClipRegion(GdiRegionMode regionMode)
    {
        if (this.aeeu == null)
        {
            return;
        }
        // The open path is closed and handed to the state's qvb with the region mode instead of
        // being drawn, then discarded.
        this.CommitPending(true);
        this.ikt().qwc().qvb(this.aeeu, regionMode);
        this.aeeu = null;
    }

    private void AddElement(ChartElement element)
    {
        // Each element is wrapped in its own node carrying the state's qvr() value. Elements are
        // appended to the root in call order.
        GraphicItemNode node = new GraphicItemNode();
        node.ahyq(this.ikt().qwc().qvr());
        node.ihh(element);
        this.aees.ihh(node);
    }
}
