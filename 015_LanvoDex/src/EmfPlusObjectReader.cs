/// <summary>
/// Decodes EMF+ object records from a stream into drawing objects. ReadObject picks a reader by
/// object type, and each reader pulls its fields in the exact order they sit in the record. Every
/// reader shares one RecordReader, so each call advances the same stream position, and a field
/// skipped or read out of order shifts everything after it. Pens embed a brush, path-gradient
/// brushes embed a boundary path, and regions are trees read recursively. Counts are checked
/// against the bytes remaining, and any exception inside ReadObject yields null.
/// </summary>
internal class EmfPlusObjectReader
{
    private readonly ImageReader _objectTypeEmfPlusPen;
    private readonly PathRecordParser _objectTypeEmfPlusPath;
    private readonly RecordReader _reader;
    /// <summary>
    /// Supplies the unit conversion, uqp().upr, that turns pen widths and font sizes from their
    /// record units into the values used here.
    /// </summary>
    private readonly MetafileContext _resolver;

    public EmfPlusObjectReader(System.IO.Stream stream, MetafileContext resolver)
    {
        _resolver = resolver;
        _reader = new RecordReader(stream);
        // Both sub-readers are built on this same RecordReader and resolver, so their reads move
        // the position that this class's own reads depend on.
        _objectTypeEmfPlusPen = new ImageReader(_reader, _resolver);
        _objectTypeEmfPlusPath = new PathRecordParser(_reader, _resolver);
    }

    public object ReadObject(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusObjectType objectType, int index)
    {
        try
        {
            // The index is an offset added to the current stream position. The result goes only to
            // the brush, image and pen readers, and from there to abhg for images and texture
            // brushes.
            var contentStart = _reader.BaseStream.Position + index;

            switch (objectType)
            {
                case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusObjectType.ObjectTypeInvalid:
                    return null;

                case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusObjectType.ObjectTypeBrush:
                    return ReadBrush(contentStart);

                case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusObjectType.ObjectTypeImage:
                    return ReadImage(contentStart);

                case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusObjectType.ObjectTypeFont:
                    return ReadFont();

                case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusObjectType.ObjectTypeRegion:
                    return ReadRegion();

                case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusObjectType.ObjectTypePen:
                    return ReadPen(contentStart);

                case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusObjectType.ObjectTypeCustomLineCap:
                    return ReadCustomLineCap();

                case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusObjectType.ObjectTypeImageAttributes:
                    return ReadImageAttributes();

                case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusObjectType.ObjectTypePath:
                    // Path objects go through ReadBitmap, which delegates to the path parser.
                    return ReadBitmap();

                case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusObjectType.ObjectTypeStringFormat:
                    return ReadStringFormat();

                default:
                    return null;
            }
        }
        catch (System.Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Like ReadImageAttributes, this consumes no bytes and returns null, so the stream position
    /// stays unchanged.
    /// </summary>
    public object ReadCustomLineCap()
    {
        return null;
    }

    public object ReadImageAttributes()
    {
        return null;
    }

    public StringFormatData ReadStringFormat()
    {
        return StringFormatData.xma(_reader);
    }

    public FontMetrics ReadFont()
    {
        // Skips a leading 32-bit value. The fields that follow must be read in this order: size,
        // unit, style flags, another skipped value, name length, then the name.
        _reader.ReadInt32();
        var emSize = _reader.ReadSingle(); // EmSize
        var unitType = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusUnitType)_reader.ReadInt32(); // Unit
        var styleFlags = (System.Drawing.FontStyle)_reader.ReadInt32();
        _reader.ReadInt32();
        var lengthFaceName = _reader.ReadInt32();
        // The name is read with the length just read, so a wrong length shifts every later read in
        // the record.
        var nameFamily = _reader.aagm(lengthFaceName);
        nameFamily = DataUtils.TransformEachChar(nameFamily);
        // The em size is converted from its record unit through the resolver before the registry
        // lookup.
        var emSizeConverted = (float)_resolver.uqp().upr((double)emSize, unitType);

        return FontRegistry.nje().__n5feceb66ffc86f38d952786c(nameFamily, emSizeConverted, styleFlags, LanvoDex.Actions.PdfNamedAction.b("", 17));
    }

    public BoxLayoutBase ReadImage(long nextObjectPosition)
    {
        return _objectTypeEmfPlusPen.abhg(nextObjectPosition);
    }

    public System.Drawing.Region ReadRegion()
    {
        // Skips two 32-bit header values before the root node.
        _reader.ReadInt32();
        _reader.ReadInt32();

        return ReadRegionNode();
    }

