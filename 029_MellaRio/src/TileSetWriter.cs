/*
 * Serializes one cell's drawing data into a caller-supplied byte buffer: fill settings, a vector
 * path, a header block, property tables and raw chunks. WriteRecords turns the cell's glyph
 * outlines into two binary properties (packed points and 16-bit segment codes) on the layer table,
 * then calls WriteFill. WriteFill turns the cell's fill format into a sequence of calls on the
 * cell's handle. BuildPoints reads those two properties back into glyphs. ComputeSize and
 * WriteBlocks walk the same optional parts in the same order, so the size written into the leading
 * 8-byte block header matches the bytes that follow it.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class TileSetWriter
{
    /// <summary>
    /// The cell whose layout, fill and flags drive every write; it is set once in the constructor
    /// and never replaced.
    /// </summary>
    private CellStyle9 cell;
    private Options2 options;
    private BorderFormat2 header;
    /// <summary>
    /// Main property table, created on first GetLayer call; ComputeSize and WriteBlocks skip it
    /// while it is still null.
    /// </summary>
    private PropertyTable layer;
    private Units shapes;
    /// <summary>
    /// Secondary property table; it can be dropped with ClearOverlay and is only sized or written
    /// while it holds at least one entry.
    /// </summary>
    private PropertyTable overlay;
    /// <summary>
    /// Raw byte arrays appended verbatim after the property tables; their lengths count toward
    /// ComputeSize one for one.
    /// </summary>
    private ArrayList chunks;

    /// <summary>
    /// The header is built eagerly, so GetHeader returns it without a null check and the header
    /// branches in ComputeSize and WriteBlocks are taken unless it is replaced.
    /// </summary>
    internal TileSetWriter(CellStyle9 cell, Options2 options)
    {
        this.cell = cell;
        this.options = options;
        this.header = new BorderFormat2((ShapeKind)cell.Source(), 1025, 2560);
    }

    internal CellStyle9 GetContext()
    {
        return this.cell;
    }

    /// <summary>
    /// Lazily creates the chunk list so callers can append to it directly; the list returned is the
    /// same one WriteBlocks later emits.
    /// </summary>
    internal ArrayList GetChunks()
    {
        if (this.chunks == null)
            this.chunks = new ArrayList();
        return this.chunks;
    }

    /// <summary>
    /// Merges each part that the source has into this writer's existing parts; parts that are null
    /// on the source leave this writer's part untouched.
    /// </summary>
    internal void CopyChunksFrom(TileSetWriter source)
    {
        // The null check comes before source.GetLayer(), so the call does not create an empty
        // table on the source as a side effect.
        if (source.layer != null)
            this.GetLayer().Put(source.GetLayer());
        if (source.overlay != null)
            this.GetOverlay().Put(source.overlay);
        if (source.shapes != null)
            this.GetShapes().CopyFrom(source.GetShapes());
        if (source.header != null)
            this.GetHeader().CopyFrom(source.header);
        // An empty or missing source list keeps whatever chunks this writer already had; a
        // non-empty one replaces them outright.
        if (source.chunks == null || source.chunks.Count == 0)
            return;

        // Each array is copied element by element, so later edits to the source's chunks do not
        // show up in this writer's output.
        this.chunks = new ArrayList();
        var enumerator = source.chunks.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                var current = (byte[]) enumerator.Current;
                var copy = new byte[current.Length];
                Array.Copy(current, 0, copy, 0, copy.Length);
                this.chunks.Add(copy);
            }
        }
        finally
        {
            // ArrayList enumerators need not be disposable; the check mirrors what a foreach would
            // do.
            if (enumerator is IDisposable)
                (enumerator as IDisposable).Dispose();
        }
    }

    /// <summary>
    /// Creates the table on first use and passes this writer to it. Calling this only to read will
    /// therefore make WriteBlocks emit an empty layer.
    /// </summary>
    internal PropertyTable GetLayer()
    {
        if (this.layer == null)
            this.layer = new PropertyTable(this);
        return this.layer;
    }

    /// <summary>
    /// Returns the overlay without creating it, unlike GetOverlay; the result is null when none
    /// exists yet.
    /// </summary>
    internal PropertyTable FindOverlay()
    {
        return this.overlay;
    }

    /// <summary>
    /// After this, ComputeSize and WriteBlocks both skip the overlay until GetOverlay creates a new
    /// one.
    /// </summary>
    internal void ClearOverlay()
    {
        this.overlay = null;
    }

    internal PropertyTable GetOverlay()
    {
        if (this.overlay == null)
            this.overlay = new PropertyTable(this);
        return this.overlay;
    }

    internal Options2 GetOptions()
    {
        return this.options;
    }

    internal Units GetShapes()
    {
        if (this.shapes == null)
            this.shapes = new Units(this);
        return this.shapes;
    }

    /// <summary>
    /// Replaces the shapes object outright, including with null, in which case the next GetShapes
    /// creates a fresh one.
    /// </summary>
    internal void SetShapes(Units value)
    {
        this.shapes = value;
    }

    internal BorderFormat2 GetHeader()
    {
        return this.header;
    }

    /// <summary>
    /// Adds up the byte length of the content WriteBlocks writes after its own leading 8-byte
    /// header, which is not counted here. Each optional part adds its payload plus 8 for its own
    /// block header.
    /// </summary>
    internal int ComputeSize()
    {
        var size = 0;
        // Header payload plus its 8-byte header; WriteBlocks writes two 4-byte fields after that
        // header.
        if (this.header != null)
            size += this.header.ItemSize + 8;
        // Calling GetShapes here creates the shapes object if it is missing, so this term is
        // present whenever the cell is not printing.
        if (!this.cell.IsPrinting())
            size += this.GetShapes().GetSize() + 8;
        if (this.layer != null)
            size += this.GetLayer().GetSize() + 8;
        // Matches the condition in WriteBlocks, so an overlay with zero entries adds nothing to
        // either.
        if (this.overlay != null && this.overlay.GetCount() > 0)
            size += this.overlay.GetSize() + 8;
        // 24 is the 8-byte header plus 16 bytes of bounds that WriteBlocks writes when the cell is
        // empty.
        if (this.cell.IsEmpty())
            size += 24;
        if (this.cell.HasContent())
            size += 8;
        // Each chunk counts at its raw length with no header; two chunks of 10 and 6 bytes add 16.
        if (this.chunks != null)
        {
            var enumerator = this.chunks.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    var length = ((byte[]) enumerator.Current).Length;
                    size += length;
                }
            }
            finally
            {
                if (enumerator is IDisposable)
                    (enumerator as IDisposable).Dispose();
            }
        }

        return size;
    }

    /// <summary>
    /// Rebuilds glyphs from the two binary layer properties that WriteRecords stores. It returns
    /// null when the segment property is absent. Points are consumed in order, each segment kind
    /// taking as many as it needs.
    /// </summary>
    internal ArrayList BuildPoints()
    {
        // Vertex data: two count fields, a 2-byte size marker, then the points.
        var vertices = this.GetLayer()[(ushort) 49477];
        var segments = this.GetLayer()[(ushort) 49478];
        // Without segment codes there is nothing to rebuild; missing vertices alone still go ahead
        // with an empty point list.
        if (segments == null)
            return null;

        var glyphs = new ArrayList();
        var points = new ArrayList();
        byte[] data;
        if (vertices != null)
        {
            data = (byte[]) vertices.GetValue();
            int pointCount = BitConverter.ToUInt16(data, 0);
            // Bytes 4 and 5 equal to 240 and 255 mark 2-byte coordinates, the same marker
            // WriteRecords writes when layout.IsValid. Any other value is read as 4-byte
            // coordinates.
            var shortPoints = data[4] == 240 && data[5] == 255;
            var offset = 6;
            // With short points, three points take 12 bytes after the 6-byte header, so the buffer
            // is 18 bytes long.
            for (var index = 0; index < pointCount; ++index)
            {
                if (shortPoints)
                {
                    points.Add(new Point(BitConverter.ToInt16(data, offset), BitConverter.ToInt16(data, offset + 2)));
                    offset += 4;
                }
                else
                {
                    points.Add(new Point(BitConverter.ToInt32(data, offset), BitConverter.ToInt32(data, offset + 4)));
                    offset += 8;
                }
            }
        }

        // Segment data starts after the same 6-byte header, and each code takes 2 bytes; the loop
        // steps position by 2 even when it skips a code.
        data = (byte[]) segments.GetValue();
        int segmentCount = BitConverter.ToUInt16(data, 0);
        var position = 6;
        var pointIndex = 0;
        var glyph = new Glyph();
        // One glyph is built up at a time and only added to the result when an End code closes it;
        // segments after the last End are dropped.
        for (var index = 0; index < segmentCount; ++index, position += 2)
        {
            // The top three bits of the code's high byte select the kind. For code 8193 (bytes 1,
            // 32), 32 & 224 gives 32, and shifting by 5 gives 1.
            var kind = ErrorConverter.Convert((data[position + 1] & 224) >> 5);
            if (kind == FormulaOwner.Unknown)
                continue;
            // The low 13 bits hold the repeat count; for bytes 1, 32 this is ((32 & 31) << 8) + 1
            // = 1.
            var repeat = ((data[position + 1] & 31) << 8) + data[position];
            ParsedFormula segment;
            switch (kind)
            {
                case FormulaOwner.LineTo:
                    for (var step = 0; step < repeat; ++step)
                    {
                        // A line needs the current point and the next one. If the points run out,
                        // the glyphs already collected are cleared and the remaining repeats of
                        // this code are skipped, but later codes still run.
                        if (pointIndex + 1 > points.Count - 1)
                        {
                            glyphs.Clear();
                            break;
                        }

                        // The start point is shared with the previous segment's end point, so
                        // pointIndex moves forward by only one per line.
                        segment = new ParsedFormula(FormulaOwner.LineTo);
                        segment.Tokens().Add(points[pointIndex++]);
                        segment.Tokens().Add(points[pointIndex]);
                        glyph.AddSegment(segment);
                    }

                    break;
                case FormulaOwner.CurveTo:
                    for (var step = 0; step < repeat; ++step)
                    {
                        if (pointIndex + 3 > points.Count - 1)
                        {
                            glyphs.Clear();
                            break;
                        }

                        segment = new ParsedFormula(FormulaOwner.CurveTo);
                        segment.Tokens().Add(points[pointIndex++]);
                        segment.Tokens().Add(points[pointIndex++]);
                        segment.Tokens().Add(points[pointIndex++]);
                        segment.Tokens().Add(points[pointIndex]);
                        glyph.AddSegment(segment);
                    }

                    break;
                // Records the current point without advancing, so the next line or curve starts
                // from it.
                case FormulaOwner.MoveTo:
                    segment = new ParsedFormula(FormulaOwner.MoveTo);
                    segment.Tokens().Add(points[pointIndex]);
                    glyph.AddSegment(segment);
                    break;
                case FormulaOwner.Close:
                    segment = new ParsedFormula(FormulaOwner.Close);
                    glyph.AddSegment(segment);
                    break;
                // Advancing here moves past the glyph's last point, so the next glyph's MoveTo
                // reads a new point.
                case FormulaOwner.End:
                    segment = new ParsedFormula(FormulaOwner.End);
                    glyph.AddSegment(segment);
                    ++pointIndex;
                    glyphs.Add(glyph);
                    glyph = new Glyph();
                    break;
                // The escape codes that WriteRecords writes are bytes 0, 170 and 0, 171. Their low
                // five bits are 10 and 11, which are the two values tested here.
                case FormulaOwner.Escape:
                    var escape = data[position + 1] & 31;
                    // 10 marks a hidden glyph and 11 an unstroked one; both also clear Visible,
                    // and other values are ignored.
                    if (escape == 10)
                    {
                        glyph.Alignment = ShapeAlignment.Hidden;
                        glyph.Visible = false;
                    }
                    else if (escape == 11)
                    {
                        glyph.Stroked = false;
                        glyph.Visible = false;
                    }

                    break;
            }
        }

        return glyphs;
    }

    /// <summary>
    /// Only for cells whose Style2 is 0 and whose layout has items: lays out the glyphs, stores
    /// origin properties, then encodes points and segment codes in the format BuildPoints reads.
    /// WriteFill runs in every case.
    /// </summary>
    internal void WriteRecords()
    {
        // Cells of any other style skip path encoding but still get their fill written.
        if ((int) this.cell.Style2() == 0)
        {
            var layout = this.cell.Layout();
            var items = layout.GetItemList();
            if (items != null && items.Count > 0)
            {
                // The layout must run before BaseX, BaseY, IsValid and TotalHeight are read below,
                // since they are used as its results.
                layout.LayoutItems();
                this.GetLayer().Put((ushort) 320, DefaultKey.Integer, 0);
                this.GetLayer().Put((ushort) 321, DefaultKey.Integer, 0);
                this.GetLayer().Put((ushort) 322, DefaultKey.Integer, (int) layout.BaseX);
                this.GetLayer().Put((ushort) 323, DefaultKey.Integer, (int) layout.BaseY);
                this.GetLayer().Put((ushort) 324, DefaultKey.Integer, 4);

                // Collects each point once: a MoveTo's point only when it is a glyph's first
                // segment, a line's end point, and a curve's three following points. This matches
                // the way BuildPoints reuses the previous point as each segment's start.
                var points = new ArrayList();
                for (var index = 0; index < items.Count; ++index)
                {
                    var glyph = (Glyph) items[index];
                    for (var part = 0; part < glyph.GetSegments().Count; ++part)
                    {
                        var segment = (ParsedFormula) glyph.GetSegments()[part];
                        switch (segment.Owner())
                        {
                            case FormulaOwner.LineTo:
                                points.Add((Point) segment.Tokens()[1]);
                                break;
                            case FormulaOwner.CurveTo:
                                points.Add((Point) segment.Tokens()[1]);
                                points.Add((Point) segment.Tokens()[2]);
                                points.Add((Point) segment.Tokens()[3]);
                                break;
                            case FormulaOwner.MoveTo:
                                // A MoveTo that is not first in its glyph adds no point, so
                                // BuildPoints reads it from the point that is already current.
                                if (part == 0)
                                    points.Add((Point) segment.Tokens()[0]);
                                break;
                        }
                    }
                }

                // buffer and offset are reused for the segment array after the point array has
                // been stored.
                byte[] buffer;
                int offset;
                if (points.Count > 0)
                {
                    // Short form takes 4 bytes per point, long form 8; five points give 26 or 46
                    // bytes including the 6-byte header.
                    if (layout.IsValid)
                        buffer = new byte[4 * points.Count + 6];
                    else
                        buffer = new byte[8 * points.Count + 6];
                    // The point count is written twice as its first two bytes; BuildPoints reads
                    // only the first copy.
                    Array.Copy(BitConverter.GetBytes(points.Count), 0, buffer, 0, 2);
                    Array.Copy(BitConverter.GetBytes(points.Count), 0, buffer, 2, 2);
                    if (layout.IsValid)
                    {
                        // Marker that BuildPoints checks to choose 2-byte coordinates; the long
                        // form stores 8 here instead.
                        buffer[4] = (byte) 240;
                        buffer[5] = (byte) 255;
                    }
                    else
                        Array.Copy(BitConverter.GetBytes(8), 0, buffer, 4, 2);

                    offset = 6;
                    for (var index = 0; index < points.Count; ++index)
                    {
                        var point = (Point) points[index];
                        if (layout.IsValid)
                        {
                            Array.Copy(BitConverter.GetBytes(point.X), 0, buffer, offset, 2);
                            Array.Copy(BitConverter.GetBytes(point.Y), 0, buffer, offset + 2, 2);
                            offset += 4;
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes(point.X), 0, buffer, offset, 4);
                            Array.Copy(BitConverter.GetBytes(point.Y), 0, buffer, offset + 4, 4);
                            offset += 8;
                        }
                    }

                    this.GetLayer().Put((ushort) 49477, DefaultKey.Binary, buffer);
                }

                // TotalHeight is taken as the byte size of the segment codes, giving TotalHeight /
                // 2 two-byte codes after the 6-byte header.
                buffer = new byte[layout.TotalHeight + 6];
                var segmentCount = layout.TotalHeight / 2;
                Array.Copy(BitConverter.GetBytes(segmentCount), 0, buffer, 0, 2);
                Array.Copy(BitConverter.GetBytes(segmentCount), 0, buffer, 2, 2);
                Array.Copy(BitConverter.GetBytes(2), 0, buffer, 4, 2);
                offset = 6;
                for (var index = 0; index < items.Count; ++index)
                {
                    var glyph = (Glyph) items[index];
                    for (var part = 0; part < glyph.GetSegments().Count; ++part)
                    {
                        var segment = (ParsedFormula) glyph.GetSegments()[part];
                        var count = 0;
                        // The kind goes into the top three bits and the repeat count into the low
                        // bits, the reverse of the split done in BuildPoints.
                        var type = ErrorConverter.Convert(segment.Owner());
                        switch (segment.Owner())
                        {
                            case FormulaOwner.LineTo:
                            case FormulaOwner.CurveTo:
                            case FormulaOwner.Close:
                                count = 1;
                                break;
                        }

                        // Lines, curves and closes carry a repeat of 1; MoveTo and End carry 0. A
                        // type of 1 with count 1 gives 8193.
                        Array.Copy(BitConverter.GetBytes((type << 13) + count), 0, buffer, offset, 2);
                        offset += 2;
                        // Escape codes follow the glyph's MoveTo, which is why BuildPoints applies
                        // Hidden and Stroked to the glyph under construction.
                        if (segment.Owner() == FormulaOwner.MoveTo)
                        {
                            // Byte 170 in the high position reads back with low bits 10, which
                            // BuildPoints turns into Hidden.
                            if (glyph.Alignment == ShapeAlignment.Hidden)
                            {
                                buffer[offset++] = (byte) 0;
                                buffer[offset++] = (byte) 170;
                            }

                            if (!glyph.Stroked)
                            {
                                buffer[offset++] = (byte) 0;
                                buffer[offset++] = (byte) 171;
                            }
                        }
                    }
                }

                this.GetLayer().Put((ushort) 49478, DefaultKey.Binary, buffer);
            }
        }

        // The fill is written even when no path was encoded above.
        this.WriteFill();
    }

    /// <summary>
    /// Put by WriteFill before any fill-kind branch, once a cell cache exists.
    /// </summary>
    private void WriteDefaults()
    {
        this.GetLayer().Put((ushort) 384, (ushort) 447);
        this.GetLayer().Put((ushort) 385, DefaultKey.Integer, 134217793);
    }

    /// <summary>
    /// Translates the cell's cached fill format into calls on the cell handle. Each fill kind
    /// returns from its own branch, and gradients fall through to the long sequence at the end. A
    /// missing cache writes nothing, not even the defaults.
    /// </summary>
    private void WriteFill()
    {
        var format = this.cell.GetCellCache();
        if (format == null)
            return;
        // The defaults are written before the kind checks, so they are present even when a branch
        // returns early without output.
        this.WriteDefaults();
        var target = this.cell.GetCellHandle();

        // Automatic fill writes a solid shade from the cell's own fore color, resolved against its
        // format; with no fill or fore color it stops after the defaults.
        if (format.Kind() == ColorKind.Automatic)
        {
            if (this.cell.Fill == null || this.cell.Fill.ForeColor == null)
                return;
            target.Fill(PrintScaleKind.Solid);
            target.Shade(this.cell.Fill.ForeColor.Value.ResolveColor(this.cell.GetFormat()));
            return;
        }

        // No fill is only a layer property; the handle is not touched.
        if (format.Kind() == ColorKind.NoFill)
        {
            this.GetLayer().Put((ushort) 447, DefaultKey.Integer, 1048576);
            return;
        }

        // Pattern fill is written as solid with the fore color followed by the back color.
        if (format.Kind() == ColorKind.Pattern)
        {
            target.Fill(PrintScaleKind.Solid);
            target.Shade(format.AlignmentPart().GetForeColor());
            target.Shade(format.AlignmentPart().GetBackColor());
            return;
        }

        // Picture fill is skipped when ByteSignatures.Fill returns null for the pattern. Otherwise
        // the pattern bytes, both colors, scale and opacity are written.
        if (format.Kind() == ColorKind.Picture)
        {
            var picture = ByteSignatures.Fill(format.BorderPart().GetPattern());
            if (picture == null)
                return;
            target.Fill(PrintScaleKind.Pattern);
            target.Blip(picture);
            target.Shade(format.BorderPart().GetForeColor());
            target.Shade(format.BorderPart().GetBackColor());
            target.Fill(format.BorderPart().GetScale());
            // Stores opacity as 1 minus transparency, so a transparency of 0.25 is written as
            // 0.75.
            target.Data(1d - format.BorderPart().GetTransparency());
            return;
        }

        // User-defined textures are written with Picture kind and others with Texture kind; both
        // pass the data bytes when present and then the fraction.
        if (format.Kind() == ColorKind.Texture)
        {
            var texture = format.FontPart();
            if (texture.GetKind() == CodePageKind.UserDefined)
                target.Fill(PrintScaleKind.Picture);
            else
                target.Fill(PrintScaleKind.Texture);
            if (texture.GetEncryptionData() != null)
                target.Blip(texture.GetEncryptionData().ToArray());
            target.Shade(texture.GetFraction());
            return;
        }

        if (format.Kind() != ColorKind.Gradient)
            return;

        var gradient = format.NumberPart();
        byte[] stops = null;
        if (gradient.Render() == FrameKind.Preset)
        {
            if (gradient.Mode() == LayoutMode.Custom)
            {
                var entries = gradient.Stops();
                // Custom preset stops take 8 bytes each after a 6-byte header that holds the count
                // twice and 8 at byte 4.
                stops = new byte[entries.Count * 8 + 6];
                Array.Copy(BitConverter.GetBytes((ushort) entries.Count), 0, stops, 0, 2);
                Array.Copy(BitConverter.GetBytes((ushort) entries.Count), 0, stops, 2, 2);
                stops[4] = (byte) 8;
                var offset = 6;
                for (var index = 0; index < entries.Count; ++index)
                {
                    ColorEntry entry = entries[index];
                    var color = entry.Color.ResolveColor(this.cell.GetFormat());
                    stops[offset] = color.R;
                    stops[offset + 1] = color.G;
                    stops[offset + 2] = color.B;
                    // The position divided by 100 is split into a whole part and a 16-bit
                    // fraction. A position of 50 gives whole 0 and fraction 32768; 150 gives whole
                    // 1 and fraction 32768.
                    var whole = (int) (entry.Position() / 100d);
                    Array.Copy(BitConverter.GetBytes((ushort) ((entry.Position() / 100d - whole) * 65536d)), 0, stops,
                        offset + 4, 2);
                    Array.Copy(BitConverter.GetBytes((ushort) whole), 0, stops, offset + 6, 2);
                    offset += 8;
                }
            }
            else
            {
                // Non-custom presets take fixed stop bytes from ByteSignatures.Shade for the mode;
                // these may be null, in which case no stop data is written.
                stops = ByteSignatures.Shade(gradient.Mode());
            }
        }

        if (stops != null)
            target.Data(stops);

        // The mode picks the shade kind: FromCenter and FromCorner have their own kinds, and every
        // other mode uses ShadeScale.
        switch (gradient.CurrentColorMode())
        {
            case ColorMode2.FromCenter:
                target.Fill(PrintScaleKind.ShadeShape);
                break;
            case ColorMode2.FromCorner:
                target.Fill(PrintScaleKind.ShadeCenter);
                break;
            default:
                target.Fill(PrintScaleKind.ShadeScale);
                break;
        }

        // Only one-color and two-color gradients write a start color; presets rely on the stop
        // data.
        switch (gradient.Render())
        {
            case FrameKind.OneColor:
            case FrameKind.TwoColor:
                target.Shade(gradient.StartColor());
                break;
        }

        switch (gradient.Render())
        {
            case FrameKind.OneColor:
                var ratio = this.EncodeRatio(gradient.Ratio());
                // Packs EncodeRatio's two bytes into one value. A ratio of 0.25 gives bytes 1 and
                // 128, so focus is 268435456 + 128·65536 + 1·256 + 240 = 276824560.
                var focus = 268435456 + (ratio[1] << 16) + (ratio[0] << 8) + 240;
                target.Focus(focus);
                break;
            case FrameKind.TwoColor:
                target.Fill(gradient.EndColor());
                break;
        }

        // Angle is written only for Horizontal, Vertical and DiagonalDown; other modes leave it
        // unset.
        switch (gradient.CurrentColorMode())
        {
            case ColorMode2.Horizontal:
                target.Shade(-45f);
                break;
            case ColorMode2.Vertical:
                target.Shade(-135f);
                break;
            case ColorMode2.DiagonalDown:
                target.Shade(90f);
                break;
        }

        // Level picks a fill value per mode. Horizontal and DiagonalUp presets order the levels
        // differently from the default branch, and levels without a case write nothing.
        var level = gradient.Level();
        switch (gradient.CurrentColorMode())
        {
            case ColorMode2.Horizontal:
                if (level == 2)
                    target.Fill(1f);
                else if (level == 3)
                    target.Fill(4.294967e+07f);
                else if (level == 4)
                    target.Fill(0.5f);
                break;
            case ColorMode2.FromCorner:
                target.Fill(1f);
                break;
            case ColorMode2.DiagonalUp:
                if (gradient.Render() == FrameKind.Preset)
                {
                    if (level == 1)
                        target.Fill(1f);
                    else if (level == 3)
                        target.Fill(0.5f);
                    else if (level == 4)
                        target.Fill(4.294967e+07f);
                }
                else
                {
                    if (level == 1)
                        target.Fill(1f);
                    else if (level == 3)
                        target.Fill(4.294967e+07f);
                    else if (level == 4)
                        target.Fill(0.5f);
                }

                break;
            default:
                if (level == 1)
                    target.Fill(1f);
                else if (level == 3)
                    target.Fill(4.294967e+07f);
                else if (level == 4)
                    target.Fill(0.5f);
                break;
        }

        // The next four blocks write 32768 for FromCenter. For FromCorner they write 65536 only
        // for some levels: levels 2 and 4 for Data and FlagsB, levels 3 and 4 for FlagsA and
        // FlagsC.
        if (gradient.CurrentColorMode() == ColorMode2.FromCenter)
            target.Data(32768);
        else if (gradient.CurrentColorMode() == ColorMode2.FromCorner && (gradient.Level() == 2 || gradient.Level() == 4))
            target.Data(65536);

        if (gradient.CurrentColorMode() == ColorMode2.FromCenter)
            target.FlagsA(32768);
        else if (gradient.CurrentColorMode() == ColorMode2.FromCorner && (gradient.Level() == 3 || gradient.Level() == 4))
            target.FlagsA(65536);

        if (gradient.CurrentColorMode() == ColorMode2.FromCenter)
            target.FlagsB(32768);
        else if (gradient.CurrentColorMode() == ColorMode2.FromCorner && (gradient.Level() == 2 || gradient.Level() == 4))
            target.FlagsB(65536);

        if (gradient.CurrentColorMode() == ColorMode2.FromCenter)
            target.FlagsC(32768);
        else if (gradient.CurrentColorMode() == ColorMode2.FromCorner && (gradient.Level() == 3 || gradient.Level() == 4))
            target.FlagsC(65536);

        // Final per-render value; a render kind outside these three cases writes nothing here.
        switch (gradient.Render())
        {
            case FrameKind.OneColor:
                target.Fill(1073741835);
                break;
            case FrameKind.Preset:
                target.Fill(0);
                break;
            case FrameKind.TwoColor:
                target.Fill(1073741827);
                break;
        }
    }

    /// <summary>
    /// Turns a ratio into a side byte and a magnitude byte. Below 0.5 the side is 1 and the
    /// magnitude is ratio·512, so 0.25 gives 128. Exactly 0.5 gives 1, 255. Above 0.5 the side is 2
    /// and the magnitude is (1 − ratio)·512, so 0.75 gives 2, 128.
    /// </summary>
    private byte[] EncodeRatio(double ratio)
    {
        var bytes = new byte[2];
        // Ratios below zero make the cast result depend on the runtime's conversion of negative
        // doubles to byte.
        if (ratio < 0.5)
        {
            bytes[0] = (byte) 1;
            bytes[1] = (byte) (ratio * 512.0);
        }
        else if (ratio == 0.5)
        {
            bytes[0] = (byte) 1;
            bytes[1] = (byte) 255;
        }
        else
        {
            bytes[0] = (byte) 2;
            bytes[1] = (byte) ((1.0 - ratio) * 512.0);
        }

        return bytes;
    }

    /// <summary>
    /// Writes this writer's blocks at offset and returns the offset just past the last byte. Parts
    /// are written in the order ComputeSize counts them. The buffer needs room for ComputeSize()
    /// plus the 8-byte leading header.
    /// </summary>
    internal int WriteBlocks(byte[] buffer, int offset, RectangleBounds bounds)
    {
        // Bytes 0–3 form the leading header and bytes 4–7 the content size; byte 1 is left as the
        // buffer already holds it.
        buffer[offset] = (byte) 15;
        buffer[offset + 2] = (byte) 4;
        buffer[offset + 3] = (byte) 240;
        // The stored size excludes these 8 header bytes, since ComputeSize counts only what
        // follows.
        Array.Copy(BitConverter.GetBytes(this.ComputeSize()), 0, buffer, offset + 4, 4);
        offset += 8;
        // Eight header bytes plus four 4-byte bounds fields, matching the 24 that ComputeSize adds
        // for an empty cell.
        if (this.cell.IsEmpty())
        {
            buffer[offset] = (byte) 1;
            buffer[offset + 2] = (byte) 9;
            buffer[offset + 3] = (byte) 240;
            buffer[offset + 4] = (byte) 16;
            offset += 8;
            Array.Copy(BitConverter.GetBytes(bounds.Left), 0, buffer, offset, 4);
            Array.Copy(BitConverter.GetBytes(bounds.Right), 0, buffer, offset + 4, 4);
            Array.Copy(BitConverter.GetBytes(bounds.Top + bounds.Left), 0, buffer, offset + 8, 4);
            Array.Copy(BitConverter.GetBytes(bounds.Bottom + bounds.Right), 0, buffer, offset + 12, 4);
            offset += 16;
        }

        // Header payload is Width then OptionFlags, 4 bytes each, after an 8-byte block header.
        if (this.header != null)
        {
            // The low bits hold 2 and the rotation sits from bit 4 up, so a rotation of 3 gives
            // 50.
            var flags = (ushort) (2 | this.GetHeader().Rotation << 4);
            Array.Copy(BitConverter.GetBytes(flags), 0, buffer, offset, 2);
            buffer[offset + 2] = (byte) 10;
            buffer[offset + 3] = (byte) 240;
            buffer[offset + 4] = (byte) 8;
            offset += 8;
            Array.Copy(BitConverter.GetBytes(this.GetHeader().Width), 0, buffer, offset, 4);
            Array.Copy(BitConverter.GetBytes(this.GetHeader().OptionFlags), 0, buffer, offset + 4, 4);
            offset += 8;
        }

        // Each table's Put writes its own block and returns the number of bytes used; the final
        // argument is false for the layer and true for the overlay.
        if (this.layer != null)
            offset += this.GetLayer().Put(this.cell, buffer, offset, false);
        if (this.overlay != null && this.overlay.GetCount() > 0)
            offset += this.overlay.Put(this.cell, buffer, offset, true);

        // Chunks are written last, back to back with no headers, at the lengths ComputeSize
        // summed.
        if (this.chunks != null)
        {
            var enumerator = this.chunks.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    var chunk = (byte[]) enumerator.Current;
                    Array.Copy(chunk, 0, buffer, offset, chunk.Length);
                    offset += chunk.Length;
                }
            }
            finally
            {
                if (enumerator is IDisposable)
                    (enumerator as IDisposable).Dispose();
            }
        }

        // The caller continues writing from this offset, for example into the next writer's
        // blocks.
        return offset;
    }
}
