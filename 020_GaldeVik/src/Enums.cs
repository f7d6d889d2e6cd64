// Enums the barcode code uses and no file declares; members are those the code names.
using System;

public enum BarKind
{
    Start2,
    Middle,
    Check,
    Data2,
    Separator,
    Stop
}

public enum BarcodeDashType
{
    Solid,
    None,
    Top,
    Bottom
}

public enum BarcodeFormat
{
    Unknown,
    Text,
    Byte,
    Numeric,
    Mixed
}

public enum BarcodeLineType
{
    Normal,
    Full,
    HorizontalBars,
    Frame
}

public enum BarcodeMode
{
    Normal,
    Auto2,
    Manual
}

public enum CheckSumMode
{
    Auto
}

public enum Checksummer
{
    Enable,
    ᜁ,
    ᜂ,
    Auto
}

/// <summary>
/// Values are implicit, running from Code128 = 0 to Char8 = 72 in declaration order. Inserting or
/// reordering a member renumbers every later one and changes any value that was stored or cast from
/// an int.
/// </summary>
public enum CodeValue
{
    Code128,
    DataMatrix,
    Checksum,
    Mod43,
    Code93Extended,
    Code11,
    Aztec,
    Ean8,
    Msi,
    Codabar,
    Pharmacode,
    QrCode,
    Code32,
    IndustrialTwoOfFive,
    RoyalMail,
    Ean13,
    Code93,
    Gs1,
    Postnet,
    ShortEan,
    Parsed,
    Config,
    Named,
    Luhn,
    Vin,
    WeightedMod10,
    Extended,
    Mod10,
    Mod11,
    Upca,
    UpcaSupplement,
    Code1282,
    MaxiCode,
    SwissPost,
    None2,
    Standard,
    Code39,
    Code39Extended,
    Interleaved25,
    Ean128,
    Ean14,
    Itf14,
    Itf6,
    Upce,
    Planet,
    Pdf417,
    Rss14,
    RssLimited,
    RssExpanded,
    MicroQr,
    Pzn,
    Opc,
    Identcode,
    Leitcode,
    SingaporePost,
    Code16K,
    Ean2,
    Ean5,
    Gs1Databar,
    Isbn,
    Issn,
    SuffixCode1,
    SuffixCode2,
    SupplementCode1,
    SupplementCode2,
    SupplementCode3,
    SupplementCode4,
    SupplementCode5,
    SupplementCode6,
    SupplementCode7,
    Code25,
    DataBarExpanded,
    Char8
}

public enum DrawOption
{
    AntiAlias,
    None
}

public enum Encoder3
{
    Auto,
    Default
}

