/*
 * Holds the parts of one drawing object's binary record (a fixed-layout buffer block, a primary
 * and a secondary property set, a row table and raw byte chunks) and writes them into a byte
 * array. BuildChunks turns the host's path list into two packed array properties in the primary
 * set, one of points and one of segments, and then refreshes the fill properties; ParseChunks
 * reads those two properties back into path collections. WriteTo stores ComputeLength's result in
 * its header before writing the parts that follow. The property sets and the table are created on
 * first access, so calling the getters or ComputeLength can add state.
 */
using System;
using System.Drawing;
using System.Collections;           // for array list

internal partial class ModelSerializer {
    /// <summary>
    /// Owner of this serializer; its flags decide which optional parts ComputeLength counts and
    /// WriteTo emits.
    /// </summary>
    private DrawingObject host;
    private ChartWriter settings;
    private BorderFormat2 buffer;
    /// <summary>
    /// Serialized without the extra flag in WriteTo; BuildChunks and WriteFillProperties write into
    /// it.
    /// </summary>
    private PropertySet2 primary;
    private RowFormat table;
    /// <summary>
    /// Serialized with the extra flag in WriteTo, and only when it holds at least one entry.
    /// </summary>
    private PropertySet2 secondary;
    /// <summary>
    /// Raw byte blocks appended unchanged after the property sets; null until Chunks() or
    /// CopyChunksFrom creates the list.
    /// </summary>
    private ArrayList chunks;

    // CONSTRUCTOR
    internal ModelSerializer(DrawingObject parent, ChartWriter drawing) {
        host = parent;
        settings = drawing;
        // The buffer is created here and never reassigned, so the null checks on it elsewhere find
        // it present.
        buffer = new BorderFormat2(parent.Mode(), 0x401, 2560);
    }
    internal DrawingObject Host() {
        return host;
    }
    /// <summary>
    /// Creates the list on first call, so callers can add to it without a null check.
    /// </summary>
    internal ArrayList Chunks() {
        if (chunks == null) {
            chunks = new ArrayList();
        }
        return chunks;
    }

    /// <summary>
    /// Copies each part that the source holds, creating the matching part here when needed. Parts
    /// the source lacks are left as they are here, not cleared.
    /// </summary>
    internal void CopyChunksFrom(ModelSerializer source) {
        if (source.primary != null) {
            Primary().CopyFrom(source.Primary());
        }
        if (source.secondary != null) {
            Secondary().CopyFrom(source.secondary);
        }
        if (source.table != null) {
            Table().CopyFrom(source.Table());
        }
        if (source.buffer != null) {
            Buffer().CopyFrom(source.buffer);
        }
        // Each chunk is copied into a new array so the two serializers share no buffers; an empty
        // or null source list leaves this list unchanged.
        if (source.chunks != null) {
            if (source.chunks.Count > 0) {
                chunks = new ArrayList();
                foreach (byte[] chunk in source.chunks) {
                    byte[] copy = new byte[chunk.Length];
                    Array.Copy(chunk, 0, copy, 0, copy.Length);
                    chunks.Add(copy);
                }
            }
        }
    }

    internal PropertySet2 Primary() {
        if (primary == null) {
            primary = new PropertySet2(this);
        }
        return primary;
    }
    /// <summary>
    /// Unlike Secondary(), returns null when no secondary set exists and does not create one.
    /// </summary>
    internal PropertySet2 CurrentSecondary() {
        return secondary;
    }
    internal void ClearSecondary() {
        secondary = null;
    }
    /// <summary>
    /// Creates an empty set on first call; ComputeLength and WriteTo still skip it while it has no
    /// entries.
    /// </summary>
    internal PropertySet2 Secondary() {
        if (secondary == null) {
            secondary = new PropertySet2(this);
        }
        return secondary;
    }
    internal ChartWriter Settings() {
        return settings;
    }
    /// <summary>
    /// Created on first use; ComputeLength calls this when the host is not visible in the sheet,
    /// which creates an empty table.
    /// </summary>
    internal RowFormat Table() {
        if (table == null) {
            table = new RowFormat(this);
        }
        return table;
    }
    internal void SetTable(RowFormat value) {
        table = value;
    }
    internal BorderFormat2 Buffer() {
        return buffer;
    }

