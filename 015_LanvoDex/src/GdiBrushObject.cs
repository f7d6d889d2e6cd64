/// <summary>
/// Holds the state of one metafile brush object and turns it into a PsBrush. One of the Read
/// methods first fills the style, colors and optional texture bytes from a record; each one takes a
/// MetafileReader or MetafileReader2 and expects a different record layout. CreateBrush then picks
/// the brush kind from brushStyle. For solid brushes the hatchColor field serves as the fill color.
/// Handle is set by the 32-bit record readers and can also be set from outside.
/// </summary>
internal class GdiBrushObject : MfObject {
    private ArgbColor backColor;
    private PsBrush brush;
    private ArgbColor hatchColor;
    private int handle;
    private LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiHatchStyle hatchStyle;
    private byte[] textureData;
    private LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle brushStyle;
    private System.Drawing.Drawing2D.WrapMode wrapMode;
    internal GdiBrushObject() {
        // Defaults used when no Read method overrides them: a solid brush in ArgbMinus1, with
        // ArgbZero as the hatch background.
        brushStyle = LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle.Solid;
        hatchColor = ArgbColor.ArgbMinus1;
        backColor = ArgbColor.ArgbZero;
        hatchStyle = LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiHatchStyle.Horizontal;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle BrushStyle() {
        return brushStyle;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void BrushStyle(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle value) {
        brushStyle = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ArgbColor HatchColor() {
        return hatchColor;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void HatchColor(ArgbColor value) {
        hatchColor = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ArgbColor BackColor() {
        return backColor;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void BackColor(ArgbColor value) {
        backColor = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiHatchStyle HatchStyle() {
        return hatchStyle;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void HatchStyle(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiHatchStyle value) {
        hatchStyle = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType MfObject.ObjectType() {
        return LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType.Brush;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int Handle() {
        return handle;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Handle(int value) {
        handle = value;
    }
    internal void ReadBrush(MetafileReader2 reader) {
        // This layout uses 16-bit style and hatch fields around the color and carries no handle.
        brushStyle = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle)reader.ReadInt16();
        hatchColor = reader.ReadRgbColor();
        hatchStyle = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiHatchStyle)reader.ReadInt16();
    }
    internal void ReadTexture(MetafileReader2 reader) {
        brushStyle = LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle.Textured;
        wrapMode = System.Drawing.Drawing2D.WrapMode.Tile;
        // The count is the stream's total length. ReadTextureData instead passes only the bytes
        // left after the current position.
        textureData = reader.ReadBytes((int)reader.BaseStream.Length);
    }
    internal void ReadTextureData(MetafileReader2 reader) {
        brushStyle = LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle.Textured;
        wrapMode = System.Drawing.Drawing2D.WrapMode.Tile;
        int remaining = (int)(reader.BaseStream.Length - reader.BaseStream.Position);
        textureData = ImageFileHelper.ReadLengthPrefixedBlock(reader, remaining);
    }
    /// <summary>
    /// Unlike ReadBrush, this layout starts with the handle and stores the style and hatch as
    /// 32-bit values.
    /// </summary>
    internal void ReadLogBrush(MetafileReader reader) {
        handle = reader.ReadInt32();
        brushStyle = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle)reader.ReadUInt32();
        hatchColor = reader.ReadRgbColor();
        hatchStyle = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiHatchStyle)reader.ReadInt32();
    }
    internal void ReadDibPatternBrush(MetafileReader reader) {
        // Offsets in the record are relative to its start, which lies 8 bytes before the position
        // on entry. The caller must already have consumed exactly those 8 bytes. Example: a record
        // at byte 100 is entered at 108, and a headerOffset of 40 seeks to 140.
        int recordStart = (int)reader.BaseStream.Position - 8;
        handle = reader.ReadInt32();
        brushStyle = LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle.Textured;
        wrapMode = System.Drawing.Drawing2D.WrapMode.Tile;
        // The two discarded fields are skipped only to keep the reader aligned. The texture is
        // read from the header offset using headerSize and bitsSize.
        reader.ReadInt32();
        int headerOffset = reader.ReadInt32();
        int headerSize = reader.ReadInt32();
        reader.ReadInt32();
        int bitsSize = reader.ReadInt32();
        reader.BaseStream.Position = recordStart + headerOffset;
        textureData = ImageFileHelper.ReadSizedBlock(reader, headerSize, bitsSize);
    }
    internal void ReadPatternBrush(MetafileReader reader, ArgbColor foreground, ArgbColor background) {
        // The same 8-byte rule as in ReadDibPatternBrush applies, but this layout supplies a
        // separate offset for the bits. The header size field is skipped because the header is
        // parsed directly.
        int recordStart = (int)reader.BaseStream.Position - 8;
        handle = reader.ReadInt32();
        reader.ReadInt32();
        int headerOffset = reader.ReadInt32();
        reader.ReadInt32();
        int bitsOffset = reader.ReadInt32();
        int bitsSize = reader.ReadInt32();
        reader.BaseStream.Position = recordStart + headerOffset;
        BitmapInfoHeader header = new BitmapInfoHeader();
        header.Read(reader);
        // Only 1-bit bitmaps are converted. For any other depth the method returns after setting
        // the handle, leaving the style, wrap mode and texture as they were.
        if (header.BitCount != 1) {
            return;
        }
        // Two entries for the two possible pixel values, with foreground first and background
        // second.
        ArgbColor[] palette = new ArgbColor[]{foreground, background};
        brushStyle = LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle.Textured;
        wrapMode = System.Drawing.Drawing2D.WrapMode.Tile;
        // The header read moved the stream, so it is repositioned to the bits before assembly.
        reader.BaseStream.Position = recordStart + bitsOffset;
        textureData = ImageFileHelper.AssembleRecordPayload(header, palette, reader, bitsSize);
    }
    /// <summary>
    /// Each call builds a new brush and stores it in the brush field. A Null style returns null
    /// without touching that field. A style matched by no case returns whatever brush the last call
    /// stored, or null if there was none.
    /// </summary>
    internal PsBrush CreateBrush(TransformMatrix transform) {
        switch (brushStyle) {
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle.Solid:
            brush = new SolidPaintBrush(hatchColor);
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle.Null:
            return null;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle.Hatched:
            // The GDI hatch value is cast numerically to the System.Drawing hatch style, so the
            // two enums must share their numbering.
            brush = new HatchBrush2((System.Drawing.Drawing2D.HatchStyle)hatchStyle, hatchColor, backColor);
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiBrushStyle.Textured:
            PsTextureBrush textureBrush = new PsTextureBrush(textureData, wrapMode);
            textureBrush.SetTransform(transform);
            brush = textureBrush;
            break;
        }
        return brush;
    }
}
