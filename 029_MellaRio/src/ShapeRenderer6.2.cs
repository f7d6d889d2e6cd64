using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ShapeRenderer6
{
    // Fields
    internal int[] Offsets;
    private ShapeGeometry definition;
    private int originX;
    private int originY;
    private int width;
    private int height;
    private ShapeKind6 kind;
    private global::System.Drawing.Color lineColor;
    private float lineWidth;
    private global::System.Drawing.Color fillColor;
    private bool flipHorizontal;
    private bool flipVertical;
    private float angle;

    // Methods
    internal ShapeRenderer6(ShapeKind6 kind, int originX, int originY, int width, int height, int[] offsets, global::System.Drawing.Color lineColor, float lineWidth, global::System.Drawing.Color fillColor)
    {
        this.originX = originX;
        this.originY = originY;
        this.width = width;
        this.height = height;
        this.kind = kind;
        this.lineColor = lineColor;
        this.lineWidth = lineWidth;
        this.fillColor = fillColor;
        this.definition = ShapeGeometry.pxj(this.Kind());
        if (this.definition != null)
        {
            if (this.Definition().pwq != null)
            {
                this.Offsets = (int[])this.Definition().pwq.Clone();
                if (offsets != null)
                {
                    int minLength = global::System.Math.Min(offsets.Length, this.Offsets.Length);
                    for (int i = 0; i < minLength; i++)
                    {
                        this.Offsets[i] = offsets[i];
                    }
                }
            }
        }
    }

    internal ShapeRenderer6(ShapeKind6 kind, int originX, int originY, int width, int height, global::System.Drawing.Color lineColor, float lineWidth, global::System.Drawing.Color fillColor, ShapeGeometry geometry)
    {
        this.originX = originX;
        this.originY = originY;
        this.width = width;
        this.height = height;
        this.kind = kind;
        this.lineColor = lineColor;
        this.lineWidth = lineWidth;
        this.fillColor = fillColor;
        this.definition = geometry;
        if ((this.definition != null) && (geometry.pwq != null))
        {
            this.Offsets = (int[])geometry.pwq.Clone();
        }
    }

    internal ShapeGeometry Definition()
    {
        return this.definition;
    }

    internal void AssignDefinition(ShapeGeometry value)
    {
        this.definition = value;
    }

    private int GeometryWidth()
    {
        int value = this.Definition().pws;
        if (((value & int.MinValue) != 0) && (value < -1073741824))
        {
            return (int)this.ResolveValue((short)(value & 65535), (float)this.Width(), this.Height());
        }
        return value;
    }

    private int GeometryHeight()
    {
        int value = this.Definition().pwt;
        if (((value & int.MinValue) != 0) && (value < -1073741824))
        {
            return (int)this.ResolveValue((short)(value & 65535), (float)this.Width(), this.Height());
        }
        return value;
    }

    private global::System.Drawing.PointF[] GetPoints()
    {
        global::System.Drawing.Point[] source = this.Definition().pwn;
        global::System.Drawing.PointF[] result = new global::System.Drawing.PointF[source.Length];
        float x = Width();
        float y = Height();
        for (int i = 0; i < source.Length; i++)
        {
            global::System.Drawing.Point point = source[i];
            result[i] = new global::System.Drawing.PointF(((point.X & -2147483648) != 0) && (point.X < -1073741824) ? this.ResolveValue((short)(point.X & 65535), x, y) : ((float)point.X), ((point.Y & -2147483648) != 0) && (point.Y < -1073741824) ? this.ResolveValue((short)(point.Y & 65535), x, y) : ((float)point.Y));
        }
        return result;
    }

    private global::System.Drawing.PointF[] GetNormalizedHandlePoints()
    {
        float x = Width();
        float y = Height();
        global::System.Drawing.Point[] source = this.Definition().pwu;
        global::System.Drawing.PointF[] result = new global::System.Drawing.PointF[source.Length];
        for (int i = 0; i < source.Length; i++)
        {
            global::System.Drawing.Point point = source[i];
            result[i] = new global::System.Drawing.PointF((((point.X & -2147483648) != 0) && (point.X < -1073741824) ? this.ResolveValue((short)(point.X & 65535), x, y) : ((float)point.X)) / this.GeometryWidth(), (((point.Y & -2147483648) != 0) && (point.Y < -1073741824) ? this.ResolveValue((short)(point.Y & 65535), x, y) : ((float)point.Y)) / this.GeometryHeight());
        }
        return result;
    }

    private global::System.Drawing.RectangleF GetTextRectangle(int index)
    {
        global::System.Drawing.Point topLeft = this.Definition().pwr[index].arxn;
        global::System.Drawing.Point bottomRight = this.Definition().pwr[index].arxo;
        float x = Width();
        float y = Height();
        float num4 = ((topLeft.X & -2147483648) != 0) && (topLeft.X < -1073741824) ? this.ResolveValue((short)(topLeft.X & 65535), x, y) : ((float)topLeft.X);
        float num5 = ((topLeft.Y & -2147483648) != 0) && (topLeft.Y < -1073741824) ? this.ResolveValue((short)(topLeft.Y & 65535), x, y) : ((float)topLeft.Y);
        float num3 = (((bottomRight.X & -2147483648) != 0) && (bottomRight.X < -1073741824) ? this.ResolveValue((short)(bottomRight.X & 65535), x, y) : ((float)bottomRight.X)) - num4;
        float num2 = (((bottomRight.Y & -2147483648) != 0) && (bottomRight.Y < -1073741824) ? this.ResolveValue((short)(bottomRight.Y & 65535), x, y) : ((float)bottomRight.Y)) - num5;
        return new global::System.Drawing.RectangleF(num4, num5, num3, num2);
    }

    public global::System.Drawing.RectangleF Bounds()
    {
        global::System.Drawing.RectangleF ef = this.GetTextRectangle(0);
        float num2 = ((float)(Width())) / ((float)(this.GeometryWidth()));
        float num = ((float)(Height())) / ((float)(this.GeometryHeight()));
        float x = (int)((OriginX() + (ef.X * num2)));
        float y = (int)((OriginY() + (ef.Y * num)));
        float width = (int)((ef.Width * num2));
        float height = (int)((ef.Height * num));
        return new global::System.Drawing.RectangleF(x, y, width, height);
    }

    private float ResolveValue(short index, float width, float height)
    {
        byte flags = 0;
        float value = this.Definition().pxj(index, this.Offsets, ref flags);

        if (width > height)
        {
            float ratio = height / width;
            if ((flags & 1) != 0)
            {
                if ((flags & 2) != 0)
                {
                    value = ((value - 10800f) * ratio) + 10800f;
                }
                else
                {
                    value *= ratio;
                }
            }
            else if ((flags & 2) != 0)
            {
                value = this.GeometryWidth() - ((this.GeometryWidth() - value) * ratio);
            }
        }
        else
        {
            float ratio = width / height;
            if ((flags & 4) != 0)
            {
                if ((flags & 8) != 0)
                {
                    value = ((value - 10800f) * ratio) + 10800f;
                }
                else
                {
                    value *= ratio;
                }
            }
            else if ((flags & 8) != 0)
            {
                value = this.GeometryHeight() - ((this.GeometryHeight() - value) * ratio);
            }
        }

        return value;
    }

    private GraphicsPath BuildPath(ref ShapeOffset offset, ushort[] commands, PointF[] points, out ShapeSection section, out TextAnchor anchor, out bool sizeChange, out bool fill)
    {
        section = ShapeSection.Normal;
        anchor = TextAnchor.Inherited;
        sizeChange = false;
        fill = true;
        if ((commands == null) || (commands.Length == 0))
        {
            if ((points == null) || (points.Length == 0) || (offset.Left != 0))
            {
                return null;
            }
            GraphicsPath polygon = new GraphicsPath();
            polygon.AddLines(points);
            polygon.CloseFigure();
            offset.Left = 1;
            offset.Top = points.Length;
            return polygon;
        }

        GraphicsPath path = new GraphicsPath();
        int commandIndex = offset.Left;
        bool pendingMove = false;
        bool anyClosed = false;
        bool figureClosed = false;
        bool noFill = false;
        bool noLine = false;
        int pointIndex = offset.Top;
        int nextPointIndex = offset.Top;
        int figureStart = offset.Top;
        while (commandIndex < commands.Length)
        {
            try
            {
                ushort command = commands[commandIndex++];
                int count;
                byte escape;
                switch (command >> 12)
                {
                    case 0:
                        count = command & 4095;
                        if (pendingMove || (path.PointCount == 0))
                        {
                            pointIndex++;
                        }
                        pendingMove = false;
                        nextPointIndex = pointIndex + count;
                        for (int k = 0; k < count; k++)
                        {
                            path.AddLine(points[pointIndex - 1], points[pointIndex]);
                            pointIndex++;
                        }
                        break;

                    case 2:
                        count = command & 4095;
                        if (pendingMove || (path.PointCount == 0))
                        {
                            pointIndex++;
                        }
                        pendingMove = false;
                        nextPointIndex = pointIndex + (count * 3);
                        for (int k = 0; k < count; k++)
                        {
                            path.AddBezier(points[pointIndex - 1], points[pointIndex], points[pointIndex + 1], points[pointIndex + 2]);
                            pointIndex += 3;
                        }
                        break;

                    case 4:
                        if (pendingMove)
                        {
                            nextPointIndex++;
                        }
                        path.StartFigure();
                        anyClosed |= figureClosed;
                        figureClosed = false;
                        figureStart = pointIndex;
                        pendingMove = true;
                        break;

                    case 6:
                        path.CloseFigure();
                        figureClosed = true;
                        if (path.PointCount > 0)
                        {
                            anyClosed = true;
                        }
                        break;

                    case 8:
                        if (path.PointCount == 0)
                        {
                            break;
                        }
                        if (!figureClosed && (path.PointCount > 1) && (path.PathPoints[path.PointCount - 1] == points[figureStart]))
                        {
                            figureClosed = true;
                            path.CloseFigure();
                        }
                        anyClosed |= figureClosed;
                        if (noFill)
                        {
                            section = ShapeSection.None;
                        }
                        else
                        {
                            switch (command & 15)
                            {
                                case 1:
                                    section = ShapeSection.LightenLess;
                                    break;

                                case 2:
                                    section = ShapeSection.Darken;
                                    break;

                                case 3:
                                    section = ShapeSection.None;
                                    break;

                                case 4:
                                    section = ShapeSection.Normal;
                                    sizeChange = true;
                                    break;

                                case 5:
                                    section = ShapeSection.Lighten;
                                    break;

                                case 6:
                                    section = ShapeSection.DarkenLess;
                                    break;

                                default:
                                    section = ShapeSection.Normal;
                                    break;
                            }
                        }
                        if (((command & 16) != 0) || noLine)
                        {
                            anchor = TextAnchor.None;
                        }
                        else
                        {
                            anchor = ((command & 32) != 0) ? TextAnchor.Custom : TextAnchor.Inherited;
                        }
                        fill = (command & 256) == 0;
                        offset.Top = nextPointIndex;
                        offset.Left = commandIndex;
                        return path;

                    case 10:
                    case 11:
                        count = command & 255;
                        escape = (byte)((command & 3840) >> 8);
                        switch (escape)
                        {
                            case 3:
                            case 4:
                            case 5:
                                if (count == 0)
                                {
                                    break;
                                }
                                nextPointIndex = pointIndex + count;
                                if (count == 2)
                                {
                                    if (pendingMove)
                                    {
                                        pointIndex++;
                                        nextPointIndex++;
                                        path.AddLine(points[pointIndex - 1], points[pointIndex - 1]);
                                    }
                                    pendingMove = false;
                                    path.AddEllipse(points[pointIndex].X, points[pointIndex].Y, points[pointIndex + 1].X - points[pointIndex].X, points[pointIndex + 1].Y - points[pointIndex].Y);
                                    pointIndex += 2;
                                    figureClosed = true;
                                    break;
                                }
                                if ((count % 4) != 0)
                                {
                                    throw new Exception(string.Concat(RecordTableEnumerator.b("", 13), command.ToString()));
                                }
                                if (pendingMove)
                                {
                                    pointIndex++;
                                    nextPointIndex++;
                                    path.AddLine(points[pointIndex - 1], points[pointIndex - 1]);
                                }
                                pendingMove = false;
                                while (count > 0)
                                {
                                    RectangleF arcBounds = new RectangleF(points[pointIndex].X, points[pointIndex].Y, points[pointIndex + 1].X - points[pointIndex].X, points[pointIndex + 1].Y - points[pointIndex].Y);
                                    PointF startPoint = points[pointIndex + 2];
                                    PointF endPoint = points[pointIndex + 3];
                                    PointF center = new PointF(arcBounds.Left + (arcBounds.Width / 2f), arcBounds.Top + (arcBounds.Height / 2f));
                                    float dx = startPoint.X - center.X;
                                    float dy = startPoint.Y - center.Y;
                                    float startAngle = GetAngle(dx, dy);
                                    dx = endPoint.X - center.X;
                                    dy = endPoint.Y - center.Y;
                                    float endAngle = GetAngle(dx, dy);
                                    float sweep = endAngle - startAngle;
                                    if (sweep < 0f)
                                    {
                                        sweep += 360f;
                                    }
                                    if (escape != 5)
                                    {
                                        sweep -= 360f;
                                    }
                                    path.AddArc(arcBounds, startAngle, sweep);
                                    pointIndex += 4;
                                    count -= 4;
                                }
                                break;

                            case 10:
                                noFill = true;
                                break;

                            case 11:
                                noLine = true;
                                break;

                            default:
                                if (count == 0)
                                {
                                    break;
                                }
                                if (pendingMove || (path.PointCount == 0))
                                {
                                    pointIndex++;
                                }
                                pendingMove = false;
                                nextPointIndex = pointIndex + count;
                                bool sameSign = Math.Sign(points[pointIndex].X - points[pointIndex - 1].X) == Math.Sign(points[pointIndex].Y - points[pointIndex - 1].Y);
                                for (int k = 0; k < count; k++)
                                {
                                    PointF from = points[pointIndex - 1];
                                    PointF to = points[pointIndex];
                                    float dx = to.X - from.X;
                                    float dy = to.Y - from.Y;
                                    bool horizontalFirst = sameSign != (Math.Sign(dx) == Math.Sign(dy));
                                    if (escape == 7)
                                    {
                                        horizontalFirst = !horizontalFirst;
                                    }
                                    if (horizontalFirst)
                                    {
                                        path.AddBezier(from, new PointF(from.X + (dx / 2f), from.Y), new PointF(to.X, to.Y - (dy / 2f)), to);
                                    }
                                    else
                                    {
                                        path.AddBezier(from, new PointF(from.X, from.Y + (dy / 2f)), new PointF(to.X - (dx / 2f), to.Y), to);
                                    }
                                    pointIndex++;
                                }
                                break;
                        }
                        break;
                }
            }
            catch (Exception)
            {
            }
            pointIndex = nextPointIndex;
        }

        if (path.PointCount <= 0)
        {
            return null;
        }
        section = anyClosed ? ShapeSection.Normal : ShapeSection.None;
        offset.Top = points.Length;
        offset.Left = commands.Length;
        return path;
    }

#if MELLARIO_DIAGRAMSHAPE_DRAW // paints a DiagramShape, a model no built file constructs (DiagramShape.cs and its renderers are out, project file)
    internal void Render(Canvas context, DiagramShape shape, global::System.Drawing.RectangleF bounds)
    {
        SmoothingMode smoothingMode = context.SmoothingMode();
        context.SetSmoothingMode(SmoothingMode.HighQuality);
        Pen ownPen = new Pen(this.lineColor, this.lineWidth);
        ownPen.StartCap = LineCap.Flat;
        ownPen.EndCap = LineCap.Flat;
        try
        {
            ushort[] commands = this.Definition().pwo;
            float geometryWidth = this.GeometryWidth();
            float geometryHeight = this.GeometryHeight();
            Matrix matrix = new Matrix();
            matrix.Translate(this.OriginX(), this.OriginY(), MatrixOrder.Prepend);
            matrix.Scale(this.Width() / geometryWidth, this.Height() / geometryHeight, MatrixOrder.Prepend);
            PointF[] points = this.GetPoints();
            if (this.Kind() == ShapeKind6.Arc)
            {
                this.AdjustArcPoints(points);
            }
            matrix.TransformPoints(points);
            ArrayList drawCommands = new ArrayList();
            ShapeOffset offset = new ShapeOffset(0);
            while (true)
            {
                ShapeSection section;
                TextAnchor anchor;
                bool sizeChange;
                bool fill;
                GraphicsPath path = this.BuildPath(ref offset, commands, points, out section, out anchor, out sizeChange, out fill);
                if (path == null)
                {
                    break;
                }
                Brush brush = null;
                if (!this.fillColor.IsEmpty && (section != ShapeSection.None))
                {
                    brush = ChartPainter3.CreatePathBrush(shape.Handles(), path);
                }
                Pen pen = null;
                if (!this.lineColor.IsEmpty)
                {
                    switch (anchor)
                    {
                        case TextAnchor.None:
                            break;

                        case TextAnchor.Custom:
                            pen = ownPen;
                            break;

                        default:
                            pen = ChartPainter3.CreateLinePen(shape.Spacing());
                            break;
                    }
                }
                drawCommands.Add(new ShapeDrawCommand(path, brush, pen, fill));
            }
            foreach (ShapeDrawCommand command in drawCommands)
            {
                if (command.Brush != null)
                {
                    context.FillPath(command.Brush, command.Path);
                }
            }
            foreach (ShapeDrawCommand command in drawCommands)
            {
                if (command.Pen != null)
                {
                    context.DrawPath(command.Pen, command.Path);
                }
            }
        }
        catch (Exception)
        {
        }
        context.SetSmoothingMode(smoothingMode);
    }
#endif

    internal virtual Matrix CreateTransform()
    {
        Matrix matrix = new Matrix();
        Matrix flipY = new Matrix(1f, 0f, 0f, -1f, 0f, 0f);
        Matrix flipX = new Matrix(-1f, 0f, 0f, 1f, 0f, 0f);
        float centerX = this.OriginX() + (this.Width() / 2f);
        float centerY = this.OriginY() + (this.Height() / 2f);
        if (this.FlipVertical())
        {
            matrix.Multiply(flipY, MatrixOrder.Append);
            matrix.Translate(0f, centerY * 2f, MatrixOrder.Append);
        }
        if (this.FlipHorizontal())
        {
            matrix.Multiply(flipX, MatrixOrder.Append);
            matrix.Translate(centerX * 2f, 0f, MatrixOrder.Append);
        }
        float num = this.Angle();
        if (this.FlipVertical() != this.FlipHorizontal())
        {
            num = -num;
        }
        matrix.RotateAt(num, new PointF(centerX, centerY));
        return matrix;
    }

    public ShapeKind6 Kind()
    {
        return this.kind;
    }

    internal OffsetCursor CreateOffsetCursor()
    {
        if (this.Offsets != null)
        {
            return new OffsetCursor(this);
        }
        return null;
    }

    private static float GetAngle(float x, float y)
    {
        double num = AngleHelper.myz(global::System.Math.Atan2((double)y, (double)x));
        float result = (float)num;
        if (result < 0f)
        {
            result += 360f;
        }
        return result;
    }

    private void AdjustArcPoints(PointF[] points)
    {
        float startAngle = this.CreateOffsetCursor()[0] / 65536 % 360;
        float endAngle = this.CreateOffsetCursor()[1] / 65536 % 360;
        if (startAngle < 0f)
        {
            startAngle += 360f;
        }
        if (endAngle < 0f)
        {
            endAngle += 360f;
        }
        float top;
        float left;
        float bottom;
        float right;
        if (startAngle < endAngle)
        {
            top = ((startAngle < 270f) && (endAngle > 270f)) ? points[0].Y : global::System.Math.Min(points[2].Y, points[3].Y);
            left = ((startAngle < 180f) && (endAngle > 180f)) ? points[0].X : global::System.Math.Min(points[2].X, points[3].X);
            bottom = ((startAngle < 90f) && (endAngle > 90f)) ? points[1].Y : global::System.Math.Max(points[2].Y, points[3].Y);
            right = global::System.Math.Max(points[2].X, points[3].X);
        }
        else
        {
            top = ((startAngle < 270f) || (endAngle > 270f)) ? points[0].Y : global::System.Math.Min(points[2].Y, points[3].Y);
            left = ((startAngle < 180f) || (endAngle > 180f)) ? points[0].X : global::System.Math.Min(points[2].X, points[3].X);
            bottom = ((startAngle < 90f) || (endAngle > 90f)) ? points[1].Y : global::System.Math.Max(points[2].Y, points[3].Y);
            right = points[1].X;
        }
        top = global::System.Math.Min(top, 10800f);
        left = global::System.Math.Min(left, 10800f);
        bottom = global::System.Math.Max(bottom, 10800f);
        right = global::System.Math.Max(right, 10800f);
        float spanX = right - left;
        float spanY = bottom - top;
        float scaleX = points[1].X;
        float scaleY = points[1].Y;
        if ((spanY < 1f) || (spanX < 1f))
        {
            return;
        }
        for (int i = 0; i < points.Length; i++)
        {
            points[i].X = ((points[i].X - left) / spanX) * scaleX;
            points[i].Y = ((points[i].Y - top) / spanY) * scaleY;
        }
    }

    private static float AdjustGuide(float value, byte flags, float width, float height, int referenceWidth, int referenceHeight)
    {
        if (width > height)
        {
            float ratio = height / width;
            if ((flags & 1) != 0)
            {
                if ((flags & 2) != 0)
                {
                    value = ((value - 10800f) * ratio) + 10800f;
                }
                else
                {
                    value *= ratio;
                }
            }
            else if ((flags & 2) != 0)
            {
                value = referenceWidth - ((referenceWidth - value) * ratio);
            }
            return value;
        }
        float inverseRatio = width / height;
        if ((flags & 4) != 0)
        {
            if ((flags & 8) != 0)
            {
                value = ((value - 10800f) * inverseRatio) + 10800f;
            }
            else
            {
                value *= inverseRatio;
            }
        }
        else if ((flags & 8) != 0)
        {
            value = referenceHeight - ((referenceHeight - value) * inverseRatio);
        }
        return value;
    }

    public int Width()
    {
        return this.width;
    }

    public float Height()
    {
        return this.height;
    }

    public float OriginX()
    {
        return this.originX;
    }

    public float OriginY()
    {
        return this.originY;
    }

    public bool FlipVertical()
    {
        return this.flipVertical;
    }

    public void AssignFlipVertical(bool value)
    {
        this.flipVertical = value;
    }

    public bool FlipHorizontal()
    {
        return this.flipHorizontal;
    }

    public void AssignFlipHorizontal(bool value)
    {
        this.flipHorizontal = value;
    }

    public float Angle()
    {
        return this.angle;
    }

    public void AssignAngle(float value)
    {
        this.angle = value;
    }
}