    /// <summary>
    /// Reads one node recursively, so a whole tree is consumed in prefix order. Combine nodes read
    /// two child nodes in turn, and leaf nodes read their own data. For example, Or followed by
    /// Rect A and Rect B reads Or, then A as the left child and B as the right child, and returns B
    /// combined with A.
    /// </summary>
    private System.Drawing.Region ReadRegionNode()
    {
        var regionNodeDataType = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType)_reader.ReadInt32();

        switch (regionNodeDataType)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.And:
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.Or:
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.Xor:
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.Exclude:
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.Complement:
                return CombineRegions(regionNodeDataType);

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.Rect:
                var rect = _reader.aagv();

                return new System.Drawing.Region(rect);

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.Path:
                // The declared size is discarded, and the path parser decides how many bytes the
                // path takes.
                _reader.ReadInt32(); // dataSize

                var path = ReadBitmap();
                var getter = new RegionData();
                // The path fills the RegionData instance, and the value from adpw() builds the
                // region.
                path.__nad48ff99415b2f007dc35b7e(getter);

                return new System.Drawing.Region(getter.adpw());

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.Empty:
                // An empty node becomes a region over a zero-size rectangle at the origin.
                return new System.Drawing.Region(new System.Drawing.RectangleF(0f, 0f, 0f, 0f));

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.Infinite:
                // A parameterless System.Drawing Region is infinite; unrecognised node types below
                // get the same.
                return new System.Drawing.Region();

