/// <summary>
/// Renders layout elements into one page's content stream and writes that page's dictionary. The
/// constructor creates a content stream that the path writer and image writer both append to, then
/// pushes a matrix that flips the y axis about the page height. A shape is drawn in order:
/// WriteShape applies its transform and paints, the path methods append geometry (hasPendingPath
/// makes the first point after WriteNamedAction start a new subpath), and EndShape appends the
/// paint operator chosen from the stored shape and restores the transform. Links and outline
/// entries are registered through olm, and the link annotations collected here are written by
/// WriteAnnotation before the stream.
/// </summary>
internal class PageContentRenderer : ContentElement2
{
    private ContentStream contentStream;
    private ContentStreamWriter2 pathWriter;
    private ImageWriter imageWriter;
    /// <summary>
    /// Shape from the latest WriteShape; BuildPaintOperator reads its paints, so EndShape must not
    /// run before any WriteShape.
    /// </summary>
    private ChartPath currentElement;
    /// <summary>
    /// Figure recorded by WriteNamedAction and cleared by EndShape; IsPendingFigureClosed reads it.
    /// </summary>
    private PathFigure2 pendingAction;
    /// <summary>
    /// Created on the first AddLink or AddFormField; while null, WriteDictionary writes no
    /// annotation entry.
    /// </summary>
    private AnnotationList annotations;
    private float PageWidth;
    private float PageHeight;
    /// <summary>
    /// Set by WriteNamedAction; the next path call clears it, and all but WriteCurves and
    /// WriteTriangles start the subpath with a move-to.
    /// </summary>
    private bool hasPendingPath;