    /// <summary>
    /// Adds the size of each present part plus 8 bytes for that part's header; the result is the
    /// body length WriteTo puts in its own header. Example: buffer ItemSize 8, primary size 30,
    /// nothing else present and the host visible in the sheet gives 16 + 38 = 54.
    /// </summary>
    internal int ComputeLength() {
        int length = 0;
        if (buffer != null) {
            length = length + Buffer().ItemSize + 8;
        }
        // Calls Table(), so an absent table is created before its size is read.
        if (!host.IsVisibleInSheet()) {
            length = length + Table().CalculateSize() + 8;
        }
        if (primary != null) {
            length = length + Primary().SerializedSize() + 8;
        }
        if (secondary != null) {
            if (secondary.Count() > 0) {
                length = length + secondary.SerializedSize() + 8;
            }
        }
        // 8 header bytes plus the 16 anchor bytes WriteTo writes for a hyperlink.
        if (host.HasHyperlink()) {
            length = length + 24;
        }
        if (host.HasExtraData()) {
            length = length + 8;
        }
        // Chunks carry their own headers, so only their raw lengths are added.
        if (chunks != null) {
            foreach (byte[] chunk in chunks) {
                length = length + chunk.Length;
            }
        }
        return length;
    }

    /// <summary>
    /// Rebuilds path collections from the two packed properties BuildChunks writes. Returns null
    /// when the segment property is missing, otherwise a list with one EntryCollection per End
    /// segment; segments after the last End are dropped.
    /// </summary>
    internal ArrayList ParseChunks() {
        PropertyRecord3 vertices = Primary().GetEntry(0xc145);
        PropertyRecord3 segments = Primary().GetEntry(0xc146);

        if (segments == null) {
            return null;
        }

        ArrayList result = new ArrayList();
        ArrayList points = new ArrayList();
        byte[] data;

        if (vertices != null) {
            data = (byte[]) vertices.GetValue();
            // Both arrays share the layout BuildChunks writes: count at byte 0, element size or
            // flag at bytes 4 and 5, elements from byte 6.
            int pointCount = BitConverter.ToUInt16(data, 0);
            bool shortPoints = false;
            // The 0xF0 0xFF marker selects 4-byte points (two Int16); anything else is read as
            // 8-byte points (two Int32). Example: 3 short points start at bytes 6, 10 and 14.
            if (data[4] == 0xF0 && data[5] == 0xFF) {
                shortPoints = true;
            }
            int pointPos = 6;
            for (int i = 0; i < pointCount; i++) {
                if (shortPoints) {
                    points.Add(new Point(BitConverter.ToInt16(data, pointPos), BitConverter.ToInt16(data, pointPos + 2)));
                    pointPos += 4;
                } else {
                    points.Add(new Point(BitConverter.ToInt32(data, pointPos), BitConverter.ToInt32(data, pointPos + 4)));
                    pointPos += 8;
                }
            }
        }

        data = (byte[]) segments.GetValue();
        int segmentCount = BitConverter.ToUInt16(data, 0);
        // Each segment is one two-byte little-endian entry starting at byte 6.
        int pos = 6;
        int pointIndex = 0;
        EntryCollection entries = new EntryCollection();
        for (int x = 0; x < segmentCount; x++) {
            // The top three bits of the 16-bit entry select the kind and the low 13 bits hold the
            // count. Example: bytes 0x01, 0x20 give kind code 1 and count 1.
            CategoryKind kind = CodeConverter.IntToShape((data[pos + 1] & 0xE0) >> 5);
            if (kind != CategoryKind.Unknown) {
                int count = ((data[pos + 1] & 0x1F) << 8) + data[pos];
                ItemHolder2 item;
                switch (kind) {
                    case CategoryKind.Line: {
                            for (int k = 0; k < count; k++) {
                                // A line needs the current point and the next one; when the points
                                // run out the result gathered so far is cleared.
                                if (pointIndex + 1 > points.Count - 1) {
                                    result.Clear();
                                    break;
                                }
                                item = new ItemHolder2(CategoryKind.Line);
                                // The index advances by one per line, so a line's end point
                                // becomes the start of the next segment.
                                item.Items().Add(points[pointIndex++]);
                                item.Items().Add(points[pointIndex]);
                                entries.AddEntry(item);
                            }
                            break;
                        }
                    case CategoryKind.Curve: {
                            for (int k = 0; k < count; k++) {
                                // A curve reads four points but advances the index only by three,
                                // so its last point is shared with the next segment.
                                if (pointIndex + 3 > points.Count - 1) {
                                    result.Clear();
                                    break;
                                }
                                item = new ItemHolder2(CategoryKind.Curve);
                                item.Items().Add(points[pointIndex++]);
                                item.Items().Add(points[pointIndex++]);
                                item.Items().Add(points[pointIndex++]);
                                item.Items().Add(points[pointIndex]);
                                entries.AddEntry(item);
                            }
                            break;
                        }
                    // Records the current point without advancing the index; the segment that
                    // follows starts from the same point.
                    case CategoryKind.MoveTo: {
                            item = new ItemHolder2(CategoryKind.MoveTo);
                            item.Items().Add(points[pointIndex]);
                            entries.AddEntry(item);
                            break;
                        }
                    case CategoryKind.Close: {
                            item = new ItemHolder2(CategoryKind.Close);
                            entries.AddEntry(item);
                            break;
                        }
                    // Ends the current path: the index skips one point, the collection joins the
                    // result and a new one collects the next path.
                    case CategoryKind.End: {
                            item = new ItemHolder2(CategoryKind.End);
                            entries.AddEntry(item);
                            pointIndex++;
                            result.Add(entries);
                            entries = new EntryCollection();
                            break;
                        }
                    // The low five bits give the escape code; only 10 and 11 change the current
                    // path's flags, and other codes are ignored.
                    case CategoryKind.Escape: {
                            int code = data[pos + 1] & 0x1F;
                            if (code == 10) {
                                entries.kind = AlignmentKind2.None;
                                entries.isEnabled = false;
                            } else if (code == 11) {
                                entries.isActive = false;
                                entries.isEnabled = false;
                            }
                            break;
                        }
                }
            }
            // Advances by one entry even for unknown kinds, so an unrecognised entry is skipped,
            // not fatal.
            pos = pos + 2;
        }
        return result;
    }

