using System;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.Native;

internal struct TextMetrics
{
    public float Ratio;
    public short Left;
    public ushort lfEscapement;
    public short Top;
    public ushort Height;
    public short Ascent;
    public short Descent;
    public short Leading;
    public short Kerning;
    public short Advance;
    public short Baseline;
    public short Spacing;
    public short Style;
}

/// <summary>
/// The two members are meant to map in opposite directions between characters and glyph keys.
/// </summary>
internal interface ICharGlyphMap
{
    char GetChar(ComparableElement key);

    ComparableElement ToGlyph(char val);
}

internal struct IndexOffset
{
    public ushort Index;
    public short Offset;
}

/// <summary>
/// Fields follow the order of the Windows BITMAPINFOHEADER structure, so reordering or retyping
/// them changes that layout.
/// </summary>
// The build's BitmapInfoHeader is the DIB header class with its reader/writer (D: 062 BitmapInfoHeader.cs); this GDI
// struct of the same name has no compiled reader of its fields.
#if LANVODEX_024_GDI_BITMAPINFOHEADER_STRUCT
internal struct BitmapInfoHeader
{
    public int Size;
    public int Width;
    public int Height;
    public short biPlanes;
    public short BitCount;
    public DIB_COMPRESSION biCompression;
    public uint biSizeImage;
    public int biXPelsPerMeter;
    public int biYPelsPerMeter;
    public int biClrUsed;
    public int biClrImportant;
}
#endif

#if LANVODEX_024_UNNAMED_INTERFACES // PlacedValue: named by no compiled file; on a type held nowhere (ClipState)
internal struct PlacedValue
{
    public int X;
    public int Y;
    public ClipState Clip;
}
#endif

#if LANVODEX_024_UNNAMED_INTERFACES // IMatrix: named by no compiled file; on a base held nowhere (IMatrixBase)
internal interface IMatrix : IMatrixBase
{
    float ScaleX();

    float ScaleY();

    float ShearX();

    float ShearY();

    float OffsetX();

    float OffsetY();

    float[] Elements();

    IMatrix Clone();

    void Reset();

    /// <summary>
    /// The MatrixOrder argument decides whether the given matrix is applied before (Prepend) or
    /// after (Append) this one; matrix products are not commutative, so swapping the order gives a
    /// different transform.
    /// </summary>
    void Multiply(IMatrix matrix, MatrixOrder order);

    void Translate(float offsetX, float offsetY);

    void Append(IMatrix matrix);

    /// <summary>
    /// Maps a point through this matrix, returning the result through the out parameters.
    /// </summary>
    void TransformPoint(float x, float y, out float resultX, out float resultY);

    void TransformVector(float x, float y, out float resultX, out float resultY);

    /// <summary>
    /// Maps a point through the inverse of this matrix.
    /// </summary>
    void InverseTransformPoint(float x, float y, out float resultX, out float resultY);
}
#endif

internal interface ILayerItem
{
    void Refresh();

    bool IsVisible();

    bool IsEnabled();

    ElementWrapper Parent();
}

internal interface IWriter
{
    void Write(object sender, StateEventArgs args);
}

/// <summary>
/// The length travels separately from the byte array, so handlers should use it rather than
/// assuming it equals the array's length.
/// </summary>
internal delegate void ChunkReceivedHandler(RenderingOptions options, byte[] data, ulong length);

/// <summary>
/// Marked not CLS-compliant because its public fields use uint, which CLS-compliant consumers
/// cannot rely on.
/// </summary>
[CLSCompliant(false)]
internal struct TextureInfo
{
    public uint Flags;
    public string Name;
    public string Title;
    public uint Width;
    public uint Height;
    public uint Depth;
    public uint Stride;
    public uint Length;
    public UIntPair Start;
    public UIntPair End;
    public UIntPair Min;
    public UIntPair Max;
    public IntPtr Handle;
    public uint Version;
    public string Label;
    public uint Checksum;
}

#if LANVODEX_024_UNNAMED_INTERFACES // ITextState: named by no compiled file; on a type held nowhere (FontProgram3)
internal interface ITextState : IChainNode
{
    double CharacterSpacing();

    void CharacterSpacing(double value);

    double WordSpacing();

    void HorizontalScaling(double value);

    double HorizontalScaling();

    void WordSpacing(double value);

    FontProgram3 Font();

    void Font(FontProgram3 value);

    double Leading();

    void FontSize(double value);

    TextRenderingMode RenderingMode();

    void RenderingMode(TextRenderingMode value);

    double FontSize();

    void FontSize2(double value);

    double Rise();

    void Leading(double value);

    IMatrix TextMatrix();

    IMatrix LineMatrix();

    object Tag();

    void Tag(object value);

    IMatrix Transform(IMatrix matrix);
}
#endif

#if LANVODEX_024_DUPLICATE_COPIES // IConverter (AxisDefinition Convert(XmlStreamReader)): a second interface under the name of 015 InternalTypes.cs IConverter; nothing compiled implements it or calls this member
internal interface IConverter
{
    AxisDefinition Convert(XmlStreamReader reader);
}
#endif

internal interface IMessageSink
{
    void Post(object sender, string message);
}
