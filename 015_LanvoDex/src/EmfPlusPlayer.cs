/*
 * Decodes EMF+ object records (brushes, pens, paths, regions, images, fonts and string formats)
 * from a stream into the renderer's own drawing objects. ReadRecord dispatches on the object type,
 * and each reader pulls fields in the fixed order the record layout uses. Reads are sequential,
 * and every part consumes the same stream and advances its position. The object table and path
 * reader share one binary reader with this class, so reading one object leaves the stream exactly
 * where the next field begins. The render context supplies unit conversion and the document's font
 * factory.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

#endregion

internal class EmfPlusPlayer
{
    private readonly ObjectTable _objectTable;
    private readonly MetafilePathReader _pathReader;
    private readonly BinaryRecordReader _reader;
    private readonly RenderContext _state;

    /// <summary>
    /// The single reader is handed to the object table and path reader so all three advance one
    /// shared stream position; creating separate readers would desynchronise nested reads such as a
    /// path inside a region.
    /// </summary>
    public EmfPlusPlayer(Stream stream, RenderContext state)
    {
        _state = state;
        _reader = new BinaryRecordReader(stream);
        _objectTable = new ObjectTable(_reader, _state);
        _pathReader = new MetafilePathReader(_reader, _state);
    }

    /// <summary>
    /// The record end is computed from the position on entry plus recordSize and is passed only to
    /// readers whose payload can end in variable-length image data. Invalid, unlisted and stub
    /// types yield null. Any exception during decoding is swallowed and also yields null, so
    /// callers must treat null as an undecodable object. In that case the stream position is left
    /// wherever the failure occurred.
    /// </summary>
    public object ReadRecord(EmfPlusObjectType type, int recordSize)
    {
        try
        {
            var end = _reader.BaseStream.Position + recordSize;
            switch (type)
            {
                case EmfPlusObjectType.ObjectTypeInvalid:
                    break;
                case EmfPlusObjectType.ObjectTypeBrush:
                    return ReadBrush(end);
                case EmfPlusObjectType.ObjectTypePen:
                    return ReadPen(end);
                case EmfPlusObjectType.ObjectTypePath:
                    return ReadPath();
                case EmfPlusObjectType.ObjectTypeRegion:
                    return ReadRegion();
                case EmfPlusObjectType.ObjectTypeImage:
                    return ReadImage(end);
                case EmfPlusObjectType.ObjectTypeFont:
                    return ReadFont();
                case EmfPlusObjectType.ObjectTypeStringFormat:
                    return ReadStringFormat();
                case EmfPlusObjectType.ObjectTypeImageAttributes:
                    return ReadImageAttributes();
                case EmfPlusObjectType.ObjectTypeCustomLineCap:
                    return ReadCustomLineCap();
            }
            return null;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Returns null without consuming any bytes of the record.
    /// </summary>
    public object ReadCustomLineCap()
    {
        return null;
    }

    /// <summary>
    /// Returns null without consuming any bytes of the record.
    /// </summary>
    public object ReadImageAttributes()
    {
        return null;
    }

    public StringFormat2 ReadStringFormat()
    {
        return StringFormat2.FromStream(_reader);
    }

    /// <summary>
    /// Reads the leading 32-bit field and discards it. It then reads the em size, size unit and
    /// style flags, skips a further 32-bit field, and reads a length followed by that many
    /// characters of family name. The size is converted from metafile units before font creation.
    /// The document's font factory takes priority, and the shared cache is used only when no
    /// factory is set.
    /// </summary>
    public FontMetrics2 ReadFont()
    {
        _reader.ReadInt32();

        var emSize = _reader.ReadSingle();
        var sizeUnit = (EmfPlusUnitType) _reader.ReadInt32();
        var fontStyleFlags = (FontStyle) _reader.ReadInt32();
        _reader.ReadInt32();
        var lenght = _reader.ReadInt32();
        var familyString = _reader.ReadString(lenght);
        familyString = CommonHelpers.TransformCharacters(familyString);
        var size = (float) _state.Units().ConvertFromMetafile(emSize, sizeUnit);

        if (_state.Document().GetFontFactory() != null)
        {
            return _state.Document().GetFontFactory().CreateFont(familyString, size, fontStyleFlags, "");
        }
        return NamedActionCache.Instance().CreateFont(familyString, size, fontStyleFlags, "");
    }

    public ElementSource ReadImage(long end)
    {
        return _objectTable.ReadImage(end);
    }

    /// <summary>
    /// Two leading 32-bit fields are skipped before the node tree starts.
    /// </summary>
    public Region ReadRegion()
    {
        _reader.ReadInt32();
        _reader.ReadInt32();
        return ReadRegionNode();
    }

    /// <summary>
    /// Parses the prefix-ordered region tree without recursion. Each operator pushes its type plus
    /// a null placeholder for its not-yet-read left operand. After a leaf is read, a null
    /// placeholder on top means the leaf is that left operand, so it is stored and parsing
    /// continues with the right operand. A stored left means the operator is complete, so it is
    /// combined and the result bubbles upward. Example: And, Rect A, Rect B pushes And/null, stores
    /// A in place of null, then reads B, pops A, combines And(A, B), and returns because no
    /// operators remain.
    /// </summary>
    private Region ReadRegionNode()
    {
        var zalnenor = new Stack<EmfPlusRegionNodeDataType>();
        var lefts = new Stack<Region>();
        while (true)
        {
            var type = (EmfPlusRegionNodeDataType) _reader.ReadInt32();
            switch (type)
            {
                case EmfPlusRegionNodeDataType.And:
                case EmfPlusRegionNodeDataType.Or:
                case EmfPlusRegionNodeDataType.Xor:
                case EmfPlusRegionNodeDataType.Exclude:
                case EmfPlusRegionNodeDataType.Complement:
                    zalnenor.Push(type);
                    lefts.Push(null);
                    continue;
            }
            var region = ReadRegionLeaf(type);
            while (true)
            {
                if (zalnenor.Count == 0)
                {
                    return region;
                }
                if (lefts.Peek() == null)
                {
                    lefts.Pop();
                    lefts.Push(region);
                    break;
                }
                var left = lefts.Pop();
                region = CombineRegions(zalnenor.Pop(), left, region);
            }
        }
    }

    /// <summary>
    /// Path leaves carry a 32-bit size before the path data, which is skipped. The path is then
    /// replayed through a ClipRegionBuilder to get a region-compatible path. Empty is a zero-size
    /// rectangle, while Infinite and any unlisted type produce the parameterless Region.
    /// </summary>
    private Region ReadRegionLeaf(EmfPlusRegionNodeDataType type)
    {
        switch (type)
        {
            case EmfPlusRegionNodeDataType.Rect:
                return new Region(_reader.ReadRect());
            case EmfPlusRegionNodeDataType.Path:
                _reader.ReadInt32();
                var path = ReadPath();
                var builder = new ClipRegionBuilder();
                path.Accept(builder);
                return new Region(builder.GetPath());
            case EmfPlusRegionNodeDataType.Empty:
                return new Region(new RectangleF(0, 0, 0, 0));
            case EmfPlusRegionNodeDataType.Infinite:
                return new Region();
        }
        return new Region();
    }

    private Region DoRegionOp(EmfPlusRegionNodeDataType type)
    {
        var left = ReadRegionNode();
        var right = ReadRegionNode();
        return CombineRegions(type, left, right);
    }

    /// <summary>
    /// Mutates the right region in place using the left one and returns right. The left region is
    /// only read. An unlisted type returns right unchanged.
    /// </summary>
    private Region CombineRegions(EmfPlusRegionNodeDataType type, Region left, Region right)
    {
        switch (type)
        {
            case EmfPlusRegionNodeDataType.And:
                right.Intersect(left);
                break;
            case EmfPlusRegionNodeDataType.Or:
                right.Union(left);
                break;
            case EmfPlusRegionNodeDataType.Xor:
                right.Xor(left);
                break;
            case EmfPlusRegionNodeDataType.Exclude:
                right.Complement(left);
                break;
            case EmfPlusRegionNodeDataType.Complement:
                right.Exclude(left);
                break;
        }
        return right;
    }

    public GraphicsPath2 ReadPath()
    {
        return _pathReader.ReadPath();
    }

    /// <summary>
    /// Two 32-bit fields are skipped before the pen data. The brush follows the pen data directly
    /// in the stream, so ReadPenData must consume every optional field first.
    /// </summary>
    public Pen2 ReadPen(long end)
    {
        _reader.ReadInt32();
        _reader.ReadInt32();
        var pen = ReadPenData();
        pen.SetBrush(ReadBrush(end));
        return pen;
    }

    /// <summary>
    /// One 32-bit field precedes the brush type. An unknown type throws, which ReadRecord turns
    /// into a null result.
    /// </summary>
    public Brush2 ReadBrush(long end)
    {
        _reader.ReadInt32();
        var brushType = (EmfPlusBrushType) _reader.ReadInt32();
        switch (brushType)
        {
            case EmfPlusBrushType.BrushTypeSolidColor:
                return ReadSolidBrush();
            case EmfPlusBrushType.BrushTypeHatchFill:
                return ReadHatchBrush();
            case EmfPlusBrushType.BrushTypeTextureFill:
                return ReadTextureBrush(end);
            case EmfPlusBrushType.BrushTypePathGradient:
                return ReadPathGradientBrush();
            case EmfPlusBrushType.BrushTypeLinearGradient:
                return ReadLinearGradientBrush();
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Optional fields appear only when their flag bit is set, and must be read in ascending bit
    /// order. Skipping one would misalign everything after it. The 0x1 transform is read only to
    /// advance the stream and is not applied to the pen. Custom caps (0x800, 0x1000) are
    /// size-prefixed and skipped whole.
    /// </summary>
    private Pen2 ReadPenData()
    {
        var flags = _reader.ReadInt32();
        var unit = (EmfPlusUnitType) _reader.ReadInt32();
        var width = _reader.ReadSingle();
        var pen = new Pen2();
        pen.SetWidth((float) _state.Units().ConvertFromMetafile(width, unit));

        if ((flags & 0x00000001) != 0)
        {
            _reader.ReadMatrix();
        }
        if ((flags & 0x00000002) != 0)
        {
            pen.SetStartCap((LineCap) _reader.ReadInt32());
        }
        if ((flags & 0x00000004) != 0)
        {
            pen.SetEndCap((LineCap) _reader.ReadInt32());
        }
        if ((flags & 0x00000008) != 0)
        {
            pen.SetLineJoin((LineJoin) _reader.ReadInt32());
        }
        if ((flags & 0x00000010) != 0)
        {
            pen.SetMiterLimit(_reader.ReadSingle());
        }
        if ((flags & 0x00000020) != 0)
        {
            pen.SetDashStyle((DashStyle) _reader.ReadInt32());
        }
        if ((flags & 0x00000040) != 0)
        {
            pen.SetDashCap((DashCap) _reader.ReadInt32());
        }
        if ((flags & 0x00000080) != 0)
        {
            pen.SetDashOffset(_reader.ReadSingle());
        }
        if ((flags & 0x00000100) != 0)
        {
            pen.SetDashPattern(ReadDashPattern());
        }
        if ((flags & 0x00000200) != 0)
        {
            pen.SetAlignment((PenAlignment) _reader.ReadInt32());
        }
        if ((flags & 0x00000400) != 0)
        {
            pen.SetCompoundArray(ReadCompoundArray());
        }
        if ((flags & 0x00000800) != 0)
        {
            SkipCustomStartCap();
        }
        if ((flags & 0x00001000) != 0)
        {
            SkipCustomEndCap();
        }
        return pen;
    }

    /// <summary>
    /// The 32-bit size counts only the bytes after itself, so adding it to the position lands on
    /// the next field.
    /// </summary>
    private void SkipCustomEndCap()
    {
        var size = _reader.ReadInt32();
        _reader.BaseStream.Position += size;
    }

    private void SkipCustomStartCap()
    {
        var size = _reader.ReadInt32();
        _reader.BaseStream.Position += size;
    }

    private float[] ReadCompoundArray()
    {
        var count = ReadCount(4);
        return _reader.ReadSingles(count);
    }

    private float[] ReadDashPattern()
    {
        var count = ReadCount(4);
        return _reader.ReadSingles(count);
    }

    /// <summary>
    /// Rejects negative counts and counts whose payload would run past the end of the whole stream.
    /// It does not check against the end of the current record. Example: a count of 3 with 8 bytes
    /// per item needs 24 bytes, so it throws InvalidDataException if fewer than 24 remain. The long
    /// cast keeps the product from overflowing for large counts.
    /// </summary>
    private int ReadCount(int bytesPerItem)
    {
        var count = _reader.ReadInt32();
        var remaining = _reader.BaseStream.Length - _reader.BaseStream.Position;
        if (count < 0 || (long) count * bytesPerItem > remaining)
        {
            throw new InvalidDataException();
        }
        return count;
    }

    /// <summary>
    /// After the two colors, two 32-bit fields are read and discarded. The rectangle and both
    /// colors are fixed, and the transform and blend data come from the attribute bits. Wrap mode
    /// is applied last.
    /// </summary>
    private Brush2 ReadLinearGradientBrush()
    {
        var attrs = _reader.ReadInt32();
        var wrapMode = (WrapMode) _reader.ReadInt32();
        var rect = _reader.ReadRect();
        var startColor = _reader.ReadColor();
        var endColor = _reader.ReadColor();
        _reader.ReadInt32();
        _reader.ReadInt32();

        var brush = new LinearGradientBrush2(rect, startColor, endColor);
        ReadGradientAttributes(attrs, brush);
        brush.WrapMode(wrapMode);
        return brush;
    }

    /// <summary>
    /// Field order is fixed: attributes, wrap mode, center color, center point, count, surround
    /// colors, boundary, optional transform and blend data, and finally focus scales under bit
    /// 0x40. The center color is passed to SetFocusPoint and the surround colors to
    /// SetSurroundPoints.
    /// </summary>
    private Brush2 ReadPathGradientBrush()
    {
        var attrs = _reader.ReadInt32();
        var wrapMode = (WrapMode) _reader.ReadInt32();
        var centerColor = _reader.ReadColor();
        var centerPoint = _reader.ReadPoint();
        var count = ReadCount(4);
        var surroundColors = new ColorValue[count];

        for (var index = 0; index < count; index++)
        {
            surroundColors[index] = _reader.ReadColor();
        }

        var boundary = ReadBoundary(attrs);
        var brush = new RadialGradientFill(boundary, centerPoint);
        brush.SetSurroundPoints(surroundColors);
        brush.SetFocusPoint(centerColor);
        ReadGradientAttributes(attrs, brush);
        if ((attrs & 0x00000040) != 0)
        {
            SkipFocusScales();
        }
        brush.WrapMode(wrapMode);
        return brush;
    }

    /// <summary>
    /// Bit 0x2 adds a transform. Bit 0x4 reads preset colors and returns early, so blend factors
    /// are never read alongside presets. Bits 0x8 and 0x10 both read one blend block. Its count
    /// uses 8 bytes per item because each entry has a position float and a level float. All
    /// positions come first, then all levels, not interleaved.
    /// </summary>
    private void ReadGradientAttributes(int attrs, GradientBrush brush)
    {
        if ((attrs & 0x00000002) != 0)
        {
            brush.Transform(_reader.ReadMatrix());
        }
        if ((attrs & 0x00000004) != 0)
        {
            brush.GradientStops = ReadPresetColors();
            return;
        }
        if ((attrs & 0x00000008) != 0 || (attrs & 0x00000010) != 0)
        {
            var len = ReadCount(8);
            brush.StopLevels = new float[len];
            brush.StopPositions = new float[len];
            for (var i = 0; i < len; i++)
            {
                brush.StopPositions[i] = _reader.ReadSingle();
            }
            for (var i = 0; i < len; i++)
            {
                brush.StopLevels[i] = _reader.ReadSingle();
            }
        }
    }

    /// <summary>
    /// Reads one 32-bit field and two floats purely to advance past the focus scale data.
    /// </summary>
    private void SkipFocusScales()
    {
        _reader.ReadInt32();
        _reader.ReadSingle();
        _reader.ReadSingle();
    }

    /// <summary>
    /// Each entry is a float position plus a 4-byte color, which explains 8 bytes per item in the
    /// count check. All positions are stored before all colors, so the two passes fill the same
    /// entries in that order.
    /// </summary>
    private BlendEntry[] ReadPresetColors()
    {
        var count = ReadCount(8);
        var entries = new BlendEntry[count];
        for (var i = 0; i < count; i++)
        {
            entries[i] = new BlendEntry();
        }
        for (var i = 0; i < count; i++)
        {
            entries[i].SetPosition(_reader.ReadSingle());
        }
        for (var i = 0; i < count; i++)
        {
            entries[i].SetColor(_reader.ReadColor());
        }
        return entries;
    }

    /// <summary>
    /// With bit 0x1 the boundary is a size-prefixed path, and the position is reset to start plus
    /// size after reading. This skips any bytes the path reader left unread. Otherwise the boundary
    /// is read as a bare figure.
    /// </summary>
    private GraphicsPath2 ReadBoundary(int attrs)
    {
        if ((attrs & 0x00000001) != 0)
        {
            var size = _reader.ReadInt32();
            var start = _reader.BaseStream.Position;
            var path = _pathReader.ReadPath();
            _reader.BaseStream.Position = start + size;
            return path;
        }
        return _pathReader.ReadFigure();
    }

    /// <summary>
    /// The transform is present only with bit 0x2, so without it a null matrix is passed to
    /// Transform. The image is read last and bounded by the record end, because its length is not
    /// otherwise known.
    /// </summary>
    private TextureBrush2 ReadTextureBrush(long end)
    {
        var attrs = _reader.ReadInt32();
        var hasTransform = (attrs & 0x00000002) != 0;
        WrapMode wrapMode = (WrapMode) _reader.ReadInt32();
        TransformMatrix matrix = null;
        if (hasTransform)
        {
            matrix = _reader.ReadMatrix();
        }
        ElementSource image = ReadImage(end);
        TextureBrush2 brush = new TextureBrush2(image.GetImage(), wrapMode);
        brush.Transform(matrix);
        return brush;
    }

    private HatchBrush2 ReadHatchBrush()
    {
        HatchStyle hatch = (HatchStyle) _reader.ReadInt32();
        ColorValue forecolor = _reader.ReadColor();
        ColorValue backcolor = _reader.ReadColor();
        return new HatchBrush2(hatch, forecolor, backcolor);
    }

    private ColorBrush ReadSolidBrush()
    {
        ColorValue color = _reader.ReadColor();
        return new ColorBrush(color);
    }
}
