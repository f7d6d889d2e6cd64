/// <summary>
/// Computes the outline of a paint tree by walking it with the visitor callbacks, either as a list
/// of polygons (Collect) or as one bounding rectangle (GetBounds). Run resets the shared state and
/// starts the walk. VisitGroupStart pushes a GroupState that holds the group's transform and
/// optional clip, and VisitGroupEnd pops it, so groupStates always mirrors the current nesting.
/// Each visited path, image or polygon becomes an OutlineRegion that AddRegion clips by the
/// innermost group and then maps through every enclosing transform. DecorationLineFactory builds
/// straight, bracket, double-zigzag and wave line paths, each clipped to a band along the line, and
/// ClipboardPayload reads and writes a length-prefixed text or format record.
/// </summary>
internal class OutlineCollector : PaintVisitorBase
{
    /// <summary>
    /// When true, polygons are merged into result through Include rather than added, image fills
    /// are skipped, and empty groups still contribute a point.
    /// </summary>
    private bool boundsOnly;
    private OutlineRegion result;
    /// <summary>
    /// The area passed to Collect, used only to size image fills in GetFillRegion.
    /// </summary>
    private System.Drawing.RectangleF bounds;
    /// <summary>
    /// Stack of GroupState objects, innermost last; pushed and popped in step with the group
    /// visits.
    /// </summary>
    private System.Collections.ArrayList groupStates;

    internal static OutlineRegion Collect(PaintGroup group,
        System.Drawing.RectangleF area)
    {
        OutlineCollector collector = new OutlineCollector();
        return collector.Run(group, area);
    }

    internal static System.Drawing.RectangleF GetBounds(PaintGroup group)
    {
        OutlineCollector collector = new OutlineCollector();
        collector.boundsOnly = true;
        // The area is empty because bounds mode never reads it: GetFillRegion is skipped when
        // boundsOnly is set.
        OutlineRegion region = collector.Run(group, System.Drawing.RectangleF.Empty);
        return region.GetBounds();
    }

    public override void VisitGroupStart(PaintGroup group)
    {
        // When the group has a clip path, the first polygon of its outline becomes the clip; an
        // outline with no polygons stores null, so no clipping happens.
        OutlineRegion clipRegion = default;
        GroupState state = new GroupState(group.GetTransform());
        if (group.GetClipPath() != null)
        {
            PathConverter converter = new PathConverter();
            PathInfo clipPath = converter.Convert(group.GetClipPath(), false, false);
            // The clip path gets no arrowheads and a zero line width, presumably so that the built
            // outline follows the path shape without stroke thickness added.
            clipPath.SetLineStyle(new 
                LineStyle(Arrowhead.None));
            clipPath.GetLineStyle().SetWidth(0f);
            clipRegion = OutlineBuilder.Build(clipPath);
            state.SetClip(clipRegion.Count() > 0 ? clipRegion.GetItem(0) : null);
        }

        groupStates.Add(state);
    }
    
    public override void VisitGroupEnd(PaintGroup group)
    {
        if (boundsOnly)
        {
            // An empty group adds the point (0,0), which AddRegion then maps through the
            // transforms still on the stack, so the group's origin counts toward the bounds.
            if (((PaintContainer)group).GetChildCount() == 0)
            {
                System.Drawing.PointF[] points = new System.Drawing.PointF[1];
                points[0] = System.Drawing.PointF.Empty;
                this.AddRegion(new OutlineRegion(new OutlinePolygon(points)));
            }
        }

        // The pop must come after the point is added above, because the group's own transform has
        // to apply to it.
        groupStates.RemoveAt(groupStates.Count - 1);
    }

    public override void Visit(PathInfo path)
    {
        OutlineRegion region = GetPathRegion(path);
        this.AddRegion(region);
    }

    public override void Visit(PaintImage image)
    {
        OutlineRegion region = GetImageRegion(image);
        this.AddRegion(region);
    }

    public override void Visit(PaintPolygon polygon)
    {
        OutlineRegion region = new OutlineRegion(new OutlinePolygon(polygon.GetPoints()));
        this.AddRegion(region);
    }