/// <summary>
/// A flags enum over a 64-bit long. Single-bit members combine with | and are tested with HasFlag
/// or &amp;. Members with several bits set are themselves such combinations.
/// </summary>
[Flags]
public enum EncodingMode : long
{
    /// <summary>
    /// Y_POSTAL through Checksumless take bits 0 to 27 in order, one bit each. For example, Full =
    /// 0x400 is bit 10.
    /// </summary>
    Y_POSTAL = 0x1L,
    Y_PREPOST = 0x2L,
    Y_PREPMM = 0x4L,
    Y_PREPP = 0x8L,
    Y_POST_ONLY = 0x10L,
    Y_POST = 0x20L,
    Extended = 0x40L,
    ᜐ = 0x80L,
    Standard = 0x100L,
    Default2 = 0x200L,
    Full = 0x400L,
    Mode4 = 0x800L,
    Mode5 = 0x1000L,
    Mode6 = 0x2000L,
    Mode9 = 0x4000L,
    Mode14 = 0x8000L,
    Prefixed = 0x10000L,
    PrefixedShortStart = 0x20000L,
    PrefixedShort = 0x40000L,
    PrefixedExtended = 0x80000L,
    UpcA = 0x100000L,
    ᜠ = 0x200000L,
    PatternCode = 0x400000L,
    CodecCode = 0x800000L,
    HeightCodeA = 0x1000000L,
    HeightCodeB = 0x2000000L,
    TableCode = 0x4000000L,
    Checksumless = 0x8000000L,
    /// <summary>
    /// Code128, Code39 and Code93 alias members declared further down, at bits 43, 41 and 52. C#
    /// resolves such forward references inside an enum, and an alias has the same value as its
    /// target, so the two names cannot be told apart at run time.
    /// </summary>
    Code128 = ᜆ,
    Code39 = ᜂ, // the flag of the Code 39 decoder's handler (ImageHandler)
    Code93 = ᜄ,
    /// <summary>
    /// ᜬ is bit 31, and Itf14 through ModeI take bits 32 to 40. Bits 29 and 30 have no single-bit
    /// member; they occur only inside composites such as Mode11 (0x30000000) and Mode17
    /// (0x60000000).
    /// </summary>
    ᜬ = 0x80000000L,
    Itf14 = 0x100000000L,
    ModeH = 0x200000000L,
    ModeF = 0x400000000L,
    ModeG = 0x800000000L,
    ModeB = 0x1000000000L,
    ModeC = 0x2000000000L,
    ModeE = 0x4000000000L,
    ModeD = 0x8000000000L,
    ModeI = 0x10000000000L,
    Ean8 = 0x10000000L, // the PZN decoder (Dispatcher) sets it: its handler's flag, whose check is PZN mod 11
    /// <summary>
    /// ᜈ through Gs1128 take bits 42 to 61, one each, with ᜂ (bit 41) declared further down. Gs1128
    /// at bit 61 is the highest bit any member uses.
    /// </summary>
    ᜈ = 0x40000000000L,
    ᜆ = 0x80000000000L,
    ᜅ = 0x100000000000L,
    ᜫ = 0x200000000000L,
    ᜃ = 0x400000000000L,
    ᜇ = 0x800000000000L,
    ᜏ = 0x1000000000000L,
    ᜑ = 0x2000000000000L,
    ᜩ = 0x4000000000000L,
    ᜪ = 0x8000000000000L,
    ᜄ = 0x10000000000000L,
    ᜰ = 0x20000000000000L,
    ᜮ = 0x40000000000000L,
    ᜌ = 0x80000000000000L,
    ᜉ = 0x100000000000000L,
    ᜎ = 0x200000000000000L,
    ᜊ = 0x400000000000000L,
    ᜋ = 0x800000000000000L,
    ᜀ = 0x1000000000000000L,
    Gs1128 = 0x2000000000000000L,
    Codabar = ᜀ, // the Codabar table's flag: its reader (CheckSink) is registered on it
    /// <summary>
    /// Code11 has the value 0x2, the same as Y_PREPOST. HasFlag(Code11) is therefore true whenever
    /// Y_PREPOST is set, and ToString on 2 may return either name.
    /// </summary>
    Code11 = 0x2L, // the Code 11 decoder checks with it: the factory gives 2 the C and K mod 11 check
    /// <summary>
    /// From here on, most members OR two adjacent bits: Code25 = 0xC = Y_PREPMM (0x4) | Y_PREPP
    /// (0x8). HasFlag(Code25) is true only when both bits are set, so a value holding just one of
    /// them does not match.
    /// </summary>
    Code25 = 0xCL,
    Interleaved25 = 0x18L,
    Code39Extended = 0x30L,
    Code93Extended = 0x60L,
    /// <summary>
    /// EAN8, EAN13 and Interleaved2Of5 alias the single bits Default2 (bit 9), ᜈ (bit 42) and ᜃ
    /// (bit 46). EAN8 (0x200) and Ean8 (0x10000000) are different members with different values.
    /// </summary>
    EAN8 = Default2, // the EAN-8 table's flag (its handler's; paired with ᜈ in LayoutBuilder)
    EAN13 = ᜈ, // the flag of the 13-digit UPC/EAN decoder (BarcodeEncoder8)
    /// <summary>
    /// EAN128 = 0x300 = Standard | Default2, so it contains the EAN8 bit. Any value with EAN128 set
    /// also passes HasFlag(EAN8).
    /// </summary>
    EAN128 = 0x300L,
    EAN14 = 0x600L,
    QRCode = 0xC00L,
    Interleaved2Of5 = ᜃ, // the Code 11 table's flag (the table holds the Code 11 patterns)
    Numeric = 0x3000L,
    Binary = 0x6000L,
    Pdf417 = 0xC000L,
    VariableLength = 0x18000L,
    Unknown = 0x30000L,
    Supplement = 0x60000L,
    Mode36 = 0xC0000L,
    Mode15 = 0x180000L,
    Mode0 = 0x300000L,
    Mode1 = 0x600000L,
    Mode2 = 0xC00000L,
    Mode3 = 0x1800000L,
    Mode8 = 0x3000000L,
    Mode10 = 0x6000000L,
    Mode7 = 0xC000000L,
    Mode12 = 0x18000000L,
    Mode11 = 0x30000000L,
    Mode17 = 0x60000000L,
    Mode16 = 0xC0000000L,
    Mode34 = 0x180000000L,
    Mode33 = 0x300000000L,
    Mode28 = 0x600000000L,
    Mode29 = 0xC00000000L,
    Mode30 = 0x1800000000L,
    Mode31 = 0x3000000000L,
    Mode35 = 0x6000000000L,
    Mode23 = 0xC000000000L,
    Mode25 = 0x18000000000L,
    Mode24 = 0x30000000000L,
    Mode27 = 0x60000000000L,
    Mode26 = 0xC0000000000L,
    Mode19 = 0x180000000000L,
    Mode18 = 0x300000000000L,
    Mode21 = 0x600000000000L,
    Mode20 = 0xC00000000000L,
    Mode22 = 0x1800000000000L,
    Interleaved = 0x3000000000000L,
    FourBar = 0x6000000000000L,
    /// <summary>
    /// ᜁ is 0xC000000000000, which is bits 50 and 51, that is ᜩ | ᜪ.
    /// </summary>
    ᜁ = 0xC000000000000L,
    ᜂ = 0x20000000000L, // registered: a single bit of its own
    ᜭ = 0x30000000000000L,
    ᜯ = 0x60000000000000L,
    UpcE = 0xC0000000000000L,
    UpcEan = 0x180000000000000L,
    Vin = 0x300000000000000L,
    Compact = 0x600000000000000L,
    /// <summary>
    /// All sets bits 0 to 61, the whole range any member uses, and leaves the long's top two bits,
    /// including the sign bit, clear.
    /// </summary>
    All = 0x3FFFFFFFFFFFFFFFL
}