    public PageContentRenderer(PageContext context, float width, float height) : base(context) {
        PageWidth = width;
        PageHeight = height;

        contentStream = new ContentStream(olm, false);
        pathWriter = new ContentStreamWriter2(olm, contentStream);
        imageWriter = new ImageWriter(olm, olm.atbc(), contentStream);

        olm.atbh().admd();
        // The matrix (1,0,0,-1,0,H) maps y to H - y, so with a height of 792 a point at y = 100
        // lands at 692 and the origin moves from the bottom edge to the top edge.
        olm.atbh().adme(new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, -1f, 0f, PageHeight), contentStream);
    }

    public void ResetState()
    {
    }

    public void WriteGraphicsElement(LayoutNode node)
    {
        this.ApplyTransform(node);
    }

    /// <summary>
    /// Restores this node's transform, then each ancestor's in turn, unwinding from the innermost
    /// level outward; recursion depth equals the nesting depth.
    /// </summary>
    public void WriteChain(LayoutNode node)
    {
        this.RestoreTransform(node);

        if (node.Parent() != null)
        {
            this.WriteChain(node.Parent());
        }
    }

    public void WriteBookmark(TextElement text)
    {
        this.ApplyTransform(text);
        pathWriter.RenderText(text);

        // Only text carrying a jbg element gets an outline entry, placed on the page given by
        // AddOutline.
        if (text.jbg() != null)
        {
            this.AddOutline(text.jbg());
        }

        this.RestoreTransform(text);
    }

    /// <summary>
    /// The value sent with izy is the alpha (0–255) of izw's color, and the value sent with izw is
    /// the brush opacity; each stays 0 when its source is absent.
    /// </summary>
    public void WriteShape(ChartPath shape)
    {
        System.Drawing.Color color;
        BrushHandle brush = shape.izy() as BrushHandle;
        float opacity = 0f;
        float alpha = 0f;

        if (brush != null)
        {
            opacity = brush.abbd().abhh();
        }

        if (shape.izw() != null)
        {
            color = shape.izw().yzm();
            alpha = color.A;
        }

        this.ApplyTransform(shape);

        if (shape.izy() != null)
        {
            imageWriter.ons(shape.izy(), false, alpha);
        }

        if (shape.izw() != null)
        {
            imageWriter.ons(shape.izw(), olm.atbb().aoqc, opacity);
        }

        // Kept so EndShape can pick the paint operator for this shape.
        currentElement = shape;
    }

    public void EndShape(ChartPath shape)
    {
        // The paint operator depends on currentElement and on the pending figure, so it must be
        // built before pendingAction is cleared.
        contentStream.oly(BuildPaintOperator());
        pendingAction = null;

        // Pops the state pushed by ApplyTransform in WriteShape.
        this.RestoreTransform(shape);
    }

    public void WriteNamedAction(PathFigure2 figure)
    {
        // When the previous figure is closed, an extra operator is written before the new figure
        // starts.
        if (this.IsPendingFigureClosed)
        {
            contentStream.oly(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }

        contentStream.oly(LanvoDex.Actions.PdfNamedAction.b("", 13), PdfStreamWriter.FormatPoint(figure.olh()));
        pendingAction = figure;
        hasPendingPath = true;
    }

    public void ResetAction(PathFigure2 figure)
    {
    }

    /// <summary>
    /// While a subpath is pending, it begins at the figure's own point when path.izk is a non-empty
    /// PathFigure2, otherwise at the first path point; every point, the first included, is then
    /// written with an operator.
    /// </summary>
    public void WritePath(PathElement path)
    {
        if (hasPendingPath)
        {
            PathFigure2 te = path.izk() as PathFigure2;

            if (te != null && !te.olh().IsEmpty)
            {
                MoveTo(te.olh());
            }
            else
            {
                MoveTo((System.Drawing.PointF)path.adle()[0]);
            }

            hasPendingPath = false;
        }

        for (int i = 0; i < path.adle().Count; i++)
        {
            System.Drawing.PointF c = (System.Drawing.PointF)path.adle()[i];

            contentStream.oly(LanvoDex.Actions.PdfNamedAction.b("", 17), PdfStreamWriter.FormatPoint(c));
        }
    }

    /// <summary>
    /// With a pending subpath, point 0 becomes the move-to and is not repeated as a line, so points
    /// p0, p1, p2 give a move to p0 and lines to p1 and p2; without one, all three become lines.
    /// </summary>
    public void WritePathPoints(PathElement path)
    {
        int i = 0;

        if (path.adle().Count <= 0)
        {
            return;
        }
        else
        {
            while (i < path.adle().Count)
            {
                if (hasPendingPath)
                {
                    MoveTo((System.Drawing.PointF)path.adle()[0]);
                    hasPendingPath = false;
                }
                else
                {
                    this.LineTo((System.Drawing.PointF)path.adle()[i]);
                }

                i++;
            }
        }
    }

    /// <summary>
    /// The curve's start point is moved to or lined to, and the three remaining points go to
    /// CurveTo.
    /// </summary>
    public void WriteSegment(BezierCommand segment)
    {
        if (hasPendingPath)
        {
            BezierCurve2 q = segment.aqef();
            MoveTo(q.aszv());
            hasPendingPath = false;
        }
        else
        {
            BezierCurve2 p = segment.aqef();
            this.LineTo(p.aszv());
        }

        System.Drawing.PointF[] buffer =
            {
                segment.aqef().aszw(),
                segment.aqef().aszx(),
                segment.aqef().aszz()
            };

        this.CurveTo(buffer);
    }

    /// <summary>
    /// The point is written first and the operator after it.
    /// </summary>
    private void MoveTo(System.Drawing.PointF point)
    {
        contentStream.oly(point);
        contentStream.olz(LanvoDex.Actions.PdfNamedAction.b("", 4));
    }

    /// <summary>
    /// The loop writes the operator after every point but the last and the trailing call adds one
    /// after the last, so each point is followed by the operator; three points give three
    /// operators.
    /// </summary>
    private void CurveTo(System.Drawing.PointF[] points)
    {
        int i;

        for (i = 0; i < points.Length; i++)
        {
            contentStream.oly(points[i]);

            if (i < points.Length - 1)
            {
                contentStream.olz(LanvoDex.Actions.PdfNamedAction.b("", 14));
            }
        }

        contentStream.olz(LanvoDex.Actions.PdfNamedAction.b("", 14));
    }

    /// <summary>
    /// The point is divided by the scale and that pair is written, each time with an operator, once
    /// per scale step; with scale 1 this is one plain line.
    /// </summary>
    private void LineTo(System.Drawing.PointF point)
    {
        int scale = ComputeScale(point.X, point.Y);
        string x = NumberFormatter3.atgh(point.X / scale);
        string y = NumberFormatter3.atgh(point.Y / scale);

        for (int i = 0; i < scale; i++)
        {
            contentStream.oly(x);
            contentStream.oly(y);
            contentStream.olz(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }
    }

    /// <summary>
    /// Returns 1 for coordinates whose magnitude is below 32767 and grows by one for each further
    /// multiple; x = 70000, y = 10 gives 70000 / 32767 ≈ 2.14, truncated to 2, plus 1, so 3, and
    /// exactly 32767 already gives 2.
    /// </summary>
    internal static int ComputeScale(float x, float y)
    {
        return (int)(System.Math.Max(System.Math.Abs(x), System.Math.Abs(y)) / 32767f) + 1;
    }

    public void WriteCurves(BezierList curves)
    {
        BezierPoint def;

        // The pending flag is dropped here without writing a move-to.
        if (hasPendingPath)
        {
            hasPendingPath = false;
        }

        var buffer = new System.Drawing.PointF[3];

        // An empty list writes nothing.
        if (curves.aewg().Count <= 0)
        {
            return;
        }

        // Each BezierPoint's three points are formatted together after one operator; the buffer is
        // reused across iterations.
        foreach (var item in curves.aewg())
        {
            def = (BezierPoint)item;

            buffer[0] = def.akuf();
            buffer[1] = def.akug();
            buffer[2] = def.akuh();

            contentStream.oly(LanvoDex.Actions.PdfNamedAction.b("", 9), PdfStreamWriter.FormatPoints(buffer));
        }
    }

    /// <summary>
    /// Like WriteCurves, but with a different operator and a fresh buffer per entry; an empty array
    /// writes nothing.
    /// </summary>
    public void WriteTriangles(ArcCommand arc)
    {
        if (hasPendingPath)
        {
            hasPendingPath = false;
        }

        BezierPoint[] data = arc.uok();

        int index = 0;

        while (index < data.Length)
        {
            var buffer = new System.Drawing.PointF[3];

            buffer[0] = data[index].akuf();
            buffer[1] = data[index].akug();
            buffer[2] = data[index].akuh();

            contentStream.oly(LanvoDex.Actions.PdfNamedAction.b("", 14)
                , PdfStreamWriter.FormatPoints(buffer));

            index++;
        }
    }

    public void WriteImage(ImageElement2 element)
    {
        System.IO.MemoryStream stream;
        System.Drawing.Bitmap image;

        // JPEG bytes go to the image writer as they are, and this early return also means a JPEG
        // element's ahfg link is not added.
        if (element.ahfe() == LanvoDex.General.Paper.Base.FileFormat.Jpeg)
        {
            imageWriter.ons(element.ahfd(), element.ahew(), element.ahfa(), element.ahez());
            return;
        }

        // Elements with no format write nothing and add no link.
        if (element.ahfe() == LanvoDex.General.Paper.Base.FileFormat.None)
        {
            return;
        }

        stream = new System.IO.MemoryStream(element.ahfd());
        image = null;

        // EMF and WMF data is decoded through GDI+, saved again as BMP into memory and reloaded,
        // so the result can be cast to Bitmap like the other formats.
        if (element.ahfe() == LanvoDex.General.Paper.Base.FileFormat.Emf
            || element.ahfe() == LanvoDex.General.Paper.Base.FileFormat.Wmf)
        {
            System.IO.MemoryStream memStream = new System.IO.MemoryStream();
            System.Drawing.Image tmp = System.Drawing.Image.FromStream(stream);
            tmp.Save(memStream, System.Drawing.Imaging.ImageFormat.Bmp);

            image = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(memStream);
        }
        else
        {
            image = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(stream);
        }

        // Only 32-bit ARGB and RGB bitmaps are passed directly; every other pixel format is first
        // copied through ImageFormatDetector.CloneBitmap.
        if (image.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb
            || image.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppRgb)
        {
            imageWriter.ons(image, element.ahew(), element.ahfa(), element.ahez());
        }
        else
        {
            image = ImageFormatDetector.CloneBitmap(image);

            stream.Position = 0;

            imageWriter.ons(image, element.ahew(), element.ahfa(), element.ahez());
        }

        if (element.ahfg() != null)
        {
            this.AddLink(element.ahfg());
        }
    }

    /// <summary>
    /// The page dictionary is written before the content stream object.
    /// </summary>
    public override void WriteAnnotation(PdfWriter writer)
    {
        this.WriteDictionary(writer);
        contentStream.__nb17ef6d19c7a5b1ee83b907c(writer);
    }

    private void WriteDictionary(PdfWriter writer)
    {
        writer.akup(this);
        writer.WriteSpace();
        writer.WriteNameValue(LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Actions.PdfNamedAction.b("", 15));
        writer.WriteNameValue(LanvoDex.Actions.PdfNamedAction.b("", 15), olm.atbd().olq());
        writer.WriteNameValue(LanvoDex.Actions.PdfNamedAction.b("", 15), contentStream.olq());
        // The rectangle spans the full page from (0, 0) to the constructor's width and height.
        writer.WriteRectangleEntry(LanvoDex.Actions.PdfNamedAction.b("", 15), new System.Drawing.RectangleF(0, 0, PageWidth, PageHeight));

        // Annotations are written only if a link or form field was added.
        if (annotations != null)
        {
            writer.WriteAscii(LanvoDex.Actions.PdfNamedAction.b("", 15));
            annotations.aata(writer);
        }

        writer.WriteDelimiter();
        writer.akuq();
    }

    /// <summary>
    /// Nothing is pushed when the provider has no content; RestoreTransform pops under the same
    /// HasContent test, so each push is matched by one pop.
    /// </summary>
    private void ApplyTransform(IDataProvider provider)
    {
        System.Drawing.Drawing2D.Matrix matrix;

        if (!ValueTests.HasContent(provider))
        {
            return;
        }

        olm.atbh().adme(contentStream);

        if (ValueTests.HasNonEmptyValue(provider))
        {
            olm.atbh().adme(provider.Primary().alig(), contentStream);
        }

        // Without children only the state push and the provider's own matrix apply.
        if (!ValueTests.HasChildren(provider))
        {
            return;
        }

        // The child's adme call is bracketed by its matrix and that matrix's inverse, so the
        // child's effect is framed by its own transform, which is then cancelled for what follows.
        if (ValueTests.HasNonEmptyValue(provider.__n4e07408562bedb8b60ce05c1()))
        {
            olm.atbh().adme(provider.__n4e07408562bedb8b60ce05c1().Primary().alig(), contentStream);
        }

        olm.atbh().adme(provider.__n4e07408562bedb8b60ce05c1(), contentStream);

        if (ValueTests.HasNonEmptyValue(provider.__n4e07408562bedb8b60ce05c1()))
        {
            matrix = provider.__n4e07408562bedb8b60ce05c1().Primary().alig();
            // Invert changes the returned matrix in place.
            matrix.Invert();
            olm.atbh().adme(matrix, contentStream);
        }
    }

    private void RestoreTransform(IDataProvider provider)
    {
        if (ValueTests.HasContent(provider))
        {
            olm.atbh().admd(contentStream);
        }
    }

    /// <summary>
    /// The operator follows which paints the shape holds: both izy and izw, only izy, or only izw;
    /// with neither the result is an empty string.
    /// </summary>
    private string BuildPaintOperator()
    {
        var buffer = new System.Text.StringBuilder();

        if (currentElement.izy() != null && currentElement.izw() != null)
        {
            buffer.Append(this.IsPendingFigureClosed ? LanvoDex.Actions.PdfNamedAction.b("", 3)
                : LanvoDex.Actions.PdfNamedAction.b("", 3));

            // An izz value of 0 appends one more operator string.
            if (currentElement.izz() == 0)
            {
                buffer.Append(LanvoDex.Actions.PdfNamedAction.b("", 3));
            }
        }
        else if (currentElement.izy() != null)
        {
            if (currentElement.izy() is CurvedConnector)
            {
                buffer.Append(LanvoDex.Actions.PdfNamedAction.b("", 3));
                // The object returned by omo supplies the ols() name placed between two operator
                // strings.
                var data = olm.atbc().omo(currentElement.izy());
                buffer.Append(LanvoDex.Actions.PdfNamedAction.b("", 3) + data.ols()
                    + LanvoDex.Actions.PdfNamedAction.b("", 3));
            }
            else if (currentElement.izy() is AxialShading)
            {
                var data = currentElement.izy() as AxialShading;

                // With at least two wuh entries, a CurvedConnector is built from the top-left to
                // the bottom-left of adsk using only the first and last entries' colors; fewer
                // entries fall back to the plain izy operator.
                if (data.wuh().Length >= 2)
                {
                    buffer.Append(LanvoDex.Actions.PdfNamedAction.b("", 3));
                    System.Drawing.RectangleF rectangleF = data.adsk();
                    CurvedConnector shading = new CurvedConnector(rectangleF.Location, new System.Drawing.PointF(data.adsk().Left, data.adsk().Bottom)
                        , data.wuh()[0].rwp().abhn(), data.wuh()[data.wuh().Length - 1].rwp().abhn(), 1f);

                    var imgData = olm.atbc().omo(shading);
                    buffer.Append(LanvoDex.Actions.PdfNamedAction.b("", 3) + imgData.ols()
                        + LanvoDex.Actions.PdfNamedAction.b("", 3));
                }
                else
                {
                    buffer.Append(LanvoDex.Actions.PdfNamedAction.b("", 3));

                    if (currentElement.izz() == 0)
                    {
                        buffer.Append(LanvoDex.Actions.PdfNamedAction.b("", 3));
                    }
                }
            }
            else
            {
                buffer.Append(LanvoDex.Actions.PdfNamedAction.b("", 3));

                if (currentElement.izz() == 0)
                {
                    buffer.Append(LanvoDex.Actions.PdfNamedAction.b("", 3));
                }
            }
        }
        else if (currentElement.izw() != null)
        {
            buffer.Append(this.IsPendingFigureClosed ? LanvoDex.Actions.PdfNamedAction.b("", 3)
                : LanvoDex.Actions.PdfNamedAction.b("", 3));
        }

        return buffer.ToString();
    }

    /// <summary>
    /// The annotation is added to this page's list, then registered with olm.atbe twice: once by
    /// itself and once keyed by wnc with its aorl value.
    /// </summary>
    public void AddLink(LinkElement2 link)
    {
        if (annotations == null)
        {
            annotations = new AnnotationList();
        }

        LinkAnnotation brush = new LinkAnnotation(olm, olm.atbh().adme(link.wnb()), link.wnc(), link.__n454f63ac30c8322997ef025e());
        annotations.Add(brush.olq());
        olm.atbe().aorg(brush);
        olm.atbe().aorg(link.wnc(), brush.aorl());
    }

    /// <summary>
    /// Works like AddLink, but the annotation also gets a DestinationRef to pageIndex at the
    /// destination's location, passed through the same adme call.
    /// </summary>
    internal void AddFormField(string pattern, System.Drawing.RectangleF bound, int pageIndex, System.Drawing.RectangleF destination)
    {
        if (annotations == null)
        {
            annotations = new AnnotationList();
        }

        LinkAnnotation patternBrush = new LinkAnnotation(olm, olm.atbh().adme(bound), pattern, true);
        patternBrush.__nb17ef6d19c7a5b1ee83b907c(new DestinationRef(pageIndex, olm.atbh().adme(destination.Location)));
        annotations.Add(patternBrush.olq());
        olm.atbe().aorg(patternBrush);
        olm.atbe().aorg(pattern, patternBrush.aorl());
    }

    public void AddDestination(AnnotationElement element)
    {
        // The page index is one less than aopi(), so an aopi of 3 gives index 2.
        DestinationRef resourceMatrix = new DestinationRef(olm.atbd().aopi() - 1, olm.atbh().adme(element.ysc()));
        olm.atbe().aorg(element.ysd(), resourceMatrix);
    }

    public void AddOutline(FieldElement element)
    {
        this.AddOutlineAt(element, olm.atbd().aopi() - 1);
    }

    /// <summary>
    /// The DestinationRef position goes through adme, and anbc and anbb are set on the object omu
    /// returns.
    /// </summary>
    public void AddOutlineAt(FieldElement element, int pageIndex)
    {
        var item = new DestinationRef(pageIndex, olm.atbh().adme(element.aopa()));

        var data = olm.atbf().omu(element.aopd(), element.aopc(), item, element.aope());
        data.anbc = element.aopf();
        data.anbb = element.aopb();
    }

    /// <summary>
    /// False when no figure is pending; otherwise the figure's olg() value.
    /// </summary>
    private bool IsPendingFigureClosed
    {
        get
        {
            if (pendingAction != null)
            {
                return pendingAction.olg();
            }

            return false;
        }
    }

    /// <summary>
    /// Pushes and pops its own state around the two points and the closing operator, independent of
    /// ApplyTransform.
    /// </summary>
    internal void WriteBorder(BorderElement image)
    {
        olm.atbh().adme(contentStream);
        imageWriter.onq(image.wnp);
        contentStream.oly(LanvoDex.Actions.PdfNamedAction.b("", 5), PdfStreamWriter.FormatPoint(image.wnn));
        contentStream.oly(LanvoDex.Actions.PdfNamedAction.b("", 5), PdfStreamWriter.FormatPoint(image.wno));
        contentStream.oly(LanvoDex.Actions.PdfNamedAction.b("", 5));
        olm.atbh().admd(contentStream);
    }
}