    private void AddRegion(OutlineRegion region)
    {
        // Only the clip of the innermost group is applied, and it is applied before transforming,
        // so clip and content are compared in the same local coordinates. At least one group must
        // be on the stack, or the indexing fails.
        ApplyClip(region);
        for (int i = 0; i < region.Count(); i++)
        {
            // Each polygon is transformed from the innermost group outward.
            ApplyTransforms(region.GetItem(i));
            if (!boundsOnly)
            {
                result.Add(region.GetItem(i));
                continue;
            }
            result.Include(region.GetItem(i));
        }
    }

    /// <summary>
    /// The fields are reset on every call, but each public entry point creates a fresh collector
    /// anyway.
    /// </summary>
    private OutlineRegion Run(PaintGroup group,
        System.Drawing.RectangleF area)
    {
        bounds = area;
        result = new OutlineRegion();
        groupStates = new System.Collections.ArrayList();
        ((IPaintVisitor)group).Accept(this);
        return result;
    }

    private OutlineRegion GetPathRegion(PathInfo path)
    {
        OutlineRegion region = null;
        // In bounds mode image fills are ignored, and the path falls through to its plain outline.
        if (!boundsOnly)
        {
            region = this.GetFillRegion(path);
        }

        if (region != null)
        {
            return region;
        }

        region = OutlineBuilder.Build(path);
        return region;
    }

    private OutlineRegion GetFillRegion(PathInfo path)
    {
        // A fill region is produced only for a path that has no line style and whose fill is an
        // ImageFill; any other path returns null, and the caller then builds the outline from the
        // geometry.
        if (path.GetLineStyle() != null)
        {
            return null;
        }

        ImageFill fill = path.GetFill() as ImageFill;
        if (fill == null)
        {
            return null;
        }

        return RegionFactory.FromImage(fill.GetImage(), bounds);
    }

    private void ApplyClip(OutlineRegion region)
    {
        GroupState state = (GroupState)groupStates[groupStates.Count - 1];
        if (state.GetClip() != null)
        {
            region.Clip(state.GetClip());
        }
    }

    private void ApplyTransforms(OutlinePolygon polygon)
    {
        TransformMatrix transform = default;
        for (int i = groupStates.Count - 1; i >= 0; i--)
        {
            GroupState state = (GroupState)groupStates[i];
            // The ternary yields the same value as the state's transform, and null transforms are
            // skipped.
            transform = TransformMatrix.NotEquals(state.GetTransform(), (TransformMatrix)null)
                ? state.GetTransform()
                : null;
            if (TransformMatrix.NotEquals(transform, (TransformMatrix)null))
            {
                polygon.Transform(transform);
            }
        }
    }

    private static OutlineRegion GetImageRegion(PaintImage image)
    {
        return RegionFactory.FromImage(image.GetImage(), image.GetBounds());
    }
}

internal class DecorationLineFactory
{
    internal static PathInfo Create(System.Drawing.PointF start, System.Drawing.PointF end,
float width, Arrowhead arrowhead)
    {
        return CreateStyled(start, end, 
            new LineStyle(arrowhead, width));
    }

    internal static PathInfo CreateStyled(System.Drawing.PointF start, System.Drawing.PointF end,
LineStyle style)
    {
        PathInfo path = PathInfo.CreateLine(start, end);
        path.SetLineStyle(style);
        return path;
    }

    internal static PathInfo CreateBracket(System.Drawing.PointF start, System.Drawing.PointF end,
float size, Arrowhead arrowhead, bool horizontal)
    {
        PathInfo path = new PathInfo(new LineStyle(arrowhead));
        // The length is signed along the chosen axis, so an end before the start gives a negative
        // length and a zigzag with too few points.
        float length = GetLength(start, end, horizontal);
        ((PaintContainer)path).AddChild((IPaintVisitor)CreateZigzag(start, length, size, horizontal));
        // The clip band is 1.5 units thicker than the zigzag amplitude, and it starts at start,
        // cutting off the part of the zigzag past the end.
        SetClip(path, start, length, size + 1.5f, horizontal);
        return path;
    }