public enum EncodingMode2
{
    First,
    Second,
    Third,
    Fourth
}

public enum ImageFormatKind
{
    Bmp,
    Gif,
    Jpeg,
    Png,
    Tiff
}

public enum ItemMode
{
    Default,
    Primary,
    None,
    LeftToRight,
    RightToLeft,
    TopToBottom,
    BottomToTop
}

public enum Placement
{
    Center,
    Below,
    Code11,
    Code128,
    Code39,
    Ean13,
    Ean8,
    Msi
}

public enum ReaderKind
{
    Component,
    Extended,
    Standard
}

public enum ResolutionType
{
    Graphics,
    UseDpi
}

public enum RotationDirection
{
    Clockwise
}

public enum ScanMode
{
    ᜀ,
    ᜁ,
    Standard,
    Default,
    None,
    Plain,
    Raw,
    Linear,
    Vertical,
    Direct,
    Extended,
    Flat,
    Strict,
    Checksum,
    Lenient
}

/// <summary>
/// None is 0 and so is the value of any unset TokenKind. The rest follow in declaration order up to
/// Auto = 17.
/// </summary>
public enum TokenKind
{
    None,
    ᜂ,
    ᜀ,
    ᜁ,
    Disable,
    ForceEnable,
    Enable,
    Strict,
    Default,
    Extended,
    Primary,
    Secondary,
    CheckDigit,
    Enabled,
    Required,
    Disabled,
    ForceDisable,
    Auto
}

/// <summary>
/// With no members, a value can only come from default or a cast. default(BorderStyle) is 0, has no
/// name, and ToString gives "0".
/// </summary>
public enum BorderStyle
{

}

/// <summary>
/// This enum has no members either, so every value is unnamed and ToString prints the number.
/// </summary>
public enum RotationStep
{

}

public enum DecodeOptions
{
    None,
    ᜀ,
    ᜁ,
    ᜂ
}

namespace GaldeVik
{
    /// <summary>
    /// Values run sequentially from 0 to 13. Although the names match EncodingMode members, casting
    /// does not carry the meaning across. For example, (EncodingMode)BarCodeType.Code11 is 1, which
    /// is Y_POSTAL, not EncodingMode.Code11 (0x2).
    /// </summary>
    public enum BarCodeType
    {
        Codabar,
        Code11,
        Code25,
        Interleaved25,
        Code39,
        Code39Extended,
        Code93,
        Code93Extended,
        Code128,
        EAN8,
        EAN13,
        EAN128,
        EAN14,
        QRCode
    }
    public enum CodabarChar
    {
        A
    }
    public enum Code128SetMode
    {
        OnlyA,
        OnlyB,
        OnlyC,
        Auto
    }
    public enum Pdf417DataMode
    {
        Auto
    }
    public enum Pdf417ECL
    {
        Level0
    }
    public enum QRCodeDataMode
    {
        Auto,
        Byte,
        Numeric,
        AlphaNumber
    }
    /// <summary>
    /// Levels are declared in ascending order of error-correction strength, as in the QR Code
    /// standard, so L = 0 up to H = 3 and the int values compare by strength.
    /// </summary>
    public enum QRCodeECL
    {
        L,
        M,
        Q,
        H
    }
}