    /// <summary>
    /// Writes the host's paths as the point and segment properties that ParseChunks reads, only
    /// when the host's options are zero and it has at least one path; fill properties are rewritten
    /// in every case.
    /// </summary>
    internal void BuildChunks() {
        if (host.Options() == 0) {
            BoundsTracker tracker = host.Helper();
            ArrayList paths = tracker.CurrentItems();
            if (paths != null && paths.Count > 0) {
                tracker.UpdateExtents();
                // Properties 320 to 324 get fixed values and the tracker's extents; UpdateExtents
                // runs first so MaxX and MaxY are current.
                Primary().Set(320, PropertyKind.Integer, 0);
                Primary().Set(321, PropertyKind.Integer, 0);
                Primary().Set(322, PropertyKind.Integer, (int) tracker.MaxX);
                Primary().Set(323, PropertyKind.Integer, (int) tracker.MaxY);
                Primary().Set(324, PropertyKind.Integer, 4);

                ArrayList points = new ArrayList();
                // Points are collected in path order: lines add their end point, curves their
                // three later points, and a MoveTo only when it opens its path, matching how
                // ParseChunks shares points between segments.
                for (int i = 0; i < paths.Count; i++) {
                    EntryCollection lineset = (EntryCollection) paths[i];
                    for (int j = 0; j < lineset.GetEntries().Count; j++) {
                        ItemHolder2 item = (ItemHolder2) lineset.GetEntries()[j];
                        switch (item.Owner) {
                            case CategoryKind.Line:
                                points.Add(item.Items()[1]);
                                break;
                            case CategoryKind.Curve:
                                points.Add(item.Items()[1]);
                                points.Add(item.Items()[2]);
                                points.Add(item.Items()[3]);
                                break;
                            case CategoryKind.MoveTo:
                                if (j == 0) {
                                    points.Add(item.Items()[0]);
                                }
                                break;
                        }
                    }
                }

                byte[] data;
                int pos;
                // With no points, no point property is written, so an earlier value in the primary
                // set stays in place.
                if (points.Count > 0) {
                    if (tracker.IsValid) {
                        data = new byte[4 * points.Count + 6];
                    } else {
                        data = new byte[8 * points.Count + 6];
                    }

                    // The count goes into both bytes 0 to 1 and 2 to 3; only the low two bytes are
                    // kept, so counts above 65535 wrap.
                    Array.Copy(BitConverter.GetBytes(points.Count), 0, data, 0, 2);
                    Array.Copy(BitConverter.GetBytes(points.Count), 0, data, 2, 2);
                    // IsValid selects the short layout: the 0xF0 0xFF marker and two Int16 per
                    // point, else element size 8 and two Int32. Example: 3 points give 4*3+6 = 18
                    // bytes short or 8*3+6 = 30 long.
                    if (tracker.IsValid) {
                        data[4] = 0xF0;
                        data[5] = 0xFF;
                    } else {
                        Array.Copy(BitConverter.GetBytes(8), 0, data, 4, 2);
                    }

                    pos = 6;
                    for (int k = 0; k < points.Count; k++) {
                        Point point = (Point) points[k];
                        if (tracker.IsValid) {
                            Array.Copy(BitConverter.GetBytes(point.X), 0, data, pos, 2);
                            Array.Copy(BitConverter.GetBytes(point.Y), 0, data, pos + 2, 2);
                            pos = pos + 4;
                        } else {
                            Array.Copy(BitConverter.GetBytes(point.X), 0, data, pos, 4);
                            Array.Copy(BitConverter.GetBytes(point.Y), 0, data, pos + 4, 4);
                            pos = pos + 8;
                        }
                    }
                    Primary().Set(0xc145, PropertyKind.ComplexArray, data);
                }

                // The buffer size depends on TotalLength counting every two-byte entry written
                // below, escape entries included; the segment count is that length halved.
                data = new byte[tracker.TotalLength() + 6];
                int segmentCount = tracker.TotalLength() / 2;
                Array.Copy(BitConverter.GetBytes(segmentCount), 0, data, 0, 2);
                Array.Copy(BitConverter.GetBytes(segmentCount), 0, data, 2, 2);
                Array.Copy(BitConverter.GetBytes(2), 0, data, 4, 2);

                pos = 6;
                for (int y = 0; y < paths.Count; y++) {
                    EntryCollection lineset = (EntryCollection) paths[y];
                    for (int x = 0; x < lineset.GetEntries().Count; x++) {
                        ItemHolder2 item = (ItemHolder2) lineset.GetEntries()[x];
                        int count = 0;
                        // The kind code goes into the top three bits and the count into the low
                        // ones, the inverse of ParseChunks. Example: code 1 with count 1 gives
                        // 0x2001, written as bytes 0x01, 0x20.
                        int type = CodeConverter.ShapeToInt(item.Owner);
                        switch (item.Owner) {
                            case CategoryKind.Line:
                            case CategoryKind.Curve:
                            case CategoryKind.Close:
                                count = 1;
                                break;
                        }
                        Array.Copy(BitConverter.GetBytes((type << 13) + count), 0, data, pos, 2);
                        pos = pos + 2;

                        // After a MoveTo, escape entries carry the path's flags: 0xAA has low five
                        // bits 10 and 0xAB has 11, the codes ParseChunks checks in its Escape
                        // case.
                        if (item.Owner == CategoryKind.MoveTo) {
                            if (lineset.kind == AlignmentKind2.None) {
                                data[pos++] = 0;
                                data[pos++] = 0xAA;
                            }
                            if (!lineset.isActive) {
                                data[pos++] = 0;
                                data[pos++] = 0xAB;
                            }
                        }
                    }
                }
                Primary().Set(0xc146, PropertyKind.ComplexArray, data);
            }
        }
        // Runs even when no path data was written, so fill properties follow the current drawing
        // format.
        WriteFillProperties();
    }