    internal static PathInfo CreateDouble(System.Drawing.PointF start, System.Drawing.PointF end,
float size, Arrowhead arrowhead, bool horizontal)
    {
        PathInfo path = new PathInfo(new LineStyle(arrowhead));
        
        System.Drawing.PointF first;
        System.Drawing.PointF second;
        float length = GetLength(start, end, horizontal);
        if (horizontal)
        {
            // The two zigzags are offset by a quarter of size on either side of the line, and each
            // uses half of size as its step, so together they span the same band as one bracket.
            first = new System.Drawing.PointF(start.X, start.Y - size * 0.25f);
            second = new System.Drawing.PointF(start.X, start.Y + size * 0.25f);
        }
        else
        {
            first = new System.Drawing.PointF(start.X - size * 0.25f, start.Y);
            second = new System.Drawing.PointF(start.X + size * 0.25f, start.Y);
        }

        ((PaintContainer)path).AddChild((IPaintVisitor)CreateZigzag(first, length, size * 0.5f, horizontal));
        ((PaintContainer)path).AddChild((IPaintVisitor)CreateZigzag(second, length, size * 0.5f, horizontal));
        SetClip(path, start, length, size + 1.5f, horizontal);
        return path;
    }

    /// <summary>
    /// Builds a polyline that starts at start and then steps half a step forward and alternates
    /// half a step to each side. For example, with length 10 and step 4 the count is (int)2.5+2 =
    /// 4, so the points are start, (x+2,y-2), (x+6,y+2), (x+10,y-2).
    /// </summary>
    private static PaintContext CreateZigzag(System.Drawing.PointF start, float length,
float step, bool horizontal)
    {
        PaintContext context = new PaintContext();
        // The extra two points let the zigzag overshoot the length; SetClip trims the overshoot.
        int count = (int)(length / step) + 2;
        float[] coordinates = new float[count * 2];
        coordinates[0] = start.X;
        coordinates[1] = start.Y;
        if (horizontal)
        {
            for (int i = 0; i < count - 1; i++)
            {
                coordinates[i * 2 + 2] = (start.X + i * step) + step / 2f;
                if (NumberHelper.IsOdd(i))
                {
                    coordinates[i * 2 + 3] = start.Y + step / 2f;
                }
                else
                {
                    coordinates[i * 2 + 3] = start.Y - step / 2f;
                }
            }
        }
        else
        {
            for (int i = 0; i < count - 1; i++)
            {
                if (NumberHelper.IsOdd(i))
                {
                    coordinates[i * 2 + 2] = start.X + step / 2f;
                }
                else
                {
                    coordinates[i * 2 + 2] = start.X - step / 2f;
                }

                coordinates[i * 2 + 3] = (start.Y + i * step) + step / 2f;
            }
        }

        CoordinateList list = 
            new CoordinateList(coordinates);
        ((PaintContainer)context).AddChild((IPaintVisitor)list);
        return context;
    }

