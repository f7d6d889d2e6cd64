/*
 * Turns a tree of shape, path, image and link elements into one page's content stream and
 * annotations. Draw and End calls arrive in pairs, and each pair brackets its output with
 * ApplyTransform and RestoreTransform, so every transform pushed is later popped. Shared state
 * carries data between calls: DrawShape stores currentElement for EndShape, DrawLink stores
 * linkElement and raises isLinkPending so the next path call starts a new subpath, and
 * AddDestination and AddLinkArea fill annotations lazily. VisitPageObject writes the resource
 * entries, plus annotations if any exist, and then the content stream itself.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

internal partial class PdfShapeRenderer : PdfElementBase
{
    /// <summary>
    /// Both writers share contentStream with this renderer, so all their output lands in one stream
    /// in call order. The matrix maps (x, y) to (x, pageHeight - y), which flips the vertical axis:
    /// on a 792-high page, y = 100 becomes 692.
    /// </summary>
    public PdfShapeRenderer(PdfPageContext context, float width, float height)
        : base(context)
    {
        pageWidth = width;
        pageHeight = height;
        contentStream = new LookupTableWriter(nzb, false);
        strokeWriter = new PdfStrokeWriter(nzb, contentStream);
        imageWriter = new PdfImageWriter(nzb, nzb.aspp(), contentStream);
        nzb.aspu().adap();
        nzb.aspu().adaq(new Matrix(1f, 0f, 0f, -1f, 0f, pageHeight), contentStream);
    }

    public void ResetState()
    {
    }

    public void DrawGraphic(ShapeGroup graphic)
    {
        // Only the transform is applied here; the matching RestoreTransform comes later from
        // DrawGraphicTree.
        ApplyTransform(graphic);
    }

    public void DrawGraphicTree(ShapeGroup graphic)
    {
        // Pops the transform pushed by DrawGraphic for the same element. Any destination is added
        // only after that pop.
        RestoreTransform(graphic);
        if (graphic.aiga() != null)
        {
            AddDestination(graphic.aiga());
        }
    }

    /// <summary>
    /// Unlike DrawGraphic, the group applies, strokes and restores its transform within this one
    /// call.
    /// </summary>
    public void DrawGroup(PdfGraphicGroup group)
    {
        ApplyTransform(group);
        strokeWriter.aahl(group);
        if (group.iof() != null)
        {
            AddDestination(group.iof());
        }
        RestoreTransform(group);
    }

    /// <summary>
    /// The width and alpha defaults of 0 stay in place when imr is not a PdfBrushElement or when
    /// there is no imq. Alpha is the colour's A byte, in the range 0 to 255.
    /// </summary>
    public void DrawShape(BrushSource shape)
    {
        PdfBrushElement brush = shape.imr() as PdfBrushElement;
        float width = 0f;
        float alpha = 0f;
        if (brush != null)
        {
            width = brush.aaps().aavw();
        }
        if (shape.imq() != null)
        {
            Color color = shape.imq().yoh();
            alpha = color.A;
        }
        ApplyTransform(shape);
        if (shape.imr() != null)
        {
            imageWriter.obh(shape.imr(), false, alpha);
        }
        if (shape.imq() != null)
        {
            imageWriter.obh(shape.imq(), nzb.aspo().aoet, width);
        }
        // EndShape needs this value to choose the paint operator, so DrawShape must run first for
        // each shape.
        currentElement = shape;
    }

    public void EndShape(BrushSource shape)
    {
        contentStream.nzp(GetPaintOperator());
        // Clearing the link here makes GetLinkFlag return false for later shapes until DrawLink
        // runs again.
        linkElement = null;
        RestoreTransform(shape);
    }

    public void DrawLink(PdfLinkElement link)
    {
        int key = 12;
        // GetLinkFlag still reads the previous linkElement at this point, because the new link is
        // assigned only afterwards.
        if (GetLinkFlag())
        {
            contentStream.nzp(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        contentStream.nzq(LanvoDex.Actions.PdfNamedAction.b("", key), (object)PdfValueFormatter.adae(link.nyx()));
        linkElement = link;
        // The next DrawPolyline, DrawPolylinePoints or DrawPath call sees this flag and starts
        // with MoveTo instead of LineTo.
        isLinkPending = true;
    }

    public void EndLink(PdfLinkElement link)
    {
    }

    public void DrawPolyline(PdfPolylineElement polyline)
    {
        int key = 9;
        // A pending link starts the subpath at the link's point, or at the first polyline point if
        // the link's point is empty. That fallback needs at least one point in the polyline.
        if (isLinkPending)
        {
            PdfLinkElement link = polyline.imd() as PdfLinkElement;
            if (link != null && !link.nyx().IsEmpty)
            {
                MoveTo(link.nyx());
            }
            else
            {
                MoveTo((PointF)polyline.aczq()[0]);
            }
            isLinkPending = false;
        }
        // Every point is written here, including the one the MoveTo above already used.
        for (int i = 0; i < polyline.aczq().Count; i++)
        {
            PointF point = (PointF)polyline.aczq()[i];
            contentStream.nzq(LanvoDex.Actions.PdfNamedAction.b("", key), (object)PdfValueFormatter.adae(point));
        }
    }

    public void DrawPolylinePoints(PdfPolylineElement polyline)
    {
        for (int i = 0; i < polyline.aczq().Count; i++)
        {
            // When a link is pending, the first pass moves to point 0 and writes no line for it,
            // and later passes draw lines. With no pending link, point 0 is also drawn as a line.
            if (isLinkPending)
            {
                MoveTo((PointF)polyline.aczq()[0]);
                isLinkPending = false;
            }
            else
            {
                LineTo((PointF)polyline.aczq()[i]);
            }
        }
    }

    public void DrawPath(PdfPathElement path)
    {
        // The start point either opens a new subpath or continues the current one. The three
        // further points from asok, asol and asom then follow through WritePoints.
        if (isLinkPending)
        {
            MoveTo(path.apsw().asoi());
            isLinkPending = false;
        }
        else
        {
            LineTo(path.apsw().asoi());
        }
        PointF[] points = new PointF[3];
        points[0] = path.apsw().asok();
        points[1] = path.apsw().asol();
        points[2] = path.apsw().asom();
        WritePoints(points);
    }

    private void MoveTo(PointF point)
    {
        int key = 14;
        contentStream.nzn(point);
        contentStream.nzo(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    /// <summary>
    /// With the same operator written between points and after the last one, each point ends up
    /// followed by one operator, for example p0 op p1 op p2 op.
    /// </summary>
    private void WritePoints(PointF[] points)
    {
        int key = 17;
        for (int i = 0; i < points.Length; i++)
        {
            contentStream.nzn(points[i]);
            if (i < points.Length - 1)
            {
                contentStream.nzo(LanvoDex.Actions.PdfNamedAction.b("", key));
            }
        }
        contentStream.nzo(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    private void LineTo(PointF point)
    {
        int key = 7;
        // Splits one offset into equal parts so that no written component reaches 32767 in
        // magnitude. For (70000, 10) the steps value is 3, so the pair 23333.33 and 3.333 plus the
        // operator is written three times.
        int steps = ComputeScale(point.X, point.Y);
        string x = PdfNumberFormatter.asuw(point.X / steps);
        string y = PdfNumberFormatter.asuw(point.Y / steps);
        for (int i = 0; i < steps; i++)
        {
            contentStream.nzp(x);
            contentStream.nzp(y);
            contentStream.nzo(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
    }

    /// <summary>
    /// The result is at least 1, so the callers' division never divides by zero. A larger
    /// coordinate of 32766 gives 1, and 32767 gives 2.
    /// </summary>
    internal static int ComputeScale(float x, float y)
    {
        return (int)(Math.Max(Math.Abs(x), Math.Abs(y)) / 32767f) + 1;
    }

    public void DrawPathCollection(PdfPathCollection collection)
    {
        int key = 11;
        // Segment output ends any pending link start, so a later polyline or path continues
        // without a MoveTo.
        isLinkPending = false;
        PointF[] points = new PointF[3];
        // An empty collection writes nothing.
        if (collection.aekq().Count > 0)
        {
            foreach (PdfBezierSegment segment in collection.aekq())
            {
                points[0] = segment.akiu();
                points[1] = segment.akiv();
                points[2] = segment.akiw();
                contentStream.nzq(LanvoDex.Actions.PdfNamedAction.b("", key), (object)PdfValueFormatter.adae(points));
            }
        }
    }

    public void DrawBezierSet(PdfBezierSet set)
    {
        int key = 18;
        isLinkPending = false;
        PdfBezierSegment[] segments = set.ubf();
        for (int i = 0; i < segments.Length; i++)
        {
            // A new array for each segment keeps the values handed to PdfValueFormatter.adae
            // separate from segment to segment.
            PointF[] points = new PointF[3];
            points[0] = segments[i].akiu();
            points[1] = segments[i].akiv();
            points[2] = segments[i].akiw();
            contentStream.nzq(LanvoDex.Actions.PdfNamedAction.b("", key), (object)PdfValueFormatter.adae(points));
        }
    }

    public void DrawImage(ImageShape image)
    {
        // JPEG bytes go to imageWriter undecoded. This path returns before the destination check
        // at the end, so no destination is added for JPEG images.
        if (image.agts() == LanvoDex.General.Paper.Base.FileFormat.Jpeg)
        {
            imageWriter.obh(image.agtr(), image.agtk(), image.agto(), image.agtn());
            return;
        }
        // The default format value makes the image draw nothing and add no destination.
        if (image.agts() == default(LanvoDex.General.Paper.Base.FileFormat))
        {
            return;
        }
        MemoryStream stream = new MemoryStream(image.agtr());
        Bitmap bitmap = null;
        // Metafiles are rasterised by saving them as BMP into a second stream and loading the
        // result as a Bitmap.
        if (image.agts() == LanvoDex.General.Paper.Base.FileFormat.Emf || image.agts() == LanvoDex.General.Paper.Base.FileFormat.Wmf)
        {
            MemoryStream converted = new MemoryStream();
            Image metafile = Image.FromStream(stream);
            metafile.Save(converted, ImageFormat.Bmp);
            bitmap = (Bitmap)Image.FromStream(converted);
        }
        else
        {
            bitmap = (Bitmap)Image.FromStream(stream);
        }
        // 32-bit ARGB and RGB bitmaps are passed through unchanged, and any other pixel format
        // first goes through ImageReader.iwj.
        if (bitmap.PixelFormat == PixelFormat.Format32bppArgb || bitmap.PixelFormat == PixelFormat.Format32bppRgb)
        {
            imageWriter.obh(bitmap, image.agtk(), image.agto(), image.agtn());
        }
        else
        {
            bitmap = ImageReader.iwj(bitmap);
            stream.Position = 0L;
            imageWriter.obh(bitmap, image.agtk(), image.agto(), image.agtn());
        }
        if (image.agtu() != null)
        {
            AddDestination(image.agtu());
        }
    }

    public override void VisitPageObject(ContentWriter writer)
    {
        // Resource entries must be written before the content stream, which contentStream writes
        // to the same writer afterwards.
        WritePageResources(writer);
        contentStream.__n4523540f1504cd17100c4835(writer);
    }

    private void WritePageResources(ContentWriter writer)
    {
        int key = 17;
        writer.akje(this);
        writer.adaj();
        writer.adaf(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
        writer.adaf(LanvoDex.Actions.PdfNamedAction.b("", key), nzb.aspq().nzf());
        writer.adaf(LanvoDex.Actions.PdfNamedAction.b("", key), contentStream.nzf());
        // The page rectangle uses the page size from the constructor, with its origin at 0, 0.
        writer.adae(LanvoDex.Actions.PdfNamedAction.b("", key), new RectangleF(0f, 0f, pageWidth, pageHeight));
        // The annotations entry is written only if AddDestination or AddLinkArea created the list.
        if (annotations != null)
        {
            writer.adah(LanvoDex.Actions.PdfNamedAction.b("", key));
            annotations.aahp(writer);
        }
        writer.adak();
        writer.akjf();
    }

    private void ApplyTransform(PdfTransformable element)
    {
        // Elements that fail asoa get no push. RestoreTransform repeats the same check, so the two
        // stay balanced.
        if (!PdfTypeChecks.asoa(element))
        {
            return;
        }
        nzb.aspu().adaq(contentStream);
        if (PdfTypeChecks.asob(element))
        {
            nzb.aspu().adaq(element.__nd4735e3a265e16eee03f5971().akwv(), contentStream);
        }
        // The nested element's own matrix is applied before it and its inverse after it, giving M,
        // then the element, then M inverted. This cancels M around that element's transform.
        if (PdfTypeChecks.asod(element))
        {
            if (PdfTypeChecks.asob(element.__n4e07408562bedb8b60ce05c1()))
            {
                nzb.aspu().adaq(element.__n4e07408562bedb8b60ce05c1().__nd4735e3a265e16eee03f5971().akwv(), contentStream);
            }
            nzb.aspu().adaq(element.__n4e07408562bedb8b60ce05c1(), contentStream);
            if (PdfTypeChecks.asob(element.__n4e07408562bedb8b60ce05c1()))
            {
                Matrix inverse = element.__n4e07408562bedb8b60ce05c1().__nd4735e3a265e16eee03f5971().akwv();
                inverse.Invert();
                nzb.aspu().adaq(inverse, contentStream);
            }
        }
    }

    private void RestoreTransform(PdfTransformable element)
    {
        // The pop happens only for elements whose ApplyTransform pushed.
        if (PdfTypeChecks.asoa(element))
        {
            nzb.aspu().adap(contentStream);
        }
    }

    /// <summary>
    /// The result depends on which of imr and imq are set on currentElement, and an imt value of 0
    /// adds a further operator. If neither is set, the string is empty. DrawShape must have set
    /// currentElement, otherwise the member calls throw.
    /// </summary>
    private string GetPaintOperator()
    {
        int key = 18;
        StringBuilder builder = new StringBuilder();
        if (currentElement.imr() != null && currentElement.imq() != null)
        {
            builder.Append(GetLinkFlag() ? LanvoDex.Actions.PdfNamedAction.b("", key) : LanvoDex.Actions.PdfNamedAction.b("", key));
            if ((int)currentElement.imt() == 0)
            {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("", key));
            }
        }
        else if (currentElement.imr() != null)
        {
            // A curve-segment fill registers the segment with aspp().oad and puts the returned
            // name between two operator strings.
            if (currentElement.imr() is PdfCurveSegment)
            {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("", key));
                PdfTextBlock shading = nzb.aspp().oad(currentElement.imr());
                builder.Append(string.Concat(LanvoDex.Actions.PdfNamedAction.b("", key), shading.nzh(), LanvoDex.Actions.PdfNamedAction.b("", key)));
            }
            else if (currentElement.imr() is PdfPolygonElement)
            {
                PdfPolygonElement polygon = currentElement.imr() as PdfPolygonElement;
                // A polygon with fewer than two whg entries is painted like a plain fill.
                if (polygon.whg().Length < 2)
                {
                    builder.Append(LanvoDex.Actions.PdfNamedAction.b("", key));
                    if ((int)currentElement.imt() == 0)
                    {
                        builder.Append(LanvoDex.Actions.PdfNamedAction.b("", key));
                    }
                }
                else
                {
                    builder.Append(LanvoDex.Actions.PdfNamedAction.b("", key));
                    RectangleF bounds = polygon.adgz();
                    PointF start = bounds.Location;
                    RectangleF leftBounds = polygon.adgz();
                    float left = leftBounds.Left;
                    RectangleF bottomBounds = polygon.adgz();
                    // The gradient runs down the left edge of the bounds, from the first whg
                    // colour to the last. For bounds (10, 20, 100, 50) it runs from (10, 20) to
                    // (10, 70).
                    PdfCurveSegment gradient = new PdfCurveSegment(start, new PointF(left, bottomBounds.Bottom), polygon.whg()[0].rjm().aawc(), polygon.whg()[polygon.whg().Length - 1].rjm().aawc(), 1f);
                    PdfTextBlock shading = nzb.aspp().oad((PdfBaseElement)gradient);
                    builder.Append(string.Concat(LanvoDex.Actions.PdfNamedAction.b("", key), shading.nzh(), LanvoDex.Actions.PdfNamedAction.b("", key)));
                }
            }
            else
            {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("", key));
                if ((int)currentElement.imt() == 0)
                {
                    builder.Append(LanvoDex.Actions.PdfNamedAction.b("", key));
                }
            }
        }
        else if (currentElement.imq() != null)
        {
            builder.Append(GetLinkFlag() ? LanvoDex.Actions.PdfNamedAction.b("", key) : LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        return builder.ToString();
    }

    /// <summary>
    /// The area is mapped through the current aspu().adaq transform. The widget is registered with
    /// aspr once on its own and once under destination.wab().
    /// </summary>
    public void AddDestination(PdfDestinationSpec destination)
    {
        if (annotations == null)
        {
            annotations = new PdfAnnotationList();
        }
        PdfFormWidget2 widget = new PdfFormWidget2(nzb, nzb.aspu().adaq(destination.waa()), destination.wab(), destination.__n454f63ac30c8322997ef025e());
        annotations.Add(widget.nzf());
        nzb.aspr().aofx(widget);
        nzb.aspr().aofx(destination.wab(), widget.__n4523540f1504cd17100c4835());
    }

    /// <summary>
    /// Works like AddDestination but takes an explicit name, and also attaches a target of
    /// pageIndex and the transformed target location.
    /// </summary>
    internal void AddLinkArea(string name, RectangleF area, int pageIndex, RectangleF target)
    {
        if (annotations == null)
        {
            annotations = new PdfAnnotationList();
        }
        PdfFormWidget2 widget = new PdfFormWidget2(nzb, nzb.aspu().adaq(area), name, true);
        widget.__n4523540f1504cd17100c4835(new ParentNode(pageIndex, nzb.aspu().adaq(target.Location)));
        annotations.Add(widget.nzf());
        nzb.aspr().aofx(widget);
        nzb.aspr().aofx(name, widget.__n4523540f1504cd17100c4835());
    }

    public void AddMarker(PdfMarkerElement marker)
    {
        // The page index used is one less than aspq().aodz(), and the marker's point is mapped
        // through aspu().adaq.
        ParentNode destination = new ParentNode(nzb.aspq().aodz() - 1, nzb.aspu().adaq(marker.ygx()));
        nzb.aspr().aofx(marker.ygz(), destination);
    }

    public void AddRegion(PdfRegionElement region)
    {
        // Uses the same page index rule as AddMarker.
        AddRegionAt(region, nzb.aspq().aodz() - 1);
    }

    public void AddRegionAt(PdfRegionElement region, int pageIndex)
    {
        ParentNode destination = new ParentNode(pageIndex, nzb.aspu().adaq(region.aodr()));
        // The node comes from asps().oaj, and amqb and amqa are then copied from the region onto
        // it.
        ListNode node = nzb.asps().oaj(region.aods(), region.aodt(), destination, region.aodu());
        node.amqb = region.aodw();
        node.amqa = region.aodv();
    }

    private bool GetLinkFlag()
    {
        if (linkElement != null)
        {
            return linkElement.nyv();
        }
        return false;
    }

    internal void WriteFormField(PdfLinkRequest request)
    {
        int key = 16;
        // Like the element transforms, the field output is bracketed by adaq and adap on
        // contentStream, so its state changes do not leak into later drawing.
        nzb.aspu().adaq(contentStream);
        imageWriter.obf(request.wao);
        contentStream.nzq(LanvoDex.Actions.PdfNamedAction.b("", key), (object)PdfValueFormatter.adae(request.wam));
        contentStream.nzq(LanvoDex.Actions.PdfNamedAction.b("", key), (object)PdfValueFormatter.adae(request.wan));
        contentStream.nzp(LanvoDex.Actions.PdfNamedAction.b("", key));
        nzb.aspu().adap(contentStream);
    }
}
