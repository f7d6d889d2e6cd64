/*
 * Decodes EMF+ object records from a stream into drawing objects: brushes, pens, paths, regions,
 * images, fonts and string formats. ReadObject dispatches on the object type and turns any
 * exception into a null result, and custom line caps, image attributes and unknown types also
 * yield null. One BinaryReader2 is shared with the image and path readers, so all of them advance
 * the same stream position and each field must be read in its stored order. A pen holds a brush,
 * path-gradient brushes hold a path, texture brushes hold an image and region nodes can hold
 * paths, so these readers call one another.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class ObjectDecoder
{
    /// <summary>
    /// Image and path readers are built over the same reader, so reading through them moves this
    /// decoder's position too.
    /// </summary>
    private readonly ImageObjectReader imageReader;
    private readonly PathObjectReader pathReader;
    private readonly BinaryReader2 reader;
    private readonly IPlayerSource source;

    /// <summary>
    /// The stream is wrapped once here, and both sub-readers receive that one wrapper rather than
    /// their own.
    /// </summary>
    public ObjectDecoder(Stream stream, IPlayerSource source)
    {
        this.source = source;
        reader = new BinaryReader2(stream);
        imageReader = new ImageObjectReader(reader, this.source);
        pathReader = new PathObjectReader(reader, this.source);
    }

    /// <summary>
    /// dataSize is the byte length of the object's payload starting at the current position; only
    /// brush, pen and image reading use the computed end.
    /// </summary>
    public object ReadObject(EmfPlusObjectType objectType, int dataSize)
    {
        object result = null;
        try
        {
            // The end offset is passed down so nested image data (texture brushes, pen brushes,
            // images) knows where the record stops.
            long endPosition = reader.BaseStream.Position + dataSize;
            switch (objectType)
            {
                case EmfPlusObjectType.ObjectTypeInvalid:
                    result = null;
                    break;
                case EmfPlusObjectType.ObjectTypeBrush:
                    result = ReadBrush(endPosition);
                    break;
                case EmfPlusObjectType.ObjectTypePen:
                    result = ReadPen(endPosition);
                    break;
                case EmfPlusObjectType.ObjectTypePath:
                    result = ReadPath();
                    break;
                case EmfPlusObjectType.ObjectTypeRegion:
                    result = ReadRegion();
                    break;
                case EmfPlusObjectType.ObjectTypeImage:
                    result = ReadImage(endPosition);
                    break;
                case EmfPlusObjectType.ObjectTypeFont:
                    result = ReadFont();
                    break;
                case EmfPlusObjectType.ObjectTypeStringFormat:
                    result = ReadStringFormat();
                    break;
                case EmfPlusObjectType.ObjectTypeImageAttributes:
                    result = ReadImageAttributes();
                    break;
                case EmfPlusObjectType.ObjectTypeCustomLineCap:
                    result = ReadCustomLineCap();
                    break;
                default:
                    result = null;
                    break;
            }
        }
        catch (Exception)
        {
            result = null;
        }
        return result;
    }

    public object ReadCustomLineCap()
    {
        return null;
    }

    public object ReadImageAttributes()
    {
        return null;
    }

    public StringFormatRecord ReadStringFormat()
    {
        return StringFormatRecord.akev(reader);
    }

    public BorderFlags ReadFont()
    {
        // The first int32 is read and ignored before the em size.
        reader.ReadInt32();
        float emSize = reader.ReadSingle();
        EmfPlusUnitType unit = (EmfPlusUnitType) reader.ReadInt32();
        FontStyle style = (FontStyle) reader.ReadInt32();
        reader.ReadInt32();
        int length = reader.ReadInt32();
        // The family name length comes from the stream and is handed to anzg as is, and the result
        // then passes through StringUtil.aaxl.
        string familyName = reader.anzg(length);
        familyName = StringUtil.aaxl(familyName);
        // The em size is converted according to its stored unit before the font is created.
        float size = (float) source.agpc().agoe((double) emSize, unit);
        // A font provider from the source is used when present; otherwise the one from
        // ServiceLocator.wkb() is used with the same arguments.
        if (source.agos().aide() != null)
            return source.agos().aide().__n5feceb66ffc86f38d952786c(familyName, size, style, PdfNamedAction.b("", 19));
        return ServiceLocator.wkb().__n5feceb66ffc86f38d952786c(familyName, size, style, PdfNamedAction.b("", 19));
    }

    public ImageRecord ReadImage(long endPosition)
    {
        return imageReader.apph(endPosition);
    }

    public Region ReadRegion()
    {
        // Two int32 header values are skipped before the root node.
        reader.ReadInt32();
        reader.ReadInt32();
        return ReadRegionNode();
    }

    /// <summary>
    /// Parses the region node tree in prefix order without recursion. Each combine node pushes its
    /// type plus a null slot for its left child. After a leaf, the loop walks upward: an empty slot
    /// takes the region as left child and parsing moves to the right child; a filled slot is popped
    /// and combined with it. Example: And, Rect A, Or, Rect B, Rect C gives Or(B, C), then And(A,
    /// that); the stack empties and that result is returned.
    /// </summary>
    private Region ReadRegionNode()
    {
        Stack<EmfPlusRegionNodeDataType> pendingTypes = new Stack<EmfPlusRegionNodeDataType>();
        Stack<Region> pendingLefts = new Stack<Region>();
        while (true)
        {
            EmfPlusRegionNodeDataType nodeType = (EmfPlusRegionNodeDataType) reader.ReadInt32();
            switch (nodeType)
            {
                case EmfPlusRegionNodeDataType.And:
                case EmfPlusRegionNodeDataType.Or:
                case EmfPlusRegionNodeDataType.Xor:
                case EmfPlusRegionNodeDataType.Exclude:
                case EmfPlusRegionNodeDataType.Complement:
                    pendingTypes.Push(nodeType);
                    pendingLefts.Push(null);
                    continue;
            }
            Region region = ReadRegionLeaf(nodeType);
            while (true)
            {
                if (pendingTypes.Count == 0)
                    return region;
                // A null on top means this region is the first (left) child of the innermost
                // pending combine, so the right child still has to be read.
                if (pendingLefts.Peek() == null)
                {
                    pendingLefts.Pop();
                    pendingLefts.Push(region);
                    break;
                }
                // Both children are now known, so the combined region becomes the new child of the
                // next pending node up.
                Region left = pendingLefts.Pop();
                region = ApplyCombine(pendingTypes.Pop(), left, region);
            }
        }
    }

    private Region ReadRegionLeaf(EmfPlusRegionNodeDataType nodeType)
    {
        switch (nodeType)
        {
            case EmfPlusRegionNodeDataType.Rect:
                RectangleF rect = reader.anzp();
                return new Region(rect);
            case EmfPlusRegionNodeDataType.Path:
                // An int32 ahead of the path data is skipped, and the path is then traced by a
                // PathBuilder4 visitor to build the region.
                reader.ReadInt32();
                TextElement path = ReadPath();
                PathBuilder4 builder = new PathBuilder4();
                path.__n454f63ac30c8322997ef025e((ElementVisitor) builder);
                return new Region(builder.asjx());
            case EmfPlusRegionNodeDataType.Empty:
                // A zero-size rectangle stands for an empty region, while the parameterless Region
                // constructor gives an infinite one.
                return new Region(new RectangleF(0.0f, 0.0f, 0.0f, 0.0f));
            case EmfPlusRegionNodeDataType.Infinite:
                return new Region();
            default:
                return new Region();
        }
    }

    private Region CombineRegions(EmfPlusRegionNodeDataType nodeType)
    {
        Region left = ReadRegionNode();
        Region right = ReadRegionNode();
        return ApplyCombine(nodeType, left, right);
    }

    /// <summary>
    /// The operation is applied to right in place with left as its argument, and right is returned;
    /// a type not listed returns right unchanged.
    /// </summary>
    private Region ApplyCombine(EmfPlusRegionNodeDataType nodeType, Region left, Region right)
    {
        switch (nodeType)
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

    public TextElement ReadPath()
    {
        return pathReader.txp();
    }

    public DrawingPen ReadPen(long endPosition)
    {
        // Two int32 header values are skipped; the pen's fill brush follows the pen data in the
        // same payload.
        reader.ReadInt32();
        reader.ReadInt32();
        DrawingPen pen = ReadPenData();
        // The brush is read with the same end offset and attached to the pen.
        pen.yhk(ReadBrush(endPosition));
        return pen;
    }

    public BrushRecord ReadBrush(long endPosition)
    {
        // One int32 is skipped before the brush type; an unlisted type throws, which ReadObject
        // turns into null.
        reader.ReadInt32();
        EmfPlusBrushType brushType = (EmfPlusBrushType) reader.ReadInt32();
        switch (brushType)
        {
            case EmfPlusBrushType.BrushTypeSolidColor:
                return ReadSolidBrush();
            case EmfPlusBrushType.BrushTypeHatchFill:
                return ReadHatchBrush();
            case EmfPlusBrushType.BrushTypeTextureFill:
                return ReadTextureBrush(endPosition);
            case EmfPlusBrushType.BrushTypePathGradient:
                return ReadPathGradientBrush();
            case EmfPlusBrushType.BrushTypeLinearGradient:
                return ReadLinearGradientBrush();
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Each flag bit marks an optional field present in the stream, and the checks run from bit 1
    /// up to bit 4096 because the fields are stored in that order; skipping or reordering a check
    /// would misalign every later read.
    /// </summary>
    private DrawingPen ReadPenData()
    {
        int flags = reader.ReadInt32();
        EmfPlusUnitType unit = (EmfPlusUnitType) reader.ReadInt32();
        float width = reader.ReadSingle();
        DrawingPen pen = new DrawingPen();
        // The width is converted from its stored unit before it is set on the pen.
        pen.yhm((float) source.agpc().agoe((double) width, unit));
        if ((flags & 1) != 0)
            reader.anzu();
        if ((flags & 2) != 0)
            pen.yhk((LineCap) reader.ReadInt32());
        if ((flags & 4) != 0)
            pen.yhn((LineCap) reader.ReadInt32());
        if ((flags & 8) != 0)
            pen.yhk((LineJoin) reader.ReadInt32());
        if ((flags & 16) != 0)
            pen.yhk(reader.ReadSingle());
        if ((flags & 32) != 0)
            pen.yhk((DashStyle) reader.ReadInt32());
        if ((flags & 64) != 0)
            pen.yhk((DashCap) reader.ReadInt32());
        if ((flags & 128) != 0)
            pen.yhn(reader.ReadSingle());
        if ((flags & 256) != 0)
            pen.yhn(ReadDashPattern());
        if ((flags & 512) != 0)
            pen.yhk((PenAlignment) reader.ReadInt32());
        if ((flags & 1024) != 0)
            pen.yhk(ReadCompoundArray());
        if ((flags & 2048) != 0)
            SkipCustomStartCap();
        if ((flags & 4096) != 0)
            SkipCustomEndCap();
        return pen;
    }

    private void SkipCustomEndCap()
    {
        int size = reader.ReadInt32();
        reader.BaseStream.Position += size;
    }

    private void SkipCustomStartCap()
    {
        int size = reader.ReadInt32();
        reader.BaseStream.Position += size;
    }

    private float[] ReadCompoundArray()
    {
        int count = ReadCount(4);
        return reader.anzl(count);
    }

    private float[] ReadDashPattern()
    {
        int count = ReadCount(4);
        return reader.anzl(count);
    }

    /// <summary>
    /// Rejects a negative count or one whose elements cannot fit in the rest of the stream, which
    /// keeps arrays from being sized by bad data. Example: with 40 bytes left and elementSize 4 the
    /// limit is 10, so a count of 11 throws InvalidDataException. The bound is the whole stream's
    /// length, not the object's end.
    /// </summary>
    private int ReadCount(int elementSize)
    {
        int count = reader.ReadInt32();
        long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
        if (count < 0 || count > remaining / elementSize)
            throw new InvalidDataException();
        return count;
    }

    private BrushRecord ReadLinearGradientBrush()
    {
        int flags = reader.ReadInt32();
        WrapMode wrapMode = (WrapMode) reader.ReadInt32();
        RectangleF rect = reader.anzp();
        ColorValue startColor = reader.anzj();
        ColorValue endColor = reader.anzj();
        // Two int32 values after the end color are read and ignored.
        reader.ReadInt32();
        reader.ReadInt32();
        FrameElement brush = new FrameElement(rect, startColor, endColor);
        ReadGradientOptionalData(flags, (BrushBase) brush);
        // The wrap mode is applied after the optional data has been read.
        brush.reh(wrapMode);
        return brush;
    }

    private BrushRecord ReadPathGradientBrush()
    {
        int flags = reader.ReadInt32();
        WrapMode wrapMode = (WrapMode) reader.ReadInt32();
        ColorValue centerColor = reader.anzj();
        PointF center = reader.anzm();
        // The surround color count goes through ReadCount, so an oversized value throws before the
        // array is allocated.
        int length = ReadCount(4);
        ColorValue[] surroundColors = new ColorValue[length];
        for (int index = 0; index < length; ++index)
            surroundColors[index] = reader.anzj();
        TextElement boundary = ReadBoundaryPath(flags);
        PathGradientBrush2 brush = new PathGradientBrush2(boundary, center);
        brush.SurroundColors(surroundColors);
        brush.FocusColor(centerColor);
        ReadGradientOptionalData(flags, (BrushBase) brush);
        // Focus scales come after the optional gradient data and are read past without being used.
        if ((flags & 64) != 0)
            SkipFocusScales();
        brush.reh(wrapMode);
        return brush;
    }

    /// <summary>
    /// Bit 2 adds a transform. Bit 4 reads blend colors and returns, so factor data is read only
    /// when bit 4 is clear and bit 8 or 16 is set. The factor block stores a count, then all first
    /// values, then all second values.
    /// </summary>
    private void ReadGradientOptionalData(int flags, BrushBase brush)
    {
        if ((flags & 2) != 0)
            brush.reh(reader.anzu());
        if ((flags & 4) != 0)
        {
            brush.wcp(ReadBlendColors());
            return;
        }
        if ((flags & 8) != 0 || (flags & 16) != 0)
        {
            int count = ReadCount(4);
            brush.wcp(new float[count]);
            brush.wcr(new float[count]);
            for (int index = 0; index < count; ++index)
                brush.wcq()[index] = reader.ReadSingle();
            for (int index = 0; index < count; ++index)
                brush.wcs()[index] = reader.ReadSingle();
        }
    }

    private void SkipFocusScales()
    {
        reader.ReadInt32();
        reader.ReadSingle();
        reader.ReadSingle();
    }

    /// <summary>
    /// Positions and colors are stored as two separate runs of count entries, so every position is
    /// read before any color.
    /// </summary>
    private RenderSettings[] ReadBlendColors()
    {
        int count = ReadCount(4);
        RenderSettings[] blends = new RenderSettings[count];
        for (int index = 0; index < count; ++index)
            blends[index] = new RenderSettings();
        for (int index = 0; index < count; ++index)
            blends[index].Resolution = reader.ReadSingle();
        for (int index = 0; index < count; ++index)
            blends[index].ColorSpace = reader.anzj();
        return blends;
    }

    /// <summary>
    /// With bit 1 set, the boundary path is size-prefixed and the position is reset to its start
    /// plus that size, so the next field is found even if txp reads fewer bytes. Otherwise txq
    /// reads it.
    /// </summary>
    private TextElement ReadBoundaryPath(int flags)
    {
        if ((flags & 1) != 0)
        {
            int size = reader.ReadInt32();
            long position = reader.BaseStream.Position;
            TextElement path = pathReader.txp();
            reader.BaseStream.Position = position + size;
            return path;
        }
        return pathReader.txq();
    }

    private PsBrush ReadTextureBrush(long endPosition)
    {
        int flags = reader.ReadInt32();
        bool hasTransform = (flags & 2) != 0;
        WrapMode wrapMode = (WrapMode) reader.ReadInt32();
        // The transform stays null when bit 2 is clear, and that null is passed to reh as is.
        TransformMatrix transform = null;
        if (hasTransform)
            transform = reader.anzu();
        // The texture's image is read with the record's end offset, and its vxl value is what the
        // brush is built from.
        ImageRecord image = imageReader.apph(endPosition);
        PsBrush brush = new PsBrush(image.vxl(), wrapMode);
        brush.reh(transform);
        return brush;
    }

    private HatchBrush2 ReadHatchBrush()
    {
        // A hatch brush holds only its style and two colors, read in the order style, foreground,
        // background.
        HatchStyle hatchStyle = (HatchStyle) reader.ReadInt32();
        ColorValue foreColor = reader.anzj();
        ColorValue backColor = reader.anzj();
        return new HatchBrush2(hatchStyle, foreColor, backColor);
    }

    private Brush2 ReadSolidBrush()
    {
        ColorValue color = reader.anzj();
        return new Brush2(color);
    }
}
