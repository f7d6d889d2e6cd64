/*
 * Draws a tree of drawable elements onto a System.Drawing Graphics by visiting each element:
 * containers, paths, text runs, lines and images. BeginPage switches the target to points at scale
 * 1, opens a private font loader for the visit, and restores the unit and scale afterwards.
 * MeasureScaledSize and ComputeFitScale first install a transform that offsets and scales the
 * target, then call BeginPage, converting between the target's own page unit and points. During
 * the visit, transform and clip states are saved on two stacks when an element is entered and
 * restored when it is left, so every push must be matched by a pop in reverse order. Path geometry
 * from segment visits is collected in a shared path builder and is only drawn when the path's fill
 * is visited.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

internal class GdiRenderer : ElementVisitor2
{
    /// <summary>
    /// Built once for all instances from GenericTypographic. MeasureTrailingSpaces is added so
    /// trailing blanks count in layout; both the filled and the outlined text use this same format.
    /// </summary>
    private static readonly StringFormat typographicFormat;
    /// <summary>
    /// Never null after construction: a null sink passed to the constructor is replaced by
    /// SharedDefaults.ygp.
    /// </summary>
    private readonly WarningSink warningSink;
    /// <summary>
    /// Assigned by BeginPage. The visit methods draw on it, so they only work while a BeginPage
    /// call is running.
    /// </summary>
    private Graphics graphics;
    /// <summary>
    /// A new loader is created for each BeginPage call and disposed when that call ends; text
    /// rendering passes it to FontCache.CreateFont.
    /// </summary>
    private PrivateFontLoader fontLoader;
    internal bool isCompatibilityMode;
    /// <summary>
    /// When true, PushState builds the clip straight from the clip source's segments through
    /// SetClipFromPath instead of sending that source through pathBuilder.
    /// </summary>
    internal bool isRecordingPath;

    static GdiRenderer()
    {
        typographicFormat = new StringFormat(StringFormat.GenericTypographic);
        typographicFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
    }

    /// <summary>
    /// Passing null selects the shared default warning sink.
    /// </summary>
    public GdiRenderer() : this(null)
    {
    }

    /// <summary>
    /// Holds clones of graphics.Clip saved by PushState, last in first out, and restored by
    /// PopState.
    /// </summary>
    private readonly Stack clipStack = new Stack();

    /// <summary>
    /// Holds clones of graphics.Transform saved before an element's matrix is multiplied in.
    /// </summary>
    private readonly Stack transformStack = new Stack();

    /// <summary>
    /// Collects geometry from the segment visit methods; the GraphicsPath it returns from anuy is
    /// what fills, strokes and clips use.
    /// </summary>
    internal readonly ClipRegionBuilder pathBuilder = new ClipRegionBuilder();

    public GdiRenderer(WarningSink sink)
    {
        WarningSink obj;
        if(sink == null)
        {
            obj = SharedDefaults.ygp;
        }
        else
        {
            obj = sink;
        }

        this.warningSink = obj;
    }

    /// <summary>
    /// Both arguments must be non-null. The unit and scale are restored only when Accept returns
    /// normally: if the visit throws, the font loader is still disposed, but the target stays in
    /// points at scale 1.
    /// </summary>
    public void BeginPage(IDrawable element, Graphics target)
    {
        if(element == null)
        {
            throw new System.ArgumentNullException(spr4212.wbl(12297, 3));
        }

        if(target == null)
        {
            throw new System.ArgumentNullException(spr4212.wbl(12297, 3));
        }

        GraphicsUnit pageUnit = target.PageUnit;
        // In points with page scale 1, element coordinates map to points only through the current
        // transform.
        target.PageUnit = GraphicsUnit.Point;
        float pageScale = target.PageScale;
        target.PageScale = 1f;
        this.graphics = target;
        System.IDisposable disposable = this.fontLoader = new PrivateFontLoader();
        try
        {
            element.Accept(this);
        }
        finally
        {
            if(disposable != null)
            {
                disposable.Dispose();
            }
        }

        target.PageScale = pageScale;
        target.PageUnit = pageUnit;
    }

    /// <summary>
    /// Requires scale &gt; 0. Draws the element with its origin at the given offset and uniformly
    /// scaled, then returns size converted from points into the target's page unit and multiplied
    /// by scale. For example, if one page unit is 2 points, a 100×50 point size at scale 1.5
    /// becomes 50×25 units, then 75×37.5. The previous transform is put back only if drawing does
    /// not throw.
    /// </summary>
    public SizeF MeasureScaledSize(IDrawable element, SizeF size, Graphics target, float offsetX, float offsetY, float scale)
    {
        if(element == null)
        {
            throw new System.ArgumentNullException(spr4212.wbl(12297, 3));
        }

        if(target == null)
        {
            throw new System.ArgumentNullException(spr4212.wbl(12297, 3));
        }

        if(scale <= 0f)
        {
            throw new System.ArgumentOutOfRangeException(spr4212.wbl(12484, 3));
        }

        Matrix matrix = CreateOffsetMatrix(target, offsetX, offsetY);
        // Prepending the scale applies it to element coordinates before the offset, so the offset
        // itself is not scaled.
        matrix.Scale(scale, scale, MatrixOrder.Prepend);
        Matrix transform = target.Transform;
        target.Transform = matrix;
        this.BeginPage(element, target);
        target.Transform = transform;
        PointF pointF = ConvertFromPageUnits(size.ToPointF(), target);
        return new SizeF(pointF.X * scale, pointF.Y * scale);
    }

    /// <summary>
    /// Width and height must be positive. The box is converted to points, and the smaller of the
    /// two axis ratios is used, so the whole size fits. For example, a 200×100 size in a box of
    /// 400×300 points gives ratios 2 and 3, so the scale is 2: the width is filled and vertical
    /// space is left over. The element is drawn at that scale and the scale is returned.
    /// </summary>
    public float ComputeFitScale(IDrawable element, SizeF size, Graphics target, float offsetX, float offsetY, float width, float height)
    {
        if(element == null)
        {
            throw new System.ArgumentNullException(spr4212.wbl(12297, 3));
        }

        if(target == null)
        {
            throw new System.ArgumentNullException(spr4212.wbl(12297, 3));
        }

        if(width <= 0f)
        {
            throw new System.ArgumentOutOfRangeException(spr4212.wbl(12484, 3));
        }

        if(height <= 0f)
        {
            throw new System.ArgumentOutOfRangeException(spr4212.wbl(12484, 3));
        }

        Matrix matrix = CreateOffsetMatrix(target, offsetX, offsetY);
        PointF pointF = ConvertToPageUnits(new PointF(width, height), target);
        float scaleX = pointF.X / size.Width;
        float scaleY = pointF.Y / size.Height;
        float scale = Math.Min(scaleX, scaleY);
        matrix.Scale(scale, scale, MatrixOrder.Prepend);
        Matrix transform = target.Transform;
        target.Transform = matrix;
        this.BeginPage(element, target);
        target.Transform = transform;
        return scale;
    }

    /// <summary>
    /// BeginPage switches the target to points, so the existing translation, which is held in the
    /// old page unit, is converted to points. The rotation and scale elements are kept as they are,
    /// and the requested offset, also converted, is prepended.
    /// </summary>
    private static Matrix CreateOffsetMatrix(Graphics target, float offsetX, float offsetY)
    {
        Matrix transform = target.Transform;
        PointF pointF = ConvertToPageUnits(new PointF(transform.OffsetX, transform.OffsetY), target);
        float[] elements = transform.Elements;
        Matrix matrix = new Matrix(elements[0], elements[1], elements[2], elements[3], pointF.X, pointF.Y);
        PointF pointF2 = ConvertToPageUnits(new PointF(offsetX, offsetY), target);
        matrix.Translate(pointF2.X, pointF2.Y, MatrixOrder.Prepend);
        return matrix;
    }

    /// <summary>
    /// Converts a value given in the target's current page unit into points, then multiplies by
    /// PageScale; a page scale of 2 doubles the result. World and Point are passed through
    /// unchanged. Display uses 100 as the resolution when both DPI values are at least 300, and
    /// otherwise the device DPI. Document uses 300. Any other unit throws.
    /// </summary>
    private static PointF ConvertToPageUnits(PointF point, Graphics target)
    {
        switch(target.PageUnit)
        {
            case GraphicsUnit.World:
            case GraphicsUnit.Point:
            {
                break;
            }
            case GraphicsUnit.Display:
            {
                if(target.DpiX >= 300f && target.DpiY >= 300f)
                {
                    point.X = (float)UnitConverter.ahnq((double)point.X, 100.0);
                    point.Y = (float)UnitConverter.ahnq((double)point.Y, 100.0);
                }
                else
                {
                    point.X = (float)UnitConverter.ahnq((double)point.X, (double)target.DpiX);
                    point.Y = (float)UnitConverter.ahnq((double)point.Y, (double)target.DpiY);
                }

                break;
            }
            case GraphicsUnit.Pixel:
            {
                point.X = (float)UnitConverter.ahnq((double)point.X, (double)target.DpiX);
                point.Y = (float)UnitConverter.ahnq((double)point.Y, (double)target.DpiY);
                break;
            }
            case GraphicsUnit.Inch:
            {
                point.X = (float)UnitConverter.ahns((double)point.X);
                point.Y = (float)UnitConverter.ahns((double)point.Y);
                break;
            }
            case GraphicsUnit.Document:
            {
                point.X = (float)UnitConverter.ahnq((double)point.X, 300.0);
                point.Y = (float)UnitConverter.ahnq((double)point.Y, 300.0);
                break;
            }
            case GraphicsUnit.Millimeter:
            {
                point.X = (float)UnitConverter.ahnu((double)point.X);
                point.Y = (float)UnitConverter.ahnu((double)point.Y);
                break;
            }
            default:
            {
                throw new System.InvalidOperationException(spr4212.wbl(12499, 11));
            }
        }

        return new PointF(point.X * target.PageScale, point.Y * target.PageScale);
    }

    /// <summary>
    /// Inverse of ConvertToPageUnits for each axis: it divides by the converted size of one unit in
    /// each direction.
    /// </summary>
    private static PointF ConvertFromPageUnits(PointF point, Graphics target)
    {
        PointF pointF = ConvertToPageUnits(new PointF(1f, 1f), target);
        return new PointF(point.X / pointF.X, point.Y / pointF.Y);
    }

    /// <summary>
    /// Runs whose font value from wcu is below 0.1 are skipped without touching state. The origin
    /// is computed before the run's own matrix is multiplied in. That matrix is applied after
    /// PushTextState has saved the transform, so PopTextState undoes it too. The fill is drawn
    /// before the outline, so the stroke lies on top.
    /// </summary>
    public override void RenderText(TextRun5 text)
    {
        if(text.hwm().wcu() < 0.1f)
        {
            return;
        }

        this.PushTextState(text);
        PointF origin = this.GetTextOrigin(text);
        if(text.hwm().wcs())
        {
            Matrix matrix = MatrixConverter.uaw(text.hxc());
            try
            {
                this.graphics.MultiplyTransform(matrix, MatrixOrder.Prepend);
            }
            finally
            {
                if(matrix != null)
                {
                    matrix.Dispose();
                }
            }
        }

        if(ColorValue.xzb(text.hwo(), ColorValue.xyu))
        {
            ColorBrush colorBrush = new ColorBrush(text.hwo());
            Brush brush = BrushFactory.was(colorBrush);
            try
            {
                // A fresh font is created for each drawing pass and disposed right after, so the
                // fill and the outline each create their own.
                Font font = FontCache.CreateFont(text.hwm(), this.fontLoader);
                try
                {
                    this.graphics.DrawString(text.hwq(), font, brush, origin, GdiRenderer.typographicFormat);
                }
                finally
                {
                    if(font != null)
                    {
                        font.Dispose();
                    }
                }
            }
            finally
            {
                if(brush != null)
                {
                    brush.Dispose();
                }
            }
        }

        if(ColorValue.xzb(text.hwp(), ColorValue.xyu))
        {
            // The outline is made by converting the text into a path with the font's family, style
            // and the run's size, then stroking that path with a pen built from the run's stroke
            // colour.
            GraphicsPath graphicsPath = new GraphicsPath();
            try
            {
                Font font = FontCache.CreateFont(text.hwm(), this.fontLoader);
                try
                {
                    graphicsPath.AddString(text.__ne5b861a6d8a966dfca7e7341(), font.FontFamily, (int)font.Style, text.hwm().wcu(), origin, GdiRenderer.typographicFormat);
                }
                finally
                {
                    if(font != null)
                    {
                        font.Dispose();
                    }
                }

                Pen2 strokePen = new Pen2(text.hwp());
                Pen pen = PenFactory.ToPen(strokePen);
                try
                {
                    this.graphics.DrawPath(pen, graphicsPath);
                }
                finally
                {
                    if(pen != null)
                    {
                        pen.Dispose();
                    }
                }
            }
            finally
            {
                if(graphicsPath != null)
                {
                    graphicsPath.Dispose();
                }
            }
        }

        this.PopTextState(text);
        text.hwm().wcm().uet();
    }

    /// <summary>
    /// When wct matches the given string, the vertical origin is derived from three font values as
    /// -(a + 2b - c); for example a=10, b=2, c=3 gives y = -11. Otherwise the stored vertical
    /// position is used. The horizontal position is the same in both cases.
    /// </summary>
    private PointF GetTextOrigin(TextRun5 text)
    {
        PointF result;
        if(text.hwm().wct() == spr4212.wbl(12302, 3))
        {
            result = new PointF(text.hwv(), -(text.hwm().wcu() + text.hwm().wcv() * 2f - text.hwm().wcw()));
        }
        else
        {
            result = new PointF(text.hwv(), text.hwt());
        }

        return result;
    }

    /// <summary>
    /// Paired with RenderContainer. Both derive their push and pop flags from the same ClipHelper
    /// calls on the same element, so the counts pushed and popped match.
    /// </summary>
    public override void VisitContainer(DrawingElement container)
    {
        this.PushState(container);
    }

    public override void RenderContainer(DrawingElement container)
    {
        this.PopState(container);
    }

    /// <summary>
    /// Saves state and starts the path in the builder. The segment visits that follow add geometry,
    /// and VisitPathFill draws it and pops this state.
    /// </summary>
    public override void VisitPath(GraphicsPath2 path)
    {
        this.PushState(path);
        this.pathBuilder.__n6f4b6612125fb3a0daecd279(path);
    }

    /// <summary>
    /// The path is completed and taken from the builder before drawing. It is filled and then
    /// stroked, each only when that brush or pen is set. State is popped only after drawing, so
    /// both are done under the path's own transform and clip.
    /// </summary>
    public override void VisitPathFill(GraphicsPath2 path)
    {
        this.pathBuilder.hki(path);
        GraphicsPath graphicsPath = this.pathBuilder.anuy();
        try
        {
            if(path.hvp() != null)
            {
                Brush brush = BrushFactory.was(path.hvp());
                try
                {
                    this.graphics.FillPath(brush, graphicsPath);
                }
                finally
                {
                    if(brush != null)
                    {
                        brush.Dispose();
                    }
                }
            }

            if(path.hvo() != null)
            {
                Pen pen = PenFactory.ToPen(path.hvo());
                try
                {
                    this.graphics.DrawPath(pen, graphicsPath);
                }
                finally
                {
                    if(pen != null)
                    {
                        pen.Dispose();
                    }
                }
            }
        }
        finally
        {
            if(graphicsPath != null)
            {
                graphicsPath.Dispose();
            }
        }

        this.PopState(path);
    }

    /// <summary>
    /// Like the other segment visits below, this only feeds the builder; nothing is drawn until
    /// VisitPathFill.
    /// </summary>
    public override void VisitGroup(PathSegment3 group)
    {
        this.pathBuilder.__n6f4b6612125fb3a0daecd279(group);
    }

    public override void VisitGroupClip(PathSegment3 group)
    {
        this.pathBuilder.__n785f3ec7eb32f30b90cd0fcf(group);
    }

    public override void VisitBezierPath(ItemCollection3 curves)
    {
        this.pathBuilder.__n6f4b6612125fb3a0daecd279(curves);
    }

    public override void VisitCurve(ArcShape2 arc)
    {
        this.pathBuilder.__n6f4b6612125fb3a0daecd279(arc);
    }

    public override void VisitPolyline(PointSequence points)
    {
        this.pathBuilder.__n6f4b6612125fb3a0daecd279(points);
    }

    public override void VisitUnknown(BezierSegment segment)
    {
        this.pathBuilder.__n6f4b6612125fb3a0daecd279(segment);
    }

    /// <summary>
    /// Lines are drawn directly with their own pen and bypass the path builder; a null line or a
    /// null style draws nothing.
    /// </summary>
    public override void VisitLine(LineSegment4 line)
    {
        if(line == null)
        {
            return;
        }

        if(line.Style == null)
        {
            return;
        }

        Pen pen = Pen2.wbo(line.Style);
        try
        {
            this.graphics.DrawLine(pen, line.Start, line.End);
        }
        finally
        {
            if(pen != null)
            {
                pen.Dispose();
            }
        }
    }

    /// <summary>
    /// Any exception from the first attempt leads to one retry with the element returned by
    /// ImageElement.adhn; if the retry fails, its exception propagates.
    /// </summary>
    public override void VisitImage(ImageElement image)
    {
        try
        {
            this.DrawImageElement(image);
        }
        catch
        {
            this.DrawImageElement(ImageElement.adhn(image));
        }
    }

    /// <summary>
    /// The three destination points are the upper-left, upper-right and lower-left corners of the
    /// bounds, which GDI+ uses to place the image. The source rectangle comes from the image's own
    /// bounds in pixels and is cropped only when the margins are non-zero.
    /// </summary>
    private void DrawImageElement(ImageElement element)
    {
        ImageSizer.hyk(element, element.adhx());
        using(Image image = Image.FromStream(new MemoryStream(element.adhs())))
        {
            CropMargins cropMargins = element.adhu();
            ImageAttributes imageAttributes = null;
            if(element.adhw() != null)
            {
                imageAttributes = new ImageAttributes();
                // SetColorKey makes colours between the low and high keys transparent when the
                // image is drawn.
                imageAttributes.SetColorKey(element.adhw().nlc().xzc(), element.adhw().nld().xzc());
            }

            GraphicsUnit graphicsUnit = GraphicsUnit.Pixel;
            RectangleF sourceRect = image.GetBounds(ref graphicsUnit);
            RectangleF bounds = element.adhr();
            PointF[] destPoints = new PointF[]
			{
				bounds.Location,
				new PointF(bounds.X + bounds.Width, bounds.Y),
				new PointF(bounds.X, bounds.Y + bounds.Height)
			};
            if(!CropMargins.IsNullOrZero(cropMargins))
            {
                sourceRect = cropMargins.Apply(sourceRect);
            }

            this.graphics.DrawImage(image, destPoints, sourceRect, graphicsUnit, imageAttributes);
        }
    }

    /// <summary>
    /// ClipHelper decides separately whether this element needs its transform saved and whether it
    /// needs its clip saved.
    /// </summary>
    private void PushState(IHasSource source)
    {
        this.PushState(source, ClipHelper.anrx(source), ClipHelper.anry(source));
    }

    /// <summary>
    /// Text always saves the transform, so the extra matrix RenderText multiplies in is removed
    /// when the text state is popped.
    /// </summary>
    private void PushTextState(TextRun5 text)
    {
        this.PushState(text, true, ClipHelper.anry(text));
    }

    private void PopTextState(TextRun5 text)
    {
        this.PopState(true, ClipHelper.anry(text));
    }

    private void PushState(IHasSource source, bool pushTransform, bool pushClip)
    {
        if(pushTransform)
        {
            this.transformStack.Push(this.graphics.Transform.Clone());
            TransformMatrix transformMatrix;
            // When agyp reports the source matrix equal to null, a new default TransformMatrix is
            // used instead.
            if(TransformMatrix.agyp(source.Source(), null))
            {
                transformMatrix = new TransformMatrix();
            }
            else
            {
                transformMatrix = source.Source();
            }

            Matrix matrix = MatrixConverter.uaw(transformMatrix);
            try
            {
                this.graphics.MultiplyTransform(matrix, MatrixOrder.Prepend);
            }
            finally
            {
                if(matrix != null)
                {
                    matrix.Dispose();
                }
            }
        }

        if(!pushClip)
        {
            return;
        }

        // The current clip is saved before it is intersected. A nested element can therefore only
        // narrow the clip, and popping restores the outer one.
        this.clipStack.Push(this.graphics.Clip.Clone());
        if(this.isRecordingPath)
        {
            this.SetClipFromPath(source.__n4e07408562bedb8b60ce05c1());
            return;
        }

        // The clip source is walked by the shared path builder, and the path it produces is
        // intersected with the current clip.
        source.__n4e07408562bedb8b60ce05c1().Accept(this.pathBuilder);
        using(GraphicsPath clipPath = this.pathBuilder.anuy())
        {
            this.graphics.SetClip(clipPath, CombineMode.Intersect);
        }
    }

    /// <summary>
    /// Each item's points begin with the segment's StartPoint. A point sequence of 3 points gives a
    /// 4-point polyline, and an arc split into 2 curves gives 1 + 2×3 = 7 Bezier points. Items of
    /// any other type add nothing. The finished path is intersected with the current clip.
    /// </summary>
    private void SetClipFromPath(GraphicsPath2 path)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        foreach(PathSegment3 segment in path.hvh())
        {
            if(segment.IsClosed())
            {
                graphicsPath.CloseFigure();
            }

            foreach(IDrawable item in segment.hvh())
            {
                if(item is PointSequence)
                {
                    PointSequence sequence = (PointSequence)item;
                    ArrayList coll = sequence.aaao();
                    PointF[] array = new PointF[coll.Count + 1];
                    array[0] = segment.StartPoint();
                    for(int index = 0; index < coll.Count; index++)
                    {
                        array[index + 1] = (PointF)coll[index];
                    }

                    graphicsPath.AddLines(array);
                }
                else
                {
                    if(item is ArcShape2)
                    {
                        ArcShape2 arc = (ArcShape2)item;
                        BezierCurve[] curves = arc.BuildCurves();
                        PointF[] arcPoints = new PointF[curves.Length * 3 + 1];
                        arcPoints[0] = segment.StartPoint();
                        for(int index = 0; index < curves.Length; index++)
                        {
                            BezierCurve curve = curves[index];
                            arcPoints[index * 3 + 1] = curve.agng();
                            arcPoints[index * 3 + 2] = curve.agnh();
                            arcPoints[index * 3 + 3] = curve.agni();
                        }

                        graphicsPath.AddBeziers(arcPoints);
                    }
                    else
                    {
                        if(item is ItemCollection3)
                        {
                            ItemCollection3 collection = (ItemCollection3)item;
                            PointF[] bezierPoints = new PointF[collection.Items().Count * 3 + 1];
                            bezierPoints[0] = segment.StartPoint();
                            int index = 0;
                            PointF[] curvePoints = new PointF[3];
                            foreach(BezierCurve curve in collection.Items())
                            {
                                curvePoints[0] = curve.agng();
                                curvePoints[1] = curve.agnh();
                                curvePoints[2] = curve.agni();
                                bezierPoints[index * 3 + 1] = curvePoints[0];
                                bezierPoints[index * 3 + 2] = curvePoints[1];
                                bezierPoints[index * 3 + 3] = curvePoints[2];
                                index++;
                            }

                            graphicsPath.AddBeziers(bezierPoints);
                        }
                    }
                }
            }
        }

        this.graphics.SetClip(graphicsPath, CombineMode.Intersect);
    }

    private void PopState(IHasSource source)
    {
        this.PopState(ClipHelper.anrx(source), ClipHelper.anry(source));
    }

    /// <summary>
    /// The clip is restored before the transform, the reverse of the order in which PushState saved
    /// them.
    /// </summary>
    private void PopState(bool popTransform, bool popClip)
    {
        if(popClip)
        {
            this.graphics.Clip = (Region)this.clipStack.Pop();
        }

        if(popTransform)
        {
            this.graphics.Transform = (Matrix)this.transformStack.Pop();
        }
    }

    /// <summary>
    /// Forwards to the warning sink with WarningSourceCore.Image as the source.
    /// </summary>
    private void ReportWarning(LanvoDex.General.Paper.Base.WarningTypeCore warningType, string message, string detail)
    {
        this.warningSink.__n5feceb66ffc86f38d952786c(warningType, LanvoDex.General.Paper.Base.WarningSourceCore.Image, message, detail);
    }
}