    internal static PathInfo CreateWave(System.Drawing.PointF start, System.Drawing.PointF end,
float size, Arrowhead arrowhead, bool horizontal)
    {
        PathInfo path = new PathInfo(new LineStyle(arrowhead));

        // The wave height is size plus 3. The origin sits one amplitude before start along the
        // line, so the curve is already running when the clip band begins.
        float amplitude = size + 3f;
        System.Drawing.PointF origin;
        if (horizontal)
        {
            origin = new System.Drawing.PointF(start.X - amplitude, start.Y + amplitude / 2f);
        }
        else
        {
            origin = new System.Drawing.PointF(start.X + amplitude / 2f, start.Y - amplitude);
        }

        PaintContext context = new PaintContext();
        ((PaintContainer)path).AddChild((IPaintVisitor)context);
        float length = GetLength(start, end, horizontal);
        float span = length + amplitude * 2f;
        // There are two points per unit of extended span. For example, length 10 and size 2 give
        // amplitude 5, span 20 and count 41.
        int count = (int)(span * 2f) + 1;
        float[] coordinates = new float[count * 2];
        coordinates[0] = origin.X;
        coordinates[1] = origin.Y;
        int stepCounter = 0;
        if (horizontal)
        {
            float left = origin.X;
            float right = left + amplitude;
            for (int i = 0; i < count - 1; i++)
            {
                // Bits 0 and 1 of i cycle through four phases: low side, low side advanced by one
                // step, high side, high side advanced by one step. Each side is therefore visited
                // as a pair of points joined by a short run along the line, and left and right
                // stay one amplitude apart.
                if ((i & 2) == 2)
                {
                    if ((i & 1) == 1)
                    {
                        right += NextStep(ref stepCounter);
                        left = right - amplitude;
                    }

                    coordinates[i * 2 + 2] = right;
                    coordinates[i * 2 + 3] = start.Y - amplitude / 2f;
                }
                else
                {
                    if ((i & 1) == 1)
                    {
                        left += NextStep(ref stepCounter);
                        right = left + amplitude;
                    }

                    coordinates[i * 2 + 2] = left;
                    coordinates[i * 2 + 3] = start.Y + amplitude / 2f;
                }
            }
        }
        else
        {
            float top = origin.Y;
            float bottom = top + amplitude;
            for (int i = 0; i < count - 1; i++)
            {
                if ((i & 2) == 2)
                {
                    if ((i & 1) == 1)
                    {
                        bottom += NextStep(ref stepCounter);
                        top = bottom - amplitude;
                    }

                    coordinates[i * 2 + 2] = start.X - amplitude / 2f;
                    coordinates[i * 2 + 3] = bottom;
                }
                else
                {
                    if ((i & 1) == 1)
                    {
                        top += NextStep(ref stepCounter);
                        bottom = top + amplitude;
                    }

                    coordinates[i * 2 + 2] = start.X + amplitude / 2f;
                    coordinates[i * 2 + 3] = top;
                }
            }
        }

        CoordinateList list = 
            new CoordinateList(coordinates);
        ((PaintContainer)context).AddChild((IPaintVisitor)list);
        // Unlike the bracket, the wave is clipped to exactly size, narrower than its amplitude, so
        // only the middle of each swing stays visible.
        SetClip(path, start, length, size, horizontal);
        return path;
    }

    /// <summary>
    /// Returns 0.75 for counter values 1 to 4 and 2.25 for 5 and 6, then resets to 0 at 6, so every
    /// six steps advance the wave by 4×0.75 + 2×2.25 = 7.5.
    /// </summary>
    private static float NextStep(ref int counter)
    {
        counter = counter + 1;
        if (counter % 5 == 0)
        {
            return 2.25f;
        }

        if (counter % 6 == 0)
        {
            counter = 0;
            return 2.25f;
        }

        return 0.75f;
    }

    /// <summary>
    /// The clip is a rectangle of the given thickness, centred on the line and running from start
    /// for length along the chosen axis.
    /// </summary>
    private static void SetClip(PathInfo path, System.Drawing.PointF start, float length,
float thickness, bool horizontal)
    {
        System.Drawing.RectangleF clip;
        if (horizontal)
        {
            clip = new System.Drawing.RectangleF(start.X, start.Y - thickness / 2f, 
                length, thickness);
        }
        else
        {
            clip = new System.Drawing.RectangleF(start.X - thickness / 2f, start.Y, 
                thickness, length);

        }

        path.SetClipPath(PathInfo.CreateRectangle(clip));
    }

    private static float GetLength(System.Drawing.PointF start, System.Drawing.PointF end,
bool horizontal)
    {
        if (horizontal)
        {
            return end.X - start.X;
        }

        return end.Y - start.Y;
    }
}

/// <summary>
/// A record begins with an Int32: a positive value is the byte length of text that follows, a
/// negative value is followed by an Int32 clipboard format, and zero means no content.
/// </summary>
internal class ClipboardPayload
{
    private readonly string text;
    private readonly WelriTec.Documents.StandardClipboardFormat format = 
        WelriTec.Documents.StandardClipboardFormat.None;