    /// <summary>
    /// Clears properties 384 to 447 so that no value from an earlier fill survives, then sets 385
    /// to a fixed value.
    /// </summary>
    private void ResetFillProperties() {
        Primary().RemoveRange(384, 447);
        Primary().Set(385, PropertyKind.Integer, 0x08000041);
    }

    /// <summary>
    /// Reads the host's current drawing format and rewrites the fill in the primary set; with no
    /// format it returns before the reset, so existing fill properties stay.
    /// </summary>
    private void WriteFillProperties() {
        CellFormat2 format = host.CurrentDrawing();
        if (format == null) {
            return;
        }

        ResetFillProperties();
        ColorCodes fill = host.Context2();

        // Automatic fill takes a solid colour from the layout's top data when present; without one
        // only the reset values remain.
        if (format.GetMode() == FillKind.Automatic) {
            if (host.Layout() != null && host.Layout().Top != null) {
                fill.hlw(PrintScaleKind.Solid);
                fill.hly(host.Layout().Top.Data.ResolveColor(host.GetColumnInfo().rgl()));
            }
            return;
        }
        WriteFill(format, fill, Primary(), host.GetColumnInfo().rgl());
    }

    // The fill as fill style properties, for every mode but the automatic one (which takes the shape's layout colour);
    // the chart frame record NotifyPacket writes its fill with it too.
    internal static void WriteFill(CellFormat2 format, ColorCodes fill, PropertySet2 properties, Workbook2 book) {
        // Each mode pushes its values through the fill builder in a fixed order; modes not listed
        // here, Automatic among them, add nothing.
        switch (format.GetMode()) {
            case FillKind.None: {
                    properties.Set(447, PropertyKind.Integer, 0x100000);
                    break;
                }
            case FillKind.Solid: {
                    fill.hlw(PrintScaleKind.Solid);
                    fill.hly(format.GetFontHandler().ForegroundColor());
                    fill.hly(format.GetFontHandler().Opacity());
                    break;
                }
            // When no byte pattern is found for the pattern value, nothing is written for this
            // fill.
            case FillKind.Pattern: {
                    byte[] pattern = ColorCodes.hlw(format.GetAlignmentHandler().Pattern);
                    if (pattern != null) {
                        fill.hlw(PrintScaleKind.Pattern);
                        fill.hmb(pattern);
                        fill.hly(format.GetAlignmentHandler().ForegroundRgb);
                        fill.hly(format.GetAlignmentHandler().TintFactor);
                        fill.hlw(format.GetAlignmentHandler().BackgroundRgb);
                        // The shade factor is passed inverted. Example: 0.25 gives 0.75.
                        fill.hmg(1d - format.GetAlignmentHandler().ShadeFactor);
                    }
                    break;
                }
            case FillKind.Texture: {
                    WorkbookEncryption picture = format.GetBorderHandler();
                    if (picture.GetEncryptionType() == ChannelKind.Picture) {
                        fill.hlw(PrintScaleKind.Picture);
                    } else {
                        fill.hlw(PrintScaleKind.Texture);
                    }
                    if (picture.GetEncryptionHeader() != null) {
                        fill.hmb(picture.GetEncryptionHeader().SerializeRecord());
                    }
                    fill.hly(picture.GetSpinDiscount());
                    break;
                }
            // Builds preset stops, then the shade kind, colours, angle, per-variant values, four
            // side values by kind and a shape-dependent value, in that order.
            case FillKind.Gradient: {
                    GradientFill gradient = format.GetFillHandler();
                    byte[] stops = null;

                    if (gradient.Shape() == BindingMode.Preset) {
                        if (gradient.Mode() == BorderStyle5.Custom) {
                            DataPointCollection stopList = gradient.Stops();
                            // Custom stops use 8 bytes each after a 6-byte header with the count
                            // twice and element size 8 at byte 4; the fourth colour byte stays
                            // zero.
                            stops = new byte[stopList.Count * 8 + 6];

                            Array.Copy(BitConverter.GetBytes((ushort) stopList.Count), 0, stops, 0, 2);
                            Array.Copy(BitConverter.GetBytes((ushort) stopList.Count), 0, stops, 2, 2);
                            stops[4] = 0x08;

                            int pos = 6;
                            for (int n = 0; n < stopList.Count; n++) {
                                ColorTint stop = stopList.ampd(n);
                                Color color = stop.Styles.ResolveColor(book);
                                stops[pos] = color.R;
                                stops[pos + 1] = color.G;
                                stops[pos + 2] = color.B;

                                // The stop position divided by 100 is stored as 16.16 fixed point,
                                // fraction first. Example: 50 gives 0.5, so bytes 4 to 5 hold
                                // 32768 and bytes 6 to 7 hold 0; 100 gives fraction 0 and whole 1.
                                int whole = (int) (stop.GetSeconds() / 100d);
                                Array.Copy(BitConverter.GetBytes((ushort) ((stop.GetSeconds() / 100d - whole) * 65536d)), 0, stops, pos + 4, 2);
                                Array.Copy(BitConverter.GetBytes((ushort) whole), 0, stops, pos + 6, 2);

                                pos += 8;
                            }
                        } else {
                            stops = ColorCodes.hly(gradient.Mode());
                        }
                    }

                    if (stops != null) {
                        fill.hmg(stops);
                    }

                    // FromCenter and FromCorner each pick their own shade kind; every other kind
                    // uses ShadeScale.
                    switch (gradient.Kind()) {
                        case Orientation3.FromCenter:
                            fill.hlw(PrintScaleKind.ShadeShape);
                            break;
                        case Orientation3.FromCorner:
                            fill.hlw(PrintScaleKind.ShadeCenter);
                            break;
                        default:
                            fill.hlw(PrintScaleKind.ShadeScale);
                            break;
                    }

                    // Only one-colour and two-colour gradients set a start colour; preset
                    // gradients rely on the stops written above.
                    if (gradient.Shape() == BindingMode.OneColor || gradient.Shape() == BindingMode.TwoColor) {
                        fill.hly(gradient.GetStartColor());
                    }

                    if (gradient.Shape() == BindingMode.OneColor) {
                        byte[] tint = ToTintBytes(gradient.Weight());
                        // The tint bytes are packed into one integer. Example: weight 0.25 gives
                        // tint bytes 1 and 128, so 0x10000000 + (128 << 16) + (1 << 8) + 0xF0 =
                        // 0x108001F0.
                        int color = 0x10000000 + (tint[1] << 16) + (tint[0] << 8) + 0xF0;
                        fill.hme(color);
                    } else if (gradient.Shape() == BindingMode.TwoColor) {
                        fill.hlw(gradient.GetEndColor());
                    }

                    // Only the three diagonal and vertical kinds set an angle; others leave it
                    // unset.
                    switch (gradient.Kind()) {
                        case Orientation3.DiagonalUp:
                            fill.hly(-45f);
                            break;
                        case Orientation3.DiagonalDown:
                            fill.hly(-135f);
                            break;
                        case Orientation3.Vertical:
                            fill.hly(90f);
                            break;
                    }

                    // The variant value selects the value passed next; the mapping of variants 3
                    // and 4 differs between DiagonalUp, Horizontal presets and the other kinds,
                    // and FromCorner always passes 1.
                    int variant = gradient.Size();
                    switch (gradient.Kind()) {
                        case Orientation3.DiagonalUp: {
                                switch (variant) {
                                    case 2:
                                        fill.hlw(1f);
                                        break;
                                    case 3:
                                        fill.hlw(4.294967e+07f);
                                        break;
                                    case 4:
                                        fill.hlw(0.5f);
                                        break;
                                }
                                break;
                            }
                        case Orientation3.FromCorner: {
                                fill.hlw(1f);
                                break;
                            }
                        case Orientation3.Horizontal: {
                                if (gradient.Shape() == BindingMode.Preset) {
                                    switch (variant) {
                                        case 1:
                                            fill.hlw(1f);
                                            break;
                                        case 3:
                                            fill.hlw(0.5f);
                                            break;
                                        case 4:
                                            fill.hlw(4.294967e+07f);
                                            break;
                                    }
                                } else {
                                    switch (variant) {
                                        case 1:
                                            fill.hlw(1f);
                                            break;
                                        case 3:
                                            fill.hlw(4.294967e+07f);
                                            break;
                                        case 4:
                                            fill.hlw(0.5f);
                                            break;
                                    }
                                }
                                break;
                            }
                        default: {
                                switch (variant) {
                                    case 1:
                                        fill.hlw(1f);
                                        break;
                                    case 3:
                                        fill.hlw(4.294967e+07f);
                                        break;
                                    case 4:
                                        fill.hlw(0.5f);
                                        break;
                                }
                                break;
                            }
                    }

                    // FromCenter passes 32768 to each of the four calls below, half of the 65536
                    // FromCorner passes; FromCorner's variants 2 and 4 set the first and third
                    // calls and variants 3 and 4 the second and fourth.
                    if (gradient.Kind() == Orientation3.FromCenter) {
                        fill.hmg(32768);
                    } else if (gradient.Kind() == Orientation3.FromCorner && (variant == 2 || variant == 4)) {
                        fill.hmg(65536);
                    }

                    if (gradient.Kind() == Orientation3.FromCenter) {
                        fill.hmn(32768);
                    } else if (gradient.Kind() == Orientation3.FromCorner && (variant == 3 || variant == 4)) {
                        fill.hmn(65536);
                    }

                    if (gradient.Kind() == Orientation3.FromCenter) {
                        fill.hmp(32768);
                    } else if (gradient.Kind() == Orientation3.FromCorner && (variant == 2 || variant == 4)) {
                        fill.hmp(65536);
                    }

                    if (gradient.Kind() == Orientation3.FromCenter) {
                        fill.hmr(32768);
                    } else if (gradient.Kind() == Orientation3.FromCorner && (variant == 3 || variant == 4)) {
                        fill.hmr(65536);
                    }

                    // A gradient shape other than these three passes nothing here.
                    switch (gradient.Shape()) {
                        case BindingMode.OneColor:
                            fill.hlw(0x4000000B);
                            break;
                        case BindingMode.Preset:
                            fill.hlw(0);
                            break;
                        case BindingMode.TwoColor:
                            fill.hlw(0x40000003);
                            break;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Maps a weight to two bytes: below 0.5 gives 1 and weight*512, exactly 0.5 gives 1 and 255,
    /// above gives 2 and (1-weight)*512. Example: 0.25 gives 1 and 128; 0.75 gives 2 and 128.
    /// </summary>
    private static byte[] ToTintBytes(double value) {
        byte[] tmpReturn = new byte[2];

        if (value < 0.5) {
            tmpReturn[0] = 0x01;
            tmpReturn[1] = (byte) (value * 512);
        } else if (value == 0.5) {
            tmpReturn[0] = 0x01;
            tmpReturn[1] = 255;
        } else {
            tmpReturn[0] = 2;
            tmpReturn[1] = (byte) ((1 - value) * 512);
        }
        return tmpReturn;
    }

    /// <summary>
    /// Writes the record header, then the hyperlink anchor, buffer block, property sets and chunks
    /// in that order, and returns the offset just past the last byte. The target must have room for
    /// all of them from the given offset.
    /// </summary>
    internal int WriteTo(byte[] target, int offset, Insets2 anchor) {
        // Bytes 1 and 5 to 7 of the header are not written, so the target is expected to hold
        // zeros there.
        target[offset] = 0x0F;
        target[offset + 2] = 0x04;
        target[offset + 3] = 0xF0;

        // The body length from ComputeLength goes into bytes 4 to 7, then the offset moves past
        // the 8-byte header.
        Array.Copy(BitConverter.GetBytes(ComputeLength()), 0, target, offset + 4, 4);
        offset = offset + 8;

        if (host.HasHyperlink()) {
            target[offset] = 0x01;
            target[offset + 2] = 0x09;
            target[offset + 3] = 0xF0;
            target[offset + 4] = 0x10;
            offset = offset + 8;

            // The third and fourth values are sums of the anchor fields. Example: Left 10, Top 5
            // writes 10 and then 15.
            Array.Copy(BitConverter.GetBytes(anchor.Left), 0, target, offset, 4);
            Array.Copy(BitConverter.GetBytes(anchor.Right), 0, target, offset + 4, 4);
            Array.Copy(BitConverter.GetBytes(anchor.Top + anchor.Left), 0, target, offset + 8, 4);
            Array.Copy(BitConverter.GetBytes(anchor.Bottom + anchor.Right), 0, target, offset + 12, 4);

            offset = offset + 16;
        }

        if (buffer != null) {
            ushort tmpUIShort = 0x0002;
            // The rotation is shifted into bits 4 and up over the fixed low bits 0x0002. Example:
            // rotation 3 gives 0x0032.
            tmpUIShort = (ushort) (tmpUIShort | (ushort) (Buffer().Rotation << 4));

            Array.Copy(BitConverter.GetBytes(tmpUIShort), 0, target, offset, 2);

            target[offset + 2] = 0x0A;
            target[offset + 3] = 0xF0;

            target[offset + 4] = 0x08;
            offset = offset + 8;

            Array.Copy(BitConverter.GetBytes(Buffer().Width), 0, target, offset, 4);
            Array.Copy(BitConverter.GetBytes(Buffer().OptionFlags), 0, target, offset + 4, 4);
            offset = offset + 8;
        }

        // Serialize returns the byte count it wrote, which advances the offset.
        if (primary != null) {
            offset = offset + Primary().Serialize(host, target, offset, false);
        }

        // An empty secondary set is skipped, matching ComputeLength.
        if (secondary != null && secondary.Count() > 0) {
            offset = offset + secondary.Serialize(host, target, offset, true);
        }

        // Chunks are copied verbatim in list order.
        if (chunks != null) {
            foreach (byte[] chunk in chunks) {
                Array.Copy(chunk, 0, target, offset, chunk.Length);
                offset = offset + chunk.Length;
            }
        }
        return offset;
    }
}