            default:
                return new System.Drawing.Region();
        }
    }

    private System.Drawing.Region CombineRegions(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType regionNodeDataType)
    {
        // The left child is read before the right because that is their stream order. The right
        // region is then modified in place and returned, with the left region as the argument of
        // the call.
        var leftRegion = ReadRegionNode();
        var rightRegion = ReadRegionNode();

        switch (regionNodeDataType)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.And:
                rightRegion.Intersect(leftRegion);

                break;

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.Or:
                rightRegion.Union(leftRegion);

                break;

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.Complement:
                rightRegion.Exclude(leftRegion);

                break;

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.Xor:
                rightRegion.Xor(leftRegion);

                break;

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.Exclude:
                rightRegion.Complement(leftRegion);
                break;
        }

        return rightRegion;
    }

    public BitmapData2 ReadBitmap()
    {
        return _objectTypeEmfPlusPath.ReadPath();
    }

    public ClipRegion2 ReadPen(long nextObjectPosition)
    {
        // Skips two 32-bit values, then reads the pen data block, then the brush that follows it
        // in the same record.
        _reader.ReadInt32();
        _reader.ReadInt32();
        var pen = ReadPenData();
        // The brush comes after all optional pen fields, so ReadPenData must consume exactly the
        // flagged fields first.
        pen.otf(ReadBrush(nextObjectPosition));

        return pen;
    }

    public BrushBase ReadBrush(long nextObjectPosition)
    {
        // Skips a 32-bit value before the brush type.
        _reader.ReadInt32();

        var brushType = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusBrushType)_reader.ReadInt32(); // BrushType

        switch (brushType)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusBrushType.BrushTypeSolidColor:
                return ReadSolidBrush();

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusBrushType.BrushTypeHatchFill:
                return ReadHatchBrush();

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusBrushType.BrushTypeTextureFill:
                return ReadTextureBrush(nextObjectPosition);

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusBrushType.BrushTypePathGradient:
                return ReadPathGradientBrush();

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusBrushType.BrushTypeLinearGradient:
                return ReadLinearGradientBrush();

            default:
                // An unknown brush type throws here; ReadObject turns that into null.
                throw new System.ArgumentOutOfRangeException();
        }
    }

    private ClipRegion2 ReadPenData()
    {
        // Each optional field below is present only if its flag bit is set, and the fields are
        // read in ascending bit order. For flags 0x0006, StartCap and then EndCap are read and
        // nothing else.
        var penDataFlags = _reader.ReadInt32(); // PenDataFlags
        var unit = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusUnitType)_reader.ReadInt32(); // PenUnit
        var width = _reader.ReadSingle(); // PenWidth

        var pen = new ClipRegion2();

        // The width is converted from the pen unit through the resolver.
        pen.oth((float)_resolver.uqp().upr((double)width, unit));

        // The matrix is read only to advance past it; the pen never receives it.
        if ((penDataFlags & 0x0001) > 0) _reader.aaha(); // TransformMatrix

        if ((penDataFlags & 0x0002) > 0) pen.otf((System.Drawing.Drawing2D.LineCap)_reader.ReadInt32()); // StartCap
        if ((penDataFlags & 0x0004) > 0) pen.oti((System.Drawing.Drawing2D.LineCap)_reader.ReadInt32()); // EndCap
        if ((penDataFlags & 0x0008) > 0) pen.otf((System.Drawing.Drawing2D.LineJoin)_reader.ReadInt32()); // LineJoin
        if ((penDataFlags & 0x0010) > 0) pen.otf(_reader.ReadSingle());
        if ((penDataFlags & 0x0020) > 0) pen.otf((System.Drawing.Drawing2D.DashStyle)_reader.ReadInt32()); // DashStyle
        if ((penDataFlags & 0x0040) > 0) pen.otf((System.Drawing.Drawing2D.DashCap)_reader.ReadInt32()); // DashCap
        if ((penDataFlags & 0x0080) > 0) pen.oti(_reader.ReadSingle());
        if ((penDataFlags & 0x0100) > 0) pen.oti(ReadDashedLinePattern()); // DashedLinePattern
        if ((penDataFlags & 0x0200) > 0) pen.otf((System.Drawing.Drawing2D.PenAlignment)_reader.ReadInt32()); // PenAlignment
        if ((penDataFlags & 0x0400) > 0) pen.otf(ReadCompoundLineData()); // CompoundLineData
        // Custom caps are skipped by their length prefix rather than parsed.
        if ((penDataFlags & 0x0800) > 0) SkipCustomStartCap(); // CustomStartCap
        if ((penDataFlags & 0x1000) > 0) SkipCustomEndCap(); // CustomEndCap

        return pen;
    }

    private void SkipCustomEndCap()
    {
        var size = ReadCount(1);
        // ReadCount(1) has already confirmed that the size fits in the remaining bytes before this
        // jump.
        _reader.BaseStream.Position += size;
    }

    private void SkipCustomStartCap()
    {
        var size = ReadCount(1);
        _reader.BaseStream.Position += size;
    }

    /// <summary>
    /// Reads a 32-bit count and throws InvalidDataException if it is negative or if count times
    /// itemSize exceeds the bytes left. The product is taken as long: count 0x20000000 with
    /// itemSize 8 gives 4294967296, which an int multiply would wrap. With 10 bytes left and
    /// itemSize 4, count 3 needs 12 bytes and throws.
    /// </summary>
    private int ReadCount(int itemSize)
    {
        var count = _reader.ReadInt32();
        var remaining = _reader.BaseStream.Length - _reader.BaseStream.Position;

        if (count < 0 || (long)count * itemSize > remaining)
        {
            throw new System.IO.InvalidDataException();
        }

        return count;
    }

    private float[] ReadCompoundLineData()
    {
        var compoundLineDataCount = ReadCount(4);
        return _reader.aagr(compoundLineDataCount);
    }

    private float[] ReadDashedLinePattern()
    {
        var dashedLinePatternCount = ReadCount(4);
        return _reader.aagr(dashedLinePatternCount);
    }

    private BrushBase ReadLinearGradientBrush()
    {
        // Field order is flags, wrap mode, rectangle, start color, end color, two skipped 32-bit
        // values, then the optional brush data.
        var brushDataFlags = _reader.ReadInt32();
        var wrapMode = (System.Drawing.Drawing2D.WrapMode)_reader.ReadInt32(); // WrapMode
        var rectF = _reader.aagv();
        var startColor = _reader.aagp();
        var endColor = _reader.aagp();
        _reader.ReadInt32();
        _reader.ReadInt32();
        var linearGradientBrush = new LinearGradientBrushData(rectF, startColor, endColor);

        ReadBrushData(brushDataFlags, linearGradientBrush);
        // The wrap mode is applied only after the optional brush data has been read.
        linearGradientBrush.khp(wrapMode);

        return linearGradientBrush;
    }

    private BrushBase ReadPathGradientBrush()
    {
        // Stream order is center color, center point, counted surround colors, boundary, optional
        // brush data, then optional focus scales.
        var brushDataFlags = _reader.ReadInt32();
        var wrapMode = (System.Drawing.Drawing2D.WrapMode)_reader.ReadInt32(); // WrapMode
        var centerColor = _reader.aagp();
        var centerPoint = _reader.aags();
        // The count is checked at 4 bytes per color before the array is allocated, so an oversized
        // count throws instead of allocating.
        var surroundColors = ReadCount(4);
        var surround = new Brush2[surroundColors];

        for (int i = 0; i < surroundColors; i++)
        {
            surround[i] = _reader.aagp();
        }

        var boundary = ReadBoundary(brushDataFlags);
        var pathGradientBrush = new PathGradientBrush2(boundary, centerPoint);
        pathGradientBrush.Points(surround);
        pathGradientBrush.Focus(centerColor);
        ReadBrushData(brushDataFlags, pathGradientBrush);

        if ((brushDataFlags & 0x0040/*BrushDataFocusScales*/) != 0)
        {
            // Focus scales are read and discarded only to advance the stream.
            ReadFocusScales();
        }

        pathGradientBrush.khp(wrapMode);
        return pathGradientBrush;
    }

    private void ReadBrushData(int brushDataFlags, Brush3 brush)
    {
        // Reads the optional transform, then either preset colors or blend factors, never both:
        // the return skips the blend factors when preset colors are flagged.
        if ((brushDataFlags & 0x0002/*BrushDataTransform*/) != 0)
        {
            brush.khp(_reader.aaha());
        }

        if ((brushDataFlags & 0x0004/*BrushDataPresetColors*/) != 0)
        {
            brush.ncd(ReadPresetColors());
            return;
        }

        if ((brushDataFlags & 0x0008/*BrushDataBlendFactorsH*/) != 0 || (brushDataFlags & 0x0010/*BrushDataBlendFactorsV*/) != 0)
        {
            // One count covers two runs of floats: first the values stored into nce(), then those
            // stored into ncg(). The check uses 8 bytes per point, 4 for each run, so for count 2
            // the layout is a0 a1 b0 b1.
            var points = ReadCount(8);

            brush.ncd(new float[points]);
            brush.ncf(new float[points]);

            for (var i = 0; i < points; i++)
            {
                brush.nce()[i] = _reader.ReadSingle();
            }

            for (var i = 0; i < points; i++)
            {
                brush.ncg()[i] = _reader.ReadSingle();
            }
        }
    }

    /// <summary>
    /// Reads a 32-bit value and two floats, discarding all three.
    /// </summary>
    private void ReadFocusScales()
    {
        _reader.ReadInt32();
        _reader.ReadSingle();
        _reader.ReadSingle();
    }

    private LineStyle[] ReadPresetColors()
    {
        // Laid out like blend factors: a count, then all floats, then all colors. Each float goes
        // to SetWidth and each color to SetBrush on the LineStyle at the same index.
        var blendFactorsCount = ReadCount(8);
        var blendFactorsH = new LineStyle[blendFactorsCount];

        for (int i = 0; i < blendFactorsCount; i++)
        {
            blendFactorsH[i] = new LineStyle();
        }

        for (int i = 0; i < blendFactorsCount; i++)
        {
            blendFactorsH[i].SetWidth(_reader.ReadSingle());
        }

        for (int i = 0; i < blendFactorsCount; i++)
        {
            blendFactorsH[i].SetBrush(_reader.aagp());
        }

        return blendFactorsH;
    }

    private BitmapData2 ReadBoundary(int brushDataFlags)
    {
        if ((brushDataFlags & 0x0001/*BrushDataPath*/) != 0)
        {
            // The length prefix lets the stream be set to position + size after parsing. The next
            // field then starts at the declared end even if the parser read a different number of
            // bytes.
            var size = ReadCount(1);
            long position = _reader.BaseStream.Position;
            var boundaryPath = _objectTypeEmfPlusPath.ReadPath();
            _reader.BaseStream.Position = position + size;
            return boundaryPath;
        }
        else
        {
            // Without the path flag, the boundary is read as a point path with no length prefix.
            return _objectTypeEmfPlusPath.ReadPointPath();
        }
    }

    private TextureBrush2 ReadTextureBrush(long nextObjectPosition)
    {
        var brushDataFlags = _reader.ReadInt32();
        // Uses the same 0x2 transform bit that ReadBrushData checks.
        var isTransformContained = ((brushDataFlags & 0x2/*BrushDataTransform*/) != 0);
        var wrapMode = (System.Drawing.Drawing2D.WrapMode)_reader.ReadInt32(); // WrapMode

        TransformMatrix transform;

        if (isTransformContained)
        {
            transform = _reader.aaha();
        }
        else
        {
            // Without a transform, null is kept and still passed to khp below.
            transform = null;
        }

        // The image follows the optional transform, and nextObjectPosition is forwarded to the
        // image reader.
        var texture = _objectTypeEmfPlusPen.abhg(nextObjectPosition);
        var brush = new TextureBrush2(texture.mxh(), wrapMode);

        brush.khp(transform);

        return brush;
    }

    private HatchBrush2 ReadHatchBrush()
    {
        // Hatch style first, then the foreground and background colors.
        var style = (System.Drawing.Drawing2D.HatchStyle)_reader.ReadInt32();

        var foreColor = _reader.aagp();
        var backColor = _reader.aagp();

        return new HatchBrush2(style, foreColor, backColor);
    }

    private DefaultBrush ReadSolidBrush()
    {
        var brushDataColor = _reader.aagp();

        return new DefaultBrush(brushDataColor);
    }
}
