/*
 * Turns metafile drawing records into ShapeGroup2 and PdfPath2 objects, using objects that
 * GetGraphicsTarget().ᜀ(id) looks up by integer id: fonts, string formats, pens, paths and
 * regions. The constructor fixes a width ratio, scale, which BuildDrawStringRecords applies to
 * fonts that are not yet scaled. The path builders each create geometry through PathFactory or
 * from a cached object, then go through ApplyStyle to attach a pen by id and a brush from the
 * DrawingAttributes.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.Actions;

internal class DpiScaleCalculator
{
    /// <summary>
    /// Pen id sentinel: GetPen returns no pen for this value.
    /// </summary>
    public const int IntegerMaximum = 2147483647;

    private readonly ImageResources resources;

    private readonly float scale = 1.0f;

    public DpiScaleCalculator(ImageResources A_0)
    {
        resources = A_0;
        RectangleF bounds = resources.ᜀ().ᜎ();
        // The pending branch converts nme.Width from 72-unit points to 96-unit pixels before
        // dividing. For a width of 720 over bounds of 960, it gives 720·96/72/960 = 1, while the
        // other branch gives 720/960 = 0.75.
        if (resources.ᜆ().isPending)
        {
            scale = (resources.ᜈ().nme.Width * 96.0f) / 72.0f / resources.ᜀ().ᜎ().Width;
        }
        else
        {
            scale = resources.ᜈ().nme.Width / bounds.Width;
        }
    }

    public GraphicsTarget GetGraphicsTarget()
    {
        return resources.ᜃ();
    }

    public ShapeGroup2 BuildRectRecord(ImageObject2 image, int flags, RectangleF bounds, EmfPlusUnitType unit, RectangleF destination)
    {
        // Bounds are first converted for the given unit, and that converted rectangle is both
        // mapped onto destination and used as the clip.
        bounds = resources.ᜁ().ᜀ(bounds, unit);
        ShapeGroup2 group = new ShapeGroup2();
        group.ᜁ(image.ᜂ());
        group.ᜀ(TransformMatrix3.ᜀ(bounds, destination));
        group.ᜀ(PdfPath2.ᜂ(bounds));
        return group;
    }

    /// <summary>
    /// Same as BuildRectRecord, except that the transform is built from destination points instead
    /// of a rectangle.
    /// </summary>
    public ShapeGroup2 BuildPathRecord(ImageObject2 image, int flags, RectangleF bounds, EmfPlusUnitType unit, PointF[] destination)
    {
        bounds = resources.ᜁ().ᜀ(bounds, unit);
        ShapeGroup2 group = new ShapeGroup2();
        group.ᜁ(image.ᜂ());
        group.ᜀ(TransformMatrix3.ᜀ(bounds, destination));
        group.ᜀ(PdfPath2.ᜂ(bounds));
        return group;
    }

    public ShapeGroup2 BuildDrawStringRecords(string text, RectangleF layoutRect, int formatId, DrawingAttributes attributes, int fontId)
    {
        // An unknown font id yields null, so no string is drawn.
        FontMetrics font = (FontMetrics)GetGraphicsTarget().ᜀ(fontId);
        if (font == null)
        {
            return null;
        }
        // When the font's ᜁ check fails for the text, up to three fallback lookups are tried in
        // order. The first fallback that passes the check replaces the font; if none passes, the
        // original font stays.
        if (!font.Font().ᜁ(text))
        {
            FontMetrics fallback = FontFactory2.ᜂ().ᜀ(PdfNamedAction.b("", 1), font.Size(), font.ᜂ(), PdfNamedAction.b("", 1));
            if (fallback != null && fallback.Font().ᜁ(text))
            {
                font = fallback;
            }
            else
            {
                fallback = FontFactory2.ᜂ().ᜀ(PdfNamedAction.b("", 1), font.Size(), font.ᜂ(), PdfNamedAction.b("", 1));
                if (fallback != null && fallback.Font().ᜁ(text))
                {
                    font = fallback;
                }
                else
                {
                    fallback = FontFactory2.ᜂ().ᜀ(PdfNamedAction.b("", 1), font.Size(), font.ᜂ(), PdfNamedAction.b("", 1));
                    if (fallback != null && fallback.Font().ᜁ(text))
                    {
                        font = fallback;
                    }
                }
            }
        }
        // The IsScaled check keeps a font object returned again for a later record from having
        // scale applied twice.
        if (scale != 1f && !font.IsScaled())
        {
            font.Scale(scale);
        }
        StringFormat2 format = (StringFormat2)GetGraphicsTarget().ᜀ(formatId);
        if (format == null)
        {
            format = new StringFormat2();
        }
        BrushBase brush = attributes.ᜁ();
        string recordName = MetafileRecordNames.GetEmfPlusRecordName(GdiEmfPlusRecordType.EmfPlusDrawString);
        if (format.ᜉ())
        {
            resources.ᜀ(PdfNamedAction.b("", 1), recordName);
        }
        StringLayout layout = new StringLayout(text, format, brush, font, layoutRect.IsEmpty);
        RectangleF bounds = layoutRect;
        // An empty layout rectangle, or format.ᜃ(), gives the layout an unbounded size of
        // float.MaxValue in both directions.
        if (layoutRect.IsEmpty || format.ᜃ())
        {
            bounds = new RectangleF(layoutRect.Location, new SizeF(float.MaxValue, float.MaxValue));
        }
        // Width and height are swapped here, and after layout the group is rotated 90° about the
        // rectangle's location. For a 100×40 rectangle at (10,20), the layout box is 40×100, and
        // the rotated group is then moved 100 along x. When the width is not positive, the font
        // height is used for that shift.
        if (format.ᜆ())
        {
            bounds = new RectangleF(bounds.Location, new SizeF(bounds.Height, bounds.Width));
        }
        RecordBuilder builder = new RecordBuilder();
        builder.ᜀ(layout, new RectangleProvider(bounds));
        ShapeGroup2 group = builder.ᜀ();
        if (format.ᜆ())
        {
            if (TransformMatrix3.ᜁ(group.ᜀ(), (TransformMatrix3)null))
            {
                group.ᜀ(new TransformMatrix3());
            }
            group.ᜀ().ᜀ(90f, layoutRect.Location);
            TransformMatrix3 transform = group.ᜀ();
            float offset = layoutRect.Width > 0f ? layoutRect.Width : font.Height();
            transform.ᜀ(offset, 0f, MatrixOrder.Append);
        }
        // The clip uses the original layoutRect rather than the swapped or unbounded bounds.
        if (!format.ᜀ() && !layoutRect.IsEmpty)
        {
            ShapeGroup2 clipped = new ShapeGroup2();
            clipped.ᜀ(PdfPath2.ᜂ(layoutRect));
            clipped.ᜁ((ContentElement)group);
            group = clipped;
        }
        return group;
    }

    public ShapeGroup2 BuildDriverStringRecords(string text, FontMetrics font, PointF[] positions, DrawingAttributes attributes, EmfPlusDriverStringOptions options, TransformMatrix3 transform)
    {
        // A transform whose sns() is zero, or text that fails sprḬ.ᜋ, produces no group.
        if (transform.sns() == 0d)
        {
            return null;
        }
        if (!sprḬ.ᜋ(text))
        {
            return null;
        }
        BrushBase brush = attributes.ᜁ();
        if ((options & EmfPlusDriverStringOptions.Vertical) != 0)
        {
            transform.ᜀ(90f);
            // In vertical mode the transform is rotated 90°, and every position is shifted by
            // minus the font descent along x before the snv() mapping.
            new TransformMatrix3(1f, 0f, 0f, 1f, -font.Descent(), 0f).ᜀ(positions);
        }
        transform.snv().ᜀ(positions);
        ArrayList origins = new ArrayList();
        // With RealizedAdvance, only positions[0] is read, and each later origin advances by the
        // previous character's width. Starting at (5,0) with widths 6 and 7, the origins are
        // (5,0), (11,0) and (18,0).
        if ((options & EmfPlusDriverStringOptions.RealizedAdvance) != 0)
        {
            PointF pointF = positions[0];
            foreach (int code in new CharSequence(text))
            {
                origins.Add(pointF);
                float width = font.GetCharWidth(code);
                pointF = new PointF(pointF.X + width, pointF.Y);
            }
        }
        else
        {
            int index = 0;
            foreach (int code in new CharSequence(text))
            {
                origins.Add(positions[index]);
                // Otherwise positions are indexed per code unit, so a code for which CharCodec.ᜀ
                // is true uses two entries and only the first of them is read.
                index += CharCodec.ᜀ(code) ? 2 : 1;
            }
        }
        ShapeGroup2 group = new ShapeGroup2();
        group.ᜀ(transform);
        int num = 0;
        // One TextElement2 is made per code, in the same order as origins was filled, and the
        // group carries the transform.
        foreach (int code in new CharSequence(text))
        {
            PointF origin = (PointF)origins[num++];
            TextElement2 element = new TextElement2(font, brush, origin, CharCodec.ᜂ(code), 0f);
            group.ᜁ(element);
        }
        return group;
    }

    public PdfPath2 CreateScaledPath(PointF[] points, int offset, int count, float tension, int penId)
    {
        PdfPath2 path = PathFactory.CreateSplineBezierPath(points, offset, count, tension);
        // Null attributes mean GetBrush returns null, so only the pen is set.
        this.ApplyStyle(path, penId, null);
        return path;
    }

    public PdfPath2 CreateTensionedPath(PointF[] points, float tension, int penId, DrawingAttributes attributes)
    {
        PdfPath2 path = PathFactory.CreateCardinalSplinePath(points, tension);
        this.ApplyStyle(path, penId, attributes);
        return path;
    }

    public PdfPath2 CreatePolylinePath(PointF[] points, int penId, DrawingAttributes attributes)
    {
        PdfPath2 path = PathFactory.CreateClosedPath(points);
        this.ApplyStyle(path, penId, attributes);
        return path;
    }

    public PdfPath2 CreateRoundedRectPath(RectangleF rect, float startAngle, float sweepAngle, int penId, DrawingAttributes attributes)
    {
        PdfPath2 path = PathFactory.CreateArcPathByAngles(rect, startAngle, sweepAngle);
        this.ApplyStyle(path, penId, attributes);
        return path;
    }

    public PdfPath2 CreateRectangleWithRadii(RectangleF rect, float startAngle, float sweepAngle, int penId, DrawingAttributes attributes)
    {
        PdfPath2 path = PathFactory.CreateEllipseWithLines(rect, startAngle, sweepAngle);
        this.ApplyStyle(path, penId, attributes);
        return path;
    }

    /// <summary>
    /// The geometry comes from PathFactory.CreateEllipsePath.
    /// </summary>
    public PdfPath2 CreateRectanglePath(RectangleF rect, int penId, DrawingAttributes attributes)
    {
        PdfPath2 path = PathFactory.CreateEllipsePath(rect);
        this.ApplyStyle(path, penId, attributes);
        return path;
    }

    public PdfPath2 CloneCachedPath(int objectId, int penId, DrawingAttributes attributes)
    {
        // An unknown object id yields null, and styling is then skipped.
        PdfPath2 path = (PdfPath2)this.GetGraphicsTarget().ᜀ(objectId);
        if (path == null)
        {
            return null;
        }
        path = path.ᜅ();
        this.ApplyStyle(path, penId, attributes);
        return path;
    }

    public PdfPath2 CreateFromCachedRegion(int objectId, DrawingAttributes attributes)
    {
        Region region = (Region)this.GetGraphicsTarget().ᜀ(objectId);
        if (region == null)
        {
            return null;
        }
        PdfPath2 path = RegionReader.ConvertRegion(region);
        // Region paths receive only a brush, never a pen.
        path.ᜀ(this.GetBrush(attributes));
        return path;
    }

    public PdfPath2 CreateClosedPath(PointF[] points, bool closed, int penId, DrawingAttributes attributes)
    {
        PdfPath2 path = PathFactory.CreateClosedPath(points, closed);
        this.ApplyStyle(path, penId, attributes);
        return path;
    }

    public PdfPath2 CreateFromRectangles(RectangleF[] rects, int penId, DrawingAttributes attributes)
    {
        // Each rectangle adds one figure, so an empty array still returns a styled path with no
        // figures.
        PdfPath2 path = new PdfPath2();
        RectangleF[] array = rects;
        int num = 0;
        while (num < array.Length)
        {
            RectangleF rect = array[num];
            path.ᜁ(PathFigure2.ᜀ(rect));
            num++;
        }
        this.ApplyStyle(path, penId, attributes);
        return path;
    }

    private void ApplyStyle(PdfPath2 A_0, int penId, DrawingAttributes attributes)
    {
        // A null path is left untouched.
        if (A_0 == null)
        {
            return;
        }
        A_0.ᜀ(this.GetPen(penId));
        A_0.ᜀ(this.GetBrush(attributes));
    }

    private BrushBase GetBrush(DrawingAttributes attributes)
    {
        if (attributes == null)
        {
            return null;
        }
        return attributes.ᜁ();
    }

    private PenDefinition GetPen(int penId)
    {
        if (penId == 2147483647)
        {
            return null;
        }
        return (PenDefinition)this.GetGraphicsTarget().ᜀ(penId);
    }
}
