/*
 * Writes a page's content stream from visitor callbacks for groups, text, paths, curves, images
 * and links, sending every operator and point to the one StreamObjectWriter made in the
 * constructor. Path output depends on state: ApplyTextStyle paints and records the current path,
 * BeginAction starts a figure and sets needsMoveTo, the segment writers clear that flag, and
 * EndTextStyle appends a paint operator chosen from the path's fill and stroke. ApplyTransform and
 * RestoreState make matching calls under the same IsReference check, so callers pair them. Visit
 * writes the page dictionary, with any collected annotations, before the content stream.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;

class PageContentVisitor : sprើ
{
    /// <summary>
    /// Magnitude limit that matches the 32767f literal in GetScaleFactor, which LineTo uses to
    /// split long segments.
    /// </summary>
    internal const float MaxCoordinate = 32767.0f;
    /// <summary>
    /// Set by BeginAction so the next segment writer starts the figure with a move; each writer
    /// clears it.
    /// </summary>
    private bool needsMoveTo = false;
    private float pageWidth;
    private float pageHeight;
    private StreamObjectWriter content;
    /// <summary>
    /// Set by ApplyTextStyle and read by GetPaintOperator without a null check, so ApplyTextStyle
    /// must run before EndTextStyle.
    /// </summary>
    private PdfPath2 currentPath;
    /// <summary>
    /// Set by BeginAction, cleared by EndTextStyle, and read only through IsFigureClosed.
    /// </summary>
    private PathFigure2 currentFigure;
    private TextItemRenderer textRenderer;
    private PatternPainter painter;
    /// <summary>
    /// Stays null until AddShape or AddText first runs; GenerateContent writes the annotation entry
    /// only when it is non-null.
    /// </summary>
    private StringArrayWriter annotations;

    public PageContentVisitor(DocumentContext2 context, float width, float height)
        : base(context)
    {
        this.pageWidth = width;
        this.pageHeight = height;
        this.content = new StreamObjectWriter(this.jcb, false);
        this.textRenderer = new TextItemRenderer(this.jcb, this.content);
        this.painter = new PatternPainter(this.jcb, this.jcb.ᜆ(), this.content);
        this.jcb.ᜅ().ᜁ();
        // The matrix maps (x, y) to (x, pageHeight - y): with a height of 792, a point at y 100
        // becomes 692, so top-down input lands in bottom-up page space.
        this.jcb.ᜅ().ᜀ(new Matrix(1.0f, 0.0f, 0.0f, -1.0f, 0.0f, this.pageHeight), this.content);
    }

    public void Reset()
    {
    }

    /// <summary>
    /// Only applies the group's transform; RenderTree makes the matching restore, so each group
    /// needs both calls.
    /// </summary>
    public void Render(ShapeGroup2 group)
    {
        this.ApplyTransform(group);
    }

    public void RenderTree(ShapeGroup2 group)
    {
        // State is restored before the group's link is added.
        this.RestoreState(group);
        if (group.ᜁ() != null)
        {
            this.AddShape(group.ᜁ());
        }
    }

    public void RenderLayer(TextElement2 element)
    {
        // Order matters: transform, text, link, then restore, so the text and the link share the
        // element's transform.
        this.ApplyTransform(element);
        this.textRenderer.DrawTextItem(element);
        if (element.Style != null)
        {
            this.AddShape(element.Style);
        }
        this.RestoreState(element);
    }

    public void ApplyTextStyle(PdfPath2 path)
    {
        ColorFill fill = path.ᜈ() as ColorFill;
        // Both alpha values stay 0 when the matching brush is absent or the fill is not a
        // ColorFill.
        float fillOpacity = 0f;
        float strokeAlpha = 0f;
        if (fill != null)
        {
            fillOpacity = fill.ᜀ().ᜁ();
        }
        if (path.ᜀ() != null)
        {
            Color strokeColor = path.ᜀ().ᜎ();
            strokeAlpha = strokeColor.A;
        }
        this.ApplyTransform(path);
        if (path.ᜈ() != null)
        {
            this.painter.ᜀ(path.ᜈ(), false, strokeAlpha);
        }
        if (path.ᜀ() != null)
        {
            this.painter.ᜀ(path.ᜀ(), this.jcb.ᜄ().tzm, fillOpacity);
        }
        this.currentPath = path;
    }

    public void EndTextStyle(PdfPath2 path)
    {
        // The paint operator is built before currentFigure is cleared, because GetPaintOperator
        // reads IsFigureClosed.
        this.content.WriteName(this.GetPaintOperator());
        this.currentFigure = null;
        this.RestoreState(path);
    }

    public void BeginAction(PathFigure2 figure)
    {
        // When the previous figure was closed, a closing name is written before the new figure
        // begins.
        if (this.IsFigureClosed)
        {
            this.content.WriteName(PdfNamedAction.DecodeString("y\u0000\u0015", 3));
        }
        this.content.WriteValue(PdfNamedAction.DecodeString("y\u0000\u0015", 3), PdfContentWriter.FormatPoint(figure.ᜂ()));
        this.currentFigure = figure;
        this.needsMoveTo = true;
    }

    public void EndAction(PathFigure2 figure)
    {
    }

    public void WritePath(PointPath path)
    {
        // The move goes to the figure's start point when it is non-empty, else to the path's first
        // point; the loop below still writes every point, the first one included.
        if (this.needsMoveTo)
        {
            PathFigure2 figure = path.gvm() as PathFigure2;
            if (figure != null && !figure.ᜂ().IsEmpty)
            {
                this.MoveTo(figure.ᜂ());
            }
            else
            {
                this.MoveTo((PointF)path.GetDefault()[0]);
            }
            this.needsMoveTo = false;
        }
        for (int i = 0; i < path.GetDefault().Count; i++)
        {
            PointF point = (PointF)path.GetDefault()[i];
            this.content.WriteValue(PdfNamedAction.DecodeString("y\u0000\u0015", 3), PdfContentWriter.FormatPoint(point));
        }
    }

    public void WriteSubpaths(PointPath path)
    {
        // An empty point list writes nothing and leaves needsMoveTo unchanged.
        if (path.GetDefault().Count <= 0)
        {
            return;
        }
        // With needsMoveTo set, the first pass moves to point 0 and draws no line to it. For
        // points p0, p1, p2 that gives move p0, line p1, line p2; with the flag clear it gives
        // lines to p0, p1 and p2.
        for (int i = 0; i < path.GetDefault().Count; i++)
        {
            if (this.needsMoveTo)
            {
                this.MoveTo((PointF)path.GetDefault()[0]);
                this.needsMoveTo = false;
            }
            else
            {
                this.LineTo((PointF)path.GetDefault()[i]);
            }
        }
    }

    public void WriteSegment(BezierCurve2 curve)
    {
        // The start point is moved to or drawn to, depending on the flag; the three points that
        // follow go through WritePoints.
        if (this.needsMoveTo)
        {
            this.MoveTo(curve.ᜀ().ᜂ());
            this.needsMoveTo = false;
        }
        else
        {
            this.LineTo(curve.ᜀ().ᜂ());
        }
        PointF[] pointArray = new PointF[] { curve.ᜀ().ᜄ(), curve.ᜀ().ᜃ(), curve.ᜀ().ᜀ() };
        this.WritePoints(pointArray);
    }

    private void MoveTo(PointF point)
    {
        this.content.WritePoint(point);
        this.content.WriteOperator(PdfNamedAction.DecodeString("g\u0000\u000b\u0011\u000e", 2));
    }

    private void WritePoints(PointF[] points)
    {
        // An operator follows each point but the last, and one more follows the loop, so three
        // points yield three operators.
        for (int i = 0; i < points.Length; i++)
        {
            this.content.WritePoint(points[i]);
            if (i < points.Length - 1)
            {
                this.content.WriteOperator(PdfNamedAction.DecodeString("g\u0000\u000b", 8));
            }
        }
        this.content.WriteOperator(PdfNamedAction.DecodeString("g\u0000\u000b", 8));
    }

    private void LineTo(PointF point)
    {
        // The segment is split into scale equal steps. For (70000, 10) the scale is 3, and
        // (23333.33, 3.33) with a line operator is written three times.
        int scale = GetScaleFactor(point.X, point.Y);
        string x = NumberFormatter.FormatFloatPattern10(point.X / scale);
        string y = NumberFormatter.FormatFloatPattern10(point.Y / scale);
        for (int i = 0; i < scale; i++)
        {
            this.content.WriteName(x);
            this.content.WriteName(y);
            this.content.WriteOperator(PdfNamedAction.DecodeString("g\u0000\u000b\u0013", 6));
        }
    }

    internal static int GetScaleFactor(float x, float y)
    {
        // The result is always at least 1, so LineTo never divides by zero. A largest magnitude of
        // 32766 gives 1, 32767 gives 2, and the sign is ignored through Math.Abs.
        return (((int)(Math.Max(Math.Abs(x), Math.Abs(y)) / 32767f)) + 1);
    }

    public void WriteShading(BezierSource source)
    {
        // The flag is cleared without writing any move, so a figure that begins with shading has
        // no move operator of its own.
        if (this.needsMoveTo)
        {
            this.needsMoveTo = false;
        }
        PointF[] points = new PointF[3];
        if (source.ᜀ().Count <= 0)
        {
            return;
        }
        // Each segment adds its three points in the order ᜃ, ᜂ, ᜀ, with one operator per segment.
        foreach (QuadPoints segment in source.ᜀ())
        {
            points[0] = segment.ᜃ();
            points[1] = segment.ᜂ();
            points[2] = segment.ᜀ();
            this.content.WriteValue(PdfNamedAction.DecodeString("\u0016\u0000\u000f\u0004", 2), PdfContentWriter.FormatPoints(points));
        }
    }

    public void WriteBezierPaths(EllipticalArc arc)
    {
        if (this.needsMoveTo)
        {
            this.needsMoveTo = false;
        }
        // Like WriteShading, but a new point array is built for each segment.
        QuadPoints[] figureSegments = arc.GetBezierSegments();
        for (int i = 0; i < figureSegments.Length; i++)
        {
            PointF[] points = new PointF[] { figureSegments[i].ᜃ(), figureSegments[i].ᜂ(), figureSegments[i].ᜀ() };
            this.content.WriteValue(PdfNamedAction.DecodeString("\u0010\u0000\u000f\u0004", 11), PdfContentWriter.FormatPoints(points));
        }
    }

    public void DrawImage(sprὐ element)
    {
        // JPEG bytes go to the painter without decoding; unknown formats draw nothing, and no link
        // is added for them.
        if (element.ᜌ() == FileFormat.Jpeg)
        {
            this.painter.ᜀ(element.ᜊ(), element.ᜁ(), element.ᜋ(), element.ᜇ());
            return;
        }
        if (element.ᜌ() == FileFormat.Unknown)
        {
            return;
        }
        MemoryStream input = new MemoryStream(element.ᜊ());
        Bitmap image = null;
        // EMF and WMF data are rasterized by saving to BMP in a second stream and reloading that
        // stream as a Bitmap.
        if (element.ᜌ() == FileFormat.Emf || element.ᜌ() == FileFormat.Wmf)
        {
            MemoryStream converted = new MemoryStream();
            Image metafile = Image.FromStream(input);
            metafile.Save(converted, ImageFormat.Bmp);
            image = (Bitmap)Image.FromStream(converted);
        }
        else
        {
            image = (Bitmap)Image.FromStream(input);
        }
        // 32-bit ARGB and RGB bitmaps pass straight through; any other pixel format is converted
        // by ImageDecoder.ᜀ first.
        if (image.PixelFormat == PixelFormat.Format32bppArgb || image.PixelFormat == PixelFormat.Format32bppRgb)
        {
            this.painter.ᜀ(image, element.ᜁ(), element.ᜋ(), element.ᜇ());
        }
        else
        {
            image = ImageDecoder.ᜀ(image);
            input.Position = 0L;
            this.painter.ᜀ(image, element.ᜁ(), element.ᜋ(), element.ᜇ());
        }
        if (element.ᜃ() != null)
        {
            this.AddShape(element.ᜃ());
        }
    }

    public override void Visit(PdfWriter2 writer)
    {
        // The page dictionary is written before the content stream is visited, so it comes first
        // in the output.
        this.GenerateContent(writer);
        ((sprើ)this.content).Visit(writer);
    }

    private void GenerateContent(PdfWriter2 writer)
    {
        writer.ᜀ((sprើ)this);
        writer.ᜉ();
        writer.ᜁ(PdfNamedAction.DecodeString("g\u0000\u000b\u0013", 12), PdfNamedAction.DecodeString("g\u0000\u000b\u0013", 12));
        writer.ᜁ(PdfNamedAction.DecodeString("g\u0000\u000b\u0013", 12), this.jcb.ᜇ().ᜑ());
        writer.ᜁ(PdfNamedAction.DecodeString("g\u0000\u000b\u0013", 12), this.content.ᜑ());
        // The page rectangle always starts at the origin and spans pageWidth by pageHeight.
        writer.ᜀ(PdfNamedAction.DecodeString("g\u0000\u000b\u0013", 12), new RectangleF(0.0f, 0.0f, this.pageWidth, this.pageHeight));
        if (this.annotations != null)
        {
            writer.ᜂ(PdfNamedAction.DecodeString("g\u0000\u000b\u0013", 12));
            this.annotations.WriteTo(writer);
        }
        writer.ᜈ();
        writer.ᜂ();
    }

    private void ApplyTransform(ITransformable element)
    {
        // Elements that fail IsReference write nothing, and RestoreState also skips them, which
        // keeps the two calls balanced.
        if (!PsObjectChecks.IsReference(element))
        {
            return;
        }
        this.jcb.ᜅ().ᜀ(this.content);
        if (PsObjectChecks.HasNullValue(element))
        {
            this.jcb.ᜅ().ᜀ(element.ᜀ().ᜏ(), this.content);
        }
        // The inner matrix is applied, then element.ᜁ(), then that matrix's inverse, so the inner
        // matrix affects only element.ᜁ() and not what comes after.
        if (PsObjectChecks.IsEmpty(element))
        {
            if (PsObjectChecks.HasNullValue(element.ᜁ()))
            {
                this.jcb.ᜅ().ᜀ(element.ᜁ().ᜁ().ᜏ(), this.content);
            }
            this.jcb.ᜅ().ᜀ(element.ᜁ(), this.content);
            if (PsObjectChecks.HasNullValue(element.ᜁ()))
            {
                Matrix inverse = element.ᜁ().ᜁ().ᜏ();
                inverse.Invert();
                this.jcb.ᜅ().ᜀ(inverse, this.content);
            }
        }
    }

    private void RestoreState(ITransformable element)
    {
        if (PsObjectChecks.IsReference(element))
        {
            this.jcb.ᜅ().ᜁ(this.content);
        }
    }

    private string GetPaintOperator()
    {
        StringBuilder builder = new StringBuilder();
        // With both fill and stroke, the operator depends on whether the figure is closed, and an
        // extra name is added when ᜃ() is 0. A path with neither brush returns an empty string.
        if (this.currentPath.ᜈ() != null && this.currentPath.ᜀ() != null)
        {
            builder.Append(this.IsFigureClosed ? PdfNamedAction.DecodeString("r\u0000 #", 15) : PdfNamedAction.DecodeString("r\u0000 \"%", 15));
            if ((int)this.currentPath.ᜃ() == 0)
            {
                builder.Append(PdfNamedAction.DecodeString("r\u0000 *\u001b%", 15));
            }
        }
        else if (this.currentPath.ᜈ() != null)
        {
            // Gradient fills add the resource name that jcb.ᜆ().ᜀ returns for the brush, wrapped
            // in fixed names.
            if (this.currentPath.ᜈ() is SimpleGradientSpec)
            {
                builder.Append(PdfNamedAction.DecodeString("r\u0000 *\u001b%", 15));
                builder.Append(PdfNamedAction.DecodeString("r\u0000 *\u001b%", 15) + this.jcb.ᜆ().ᜀ(this.currentPath.ᜈ()).jce() + PdfNamedAction.DecodeString("r\u0000 *\u001b%", 15));
            }
            else if (this.currentPath.ᜈ() is ActionBase2)
            {
                ActionBase2 action = this.currentPath.ᜈ() as ActionBase2;
                // Fewer than two ᜉ entries are painted like a plain fill. Otherwise a
                // SimpleGradientSpec is built from the bounds' top-left to bottom-left corner,
                // using values from the first and last entries.
                if (action.ᜉ().Length < 2)
                {
                    builder.Append(PdfNamedAction.DecodeString("r\u0000 \"%", 15));
                    if ((int)this.currentPath.ᜃ() == 0)
                    {
                        builder.Append(PdfNamedAction.DecodeString("r\u0000 *\u001b%", 15));
                    }
                }
                else
                {
                    builder.Append(PdfNamedAction.DecodeString("r\u0000 *\u001b%", 15));
                    SimpleGradientSpec gradient = new SimpleGradientSpec(action.ᜂ().Location, new PointF(action.ᜂ().Left, action.ᜂ().Bottom), action.ᜉ()[0].ᜀ().ᜉ(), action.ᜉ()[action.ᜉ().Length - 1].ᜀ().ᜉ(), 1f);
                    builder.Append(PdfNamedAction.DecodeString("r\u0000 *\u001b%", 15) + this.jcb.ᜆ().ᜀ((BrushBase)gradient).jce() + PdfNamedAction.DecodeString("r\u0000 *\u001b%", 15));
                }
            }
            else
            {
                builder.Append(PdfNamedAction.DecodeString("r\u0000 \"%", 15));
                if ((int)this.currentPath.ᜃ() == 0)
                {
                    builder.Append(PdfNamedAction.DecodeString("r\u0000 *\u001b%", 15));
                }
            }
        }
        else if (this.currentPath.ᜀ() != null)
        {
            // Stroke only: the operator again depends on IsFigureClosed.
            builder.Append(this.IsFigureClosed ? PdfNamedAction.DecodeString("r\u0000 #", 15) : PdfNamedAction.DecodeString("r\u0000 \"%", 15));
        }
        return builder.ToString();
    }

    public void AddShape(HyperlinkAnnotation link)
    {
        if (this.annotations == null)
        {
            this.annotations = new StringArrayWriter();
        }
        // Bounds are converted by jcb.ᜅ().ᜀ; the item goes into the page's list and is also
        // registered under its destination with its marker.
        TitledTextPainter item = new TitledTextPainter(this.jcb, this.jcb.ᜅ().ᜀ(link.Bounds), link.Destination, link.IsInternal);
        this.annotations.Add(item.ᜑ());
        this.jcb.ᜃ().ᜀ(item);
        this.jcb.ᜃ().ᜀ(link.Destination, item.Marker);
    }

    internal void AddText(string text, RectangleF bounds, int pageIndex, RectangleF target)
    {
        if (this.annotations == null)
        {
            this.annotations = new StringArrayWriter();
        }
        // Unlike AddShape, the marker comes from the given page index and the converted target
        // location, and the item is passed true.
        TitledTextPainter item = new TitledTextPainter(this.jcb, this.jcb.ᜅ().ᜀ(bounds), text, true);
        item.Marker = new NodeStyle(pageIndex, this.jcb.ᜅ().ᜀ(target.Location));
        this.annotations.Add(item.ᜑ());
        this.jcb.ᜃ().ᜀ(item);
        this.jcb.ᜃ().ᜀ(text, item.Marker);
    }

    public void AddDestination(DestinationNormalizer destination)
    {
        // The page index is jcb.ᜇ().ᜀ() minus one, the same value AddImage passes to AddImageAt.
        this.jcb.ᜃ().ᜀ(destination.ᜁ(), new NodeStyle(this.jcb.ᜇ().ᜀ() - 1, this.jcb.ᜅ().ᜀ(destination.ᜂ())));
    }

    public void AddImage(FormFieldElement field)
    {
        this.AddImageAt(field, this.jcb.ᜇ().ᜀ() - 1);
    }

    public void AddImageAt(FormFieldElement field, int pageIndex)
    {
        // After the bookmark is created, its color and fontStyle are set from the field's ᜂ and ᜃ
        // values.
        BookmarkItem bookmark = this.jcb.ᜁ().ᜀ(field.ᜀ(), field.ᜄ(), new NodeStyle(pageIndex, this.jcb.ᜅ().ᜀ(field.ᜅ())), field.ᜁ());
        bookmark.color = field.ᜂ();
        bookmark.fontStyle = field.ᜃ();
    }

    private bool IsFigureClosed
    {
        get
        {
            // Without a current figure, the figure counts as open.
            if (this.currentFigure == null)
            {
                return false;
            }
            return this.currentFigure.ᜁ();
        }
    }

    internal void ApplyFrame(PathShape frame)
    {
        // Bracketed by the same pair of jcb.ᜅ() calls as ApplyTransform and RestoreState. Both
        // rectangles, mld and ᜁ, are written with one operator, and a final name follows.
        this.jcb.ᜅ().ᜀ(this.content);
        this.painter.ᜃ(frame.ᜂ);
        this.content.WriteValue(PdfNamedAction.DecodeString("", 9), PdfContentWriter.FormatRectangle(frame.mld));
        this.content.WriteValue(PdfNamedAction.DecodeString("", 9), PdfContentWriter.FormatRectangle(frame.ᜁ));
        this.content.WriteName(PdfNamedAction.DecodeString("", 9));
        this.jcb.ᜅ().ᜁ(this.content);
    }
}