    internal ClipboardPayload(WelriTec.Documents.StandardClipboardFormat value)
    {
        format = value;
    }

    internal ClipboardPayload(string value)
    {
        text = value;
    }

    /// <summary>
    /// The unicode flag must match the one used by Write, because the two text encodings use
    /// different length meanings and terminators.
    /// </summary>
    internal ClipboardPayload(System.IO.BinaryReader reader, bool unicode)
    {
        int length = reader.ReadInt32();
        if (length > 0)
        {
            // Returning here leaves format at None, so text and format are never both set from a
            // stream.
            text = unicode ? ReadUnicodeString(reader, length) : ReadAnsiString(reader, length);
            return;
        }

        if (length < 0)
        {
            format = (WelriTec.Documents.StandardClipboardFormat)reader.ReadInt32();
        }
    }

    private string ReadUnicodeString(System.IO.BinaryReader reader, int byteCount)
    {
        if (byteCount == 0)
        {
            return string.Empty;
        }

        byte[] bytes = reader.ReadBytes(byteCount);
        // The last two bytes are the UTF-16 terminator written by WriteUnicodeBytes. For example,
        // "ab" is stored with length 6 and decodes from the first 4 bytes.
        return System.Text.Encoding.Unicode.GetString(bytes, 0, byteCount - 2);
    }

    private string ReadAnsiString(System.IO.BinaryReader reader, int byteCount)
    {
        string value = "";
        if (byteCount > 0)
        {
            // The length includes the trailing zero byte, which is read and discarded separately.
            byte[] bytes = reader.ReadBytes(byteCount - 1);
            reader.ReadByte();
            value = System.Text.Encoding.GetEncoding(1251).GetString(bytes);
        }

        return value;
    }

    internal void Write(System.IO.BinaryWriter writer, bool unicode)
    {
        // A set format always wins over text: it writes -1 and the format value. Without a format,
        // a null or empty text writes just 0.
        if (format == WelriTec.Documents.StandardClipboardFormat.None)
        {
            if (CommonHelper.IsNotNullOrEmpty(text))
            {
                if (unicode)
                {
                    WriteUnicodeString(text, writer);
                }
                else
                {
                    WriteAnsiString(writer, text);
                }

                return;
            }

            writer.Write(0);
            return;
        }

        writer.Write(-1);
        writer.Write((int)format); return;
    }

    private int WriteUnicodeBytes(string value, System.IO.BinaryWriter writer)
    {
        // The buffer is sized for one extra character, and GetBytes fills only the string's
        // characters, so the last two bytes remain zero and act as the terminator.
        byte[] bytes = new byte[GetUnicodeByteCount(value)];
        System.Text.Encoding.Unicode.GetBytes(value, 0, value.Length, bytes, 0);
        writer.Write(bytes);
        return bytes.Length;
    }

    private void WriteUnicodeString(string value, System.IO.BinaryWriter writer)
    {
        writer.Write(GetUnicodeByteCount(value));
        WriteUnicodeBytes(value, writer);
    }

    private int GetUnicodeByteCount(string value)
    {
        return GetCharCount(value) * 2;
    }

    private int GetCharCount(string value)
    {
        return value.Length + 1;
    }

    private void WriteAnsiStringCore(System.IO.BinaryWriter writer, string value)
    {
        value = value != null ? value : "";
        // The length written is the character count plus one for the terminator byte; it equals
        // the byte count only while the encoding writes one byte per character.
        writer.Write(value.Length + 1);
        writer.Write(System.Text.Encoding.GetEncoding(1251).GetBytes(value));
        writer.Write((byte)0);
    }

    private void WriteAnsiString(System.IO.BinaryWriter writer, string value)
    {
        // Null or empty text writes a zero length, which the reader treats as having no content.
        if (value == null || value.Length <= 0)
        {
            writer.Write(0);
            return;
        }

        WriteAnsiStringCore(writer, value);
    }

    internal WelriTec.Documents.StandardClipboardFormat Format
    {
        get { return format; }
    }

    internal string Text
    {
        get { return text; }
    }
}
