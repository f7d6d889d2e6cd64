/*
 * Holds the state of a GDI brush decoded from metafile records and turns it into a Brush2 for
 * drawing. Each reader method parses one record layout into style, colours, hatch or bitmap bytes,
 * and the bitmap readers switch the brush to a tiled texture. GetBrush is then called with the
 * current transform to build the brush. A new instance is a solid brush with default colours and a
 * horizontal hatch.
 */
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class MetafileBrush : IGdiObject
{
    private ArgbColor backgroundColor;

    private Brush2 brush;

    private ArgbColor foregroundColor;

    /// <summary>
    /// Object-table index, also returned as the IGdiObject handle; the record readers that carry an
    /// index overwrite it.
    /// </summary>
    private int brushIndex;

    private GdiHatchStyle hatchStyle;

    private byte[] bitmapData;

    private GdiBrushStyle brushStyle;

    private WrapMode wrapMode;

    internal MetafileBrush()
    {
        brushStyle = GdiBrushStyle.Solid;
        foregroundColor = ArgbColor.xyp;
        backgroundColor = ArgbColor.xyu;
        hatchStyle = GdiHatchStyle.Horizontal;
    }

    internal GdiBrushStyle BrushStyle
    {
        get
        {
            return brushStyle;
        }
        set
        {
            brushStyle = value;
        }
    }

    internal ArgbColor ForegroundColor
    {
        get
        {
            return foregroundColor;
        }
        set
        {
            foregroundColor = value;
        }
    }

    internal ArgbColor BackgroundColor
    {
        get
        {
            return backgroundColor;
        }
        set
        {
            backgroundColor = value;
        }
    }

    internal GdiHatchStyle HatchStyle
    {
        get
        {
            return hatchStyle;
        }
        set
        {
            hatchStyle = value;
        }
    }

    MfGdiObjectType IGdiObject.ObjectType()
    {
        return MfGdiObjectType.Brush;
    }

    // The GDI object handle is the brush's object-table index.
    int IGdiObject.Handle() => brushIndex;

    void IGdiObject.SetHandle(int handle) => brushIndex = handle;

    public int BrushIndex
    {
        get
        {
            return brushIndex;
        }
        set
        {
            brushIndex = value;
        }
    }

    /// <summary>
    /// Reads style and hatch as 16-bit values with the colour between them, whereas
    /// ReadBrushFromRecord reads the same fields as 32-bit values after an index.
    /// </summary>
    internal void ObjectType(MetafileReader reader)
    {
        brushStyle = (GdiBrushStyle)reader.ReadInt16();
        foregroundColor = reader.ncb();
        hatchStyle = (GdiHatchStyle)reader.ReadInt16();
    }

    internal void ReadTextureRecord(MetafileReader reader)
    {
        brushStyle = GdiBrushStyle.Textured;
        wrapMode = WrapMode.Tile;
        // Asks for as many bytes as the whole stream holds, so everything up to the end is taken.
        bitmapData = reader.ReadBytes((int)reader.BaseStream.Length);
    }

    internal void ReadDibPatternBytes(MetafileReader reader)
    {
        brushStyle = GdiBrushStyle.Textured;
        wrapMode = WrapMode.Tile;
        // The bitmap runs from the current position to the end of the stream.
        int bitmapsize = (int)(reader.BaseStream.Length - reader.BaseStream.Position);
        bitmapData = ImageFormatHelper.ReadEmfRecord(reader, bitmapsize);
    }

    internal void ReadBrushFromRecord(BinaryRecordReader reader)
    {
        brushIndex = reader.ReadInt32();
        brushStyle = (GdiBrushStyle)(int)reader.ReadUInt32();
        foregroundColor = reader.ajuw();
        hatchStyle = (GdiHatchStyle)reader.ReadInt32();
    }

    internal void ReadPatternRecord(BinaryRecordReader reader)
    {
        // Offsets in the record are measured from 8 bytes before the current position, so that
        // point is saved before any field is read.
        long position = reader.BaseStream.Position - 8;
        brushIndex = reader.ReadInt32();
        reader.ReadInt32();
        int bitmapOffset = reader.ReadInt32();
        int bitmapSize = reader.ReadInt32();
        reader.ReadInt32();
        int bitmapHeaderSize = reader.ReadInt32();
        // If the bitmap range lies outside the stream, the record is dropped: the index has
        // already been read, but the style and bitmap keep their old values.
        if (!IsRangeInStream(reader.BaseStream, position, bitmapOffset, bitmapSize))
        {
            return;
        }
        brushStyle = GdiBrushStyle.Textured;
        wrapMode = WrapMode.Tile;
        reader.BaseStream.Position = position + bitmapOffset;
        bitmapData = ImageLoader.ReadEmfRecordWithPayload(reader, bitmapSize, bitmapHeaderSize);
    }

    internal void ReadPatternWithColors(BinaryRecordReader reader, ArgbColor firstColor, ArgbColor secondColor)
    {
        long position = reader.BaseStream.Position - 8;
        brushIndex = reader.ReadInt32();
        reader.ReadInt32();
        int bitmapInfoOffset = reader.ReadInt32();
        reader.ReadInt32();
        int bitmapOffset = reader.ReadInt32();
        int bitmapSize = reader.ReadInt32();
        // The info offset is checked with size 0, so only its start has to lie inside the stream.
        if (!IsRangeInStream(reader.BaseStream, position, bitmapInfoOffset, 0) || !IsRangeInStream(reader.BaseStream, position, bitmapOffset, bitmapSize))
        {
            return;
        }
        reader.BaseStream.Position = position + bitmapInfoOffset;
        BitmapInfoHeader bitmapInfo = new BitmapInfoHeader();
        bitmapInfo.ahaz(reader);
        // Any value of ahao other than 1 leaves the brush as it was, apart from its index.
        if (bitmapInfo.ahao != 1)
        {
            return;
        }
        // The two given colours become the bitmap's two-entry palette.
        ArgbColor[] palette = new[]
        {
            firstColor,
            secondColor
        };
        brushStyle = GdiBrushStyle.Textured;
        wrapMode = WrapMode.Tile;
        reader.BaseStream.Position = position + bitmapOffset;
        bitmapData = ImageFormatHelper.AssembleFile(bitmapInfo, palette, reader, bitmapSize);
    }

    /// <summary>
    /// Builds a new Brush2 on each call and keeps it in the brush field. Null style returns null. A
    /// style with no case returns the brush built last, or null if none was built. Textured brushes
    /// take the given transform.
    /// </summary>
    internal Brush2 GetBrush(TransformMatrix transform)
    {
        GdiBrushStyle style = brushStyle;
        switch (style)
        {
            case GdiBrushStyle.Solid:
                brush = new ColorBrush(foregroundColor);
                break;
            case GdiBrushStyle.Null:
                return null;
            case GdiBrushStyle.Hatched:
                brush = new HatchBrush2((System.Drawing.Drawing2D.HatchStyle)hatchStyle, foregroundColor, backgroundColor);
                break;
            case GdiBrushStyle.Textured:
                TextureBrush2 textureBrush = new TextureBrush2(bitmapData, wrapMode);
                textureBrush.Transform = transform;
                brush = textureBrush;
                break;
        }
        return brush;
    }

    /// <summary>
    /// Compares size against the bytes left after begin instead of adding the two, so begin + size
    /// cannot overflow. With length 100, start 10 and offset 50, size 40 passes and size 41 fails.
    /// </summary>
    private static bool IsRangeInStream(Stream stream, long start, int offset, int size)
    {
        long begin = start + offset;
        return offset >= 0 && size >= 0 && begin >= 0 && begin <= stream.Length && size <= stream.Length - begin;
    }

}
