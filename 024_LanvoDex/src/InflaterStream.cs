/*
 * Decodes a DEFLATE stream, optionally after a zlib header, byte by byte through a 32 KB ring
 * window, and exposes the result as a read-only Stream. ReadZlibHeader resets state and checks the
 * two-byte header. ReadDecodedByte, PeekByte and ReadNextByte then take bytes from the window,
 * calling DecodeBlock whenever none are pending. DecodeBlock reads block headers through
 * ReadBlockHeader, which picks stored data, the shared fixed tables, or tables built by
 * ReadDynamicTables and BuildTable. It then emits one literal, one back-reference copy or a run of
 * stored bytes per call, with all bit input passing through ReadBits and DecodeSymbol, which share
 * bitBuffer and bitCount. When the constructor creates an InflateEngine, ReadDecodedByte and
 * PeekByte hand off to it instead.
 */
using System.IO;

/// <summary>
/// Decoding is pull-driven: nothing is read from inputStream until a reader needs a byte, and each
/// decode step refills the window only after every pending byte has been taken.
/// </summary>
internal class InflaterStream : Stream
{
    /// <summary>
    /// Returned by the byte readers once lastBlock and needNewBlock are both set: after the final
    /// block ends, after a header the reader rejects, or after a decode failure.
    /// </summary>
    public const int EndOfData = -1;

    public const int WindowSize = 32768;

    /// <summary>
    /// WindowMask is WindowSize - 1, so &amp; WindowMask wraps ring indices: (32767 + 1) &amp;
    /// 32767 = 0, and (5 - 10) &amp; 32767 = 32763 for a back-reference that reaches behind index
    /// 0.
    /// </summary>
    public const int WindowMask = 32767;

    public const int MaxCodeBits = 15;

    /// <summary>
    /// Caps checked in ReadDynamicTables: 19 code length codes, 288 literal/length codes and 30
    /// distance codes; a header that declares more fails the block.
    /// </summary>
    public const int CodeLengthCodeCount = 19;

    public const int LiteralCodeCount = 288;

    public const int DistanceCodeCount = 30;

    /// <summary>
    /// Source of compressed bytes. ReadBits, DecodeSymbol and the stored-block copy read it one
    /// byte at a time, and ReadZlibHeader rewinds it when it can seek.
    /// </summary>
    protected Stream inputStream;

    /// <summary>
    /// When true, Read returns 0 without decoding.
    /// </summary>
    private bool closed;

    private ErrorBehaviorEnum errorBehavior;

    /// <summary>
    /// Non-null only when the five-argument constructor gets a mode other than 1; ReadDecodedByte
    /// and PeekByte then delegate to it instead of the built-in decoder.
    /// </summary>
    private InflateEngine engine;

    /// <summary>
    /// Ring index of the next byte to hand out. It is also where DecodeBlock writes the next
    /// decoded output, since DecodeBlock only runs when bytesAvailable is 0.
    /// </summary>
    private int windowPosition;

    /// <summary>
    /// Count of decoded bytes starting at windowPosition that have not yet been returned; the
    /// readers decode more only when it reaches 0.
    /// </summary>
    private int bytesAvailable;

    /// <summary>
    /// Pending input bits, least significant first; bitCount says how many of its low bits are
    /// valid. Whole input bytes are appended above the valid bits.
    /// </summary>
    private int bitBuffer;

    private int bitCount;

    private HuffmanTable literalTable;

    private HuffmanTable distanceTable;

    /// <summary>
    /// False for stored blocks, which copy bytes straight from inputStream; true for fixed or
    /// dynamic Huffman blocks.
    /// </summary>
    private bool compressedBlock;

    /// <summary>
    /// Bytes of the current stored block not yet copied. The value comes from a 16-bit length
    /// field, so it is at most 65535.
    /// </summary>
    private int storedBytesRemaining;

    /// <summary>
    /// Works with lastBlock. needNewBlock alone means the next DecodeBlock reads a block header;
    /// both set together means the data has ended and the readers return EndOfData.
    /// </summary>
    private bool needNewBlock;

    private bool lastBlock;

    public HuffmanCode Code = new HuffmanCode(0, 0);

    /// <summary>
    /// 32 KB ring of recent output. Back-references copy from it, and it is also the buffer the
    /// readers take bytes from.
    /// </summary>
    private byte[] window = new byte[WindowSize];

    /// <summary>
    /// Holds the literal/length code lengths followed directly by the distance code lengths, so a
    /// repeat run in ReadDynamicTables may cross from one set into the other. BuildTable reads each
    /// part by offset.
    /// </summary>
    private int[] codeLengths = new int[LiteralCodeCount + DistanceCodeCount];

    /// <summary>
    /// Order in which the 3-bit lengths of the 19 code length symbols appear in a dynamic block
    /// header. Input entry i fills codeLengthLengths[CodeLengthOrder[i]], and symbols that are not
    /// sent keep length 0.
    /// </summary>
    private static int[] CodeLengthOrder = new int[19]
    {
        16,
        17,
        18,
        0,
        8,
        7,
        9,
        6,
        10,
        5,
        11,
        4,
        12,
        3,
        13,
        2,
        14,
        1,
        15
    };

    /// <summary>
    /// Indexed by literal/length symbol minus 257, each entry gives the extra bits to read and the
    /// base they are added to. Symbol 266 maps to index 9, (1, 13), so its one extra bit gives a
    /// length of 13 or 14. Indexes 28 to 30 all give 258 with no extra bits.
    /// </summary>
    private static SymbolInfo[] LengthBases = new SymbolInfo[31]
    {
        new SymbolInfo(0, 3),
        new SymbolInfo(0, 4),
        new SymbolInfo(0, 5),
        new SymbolInfo(0, 6),
        new SymbolInfo(0, 7),
        new SymbolInfo(0, 8),
        new SymbolInfo(0, 9),
        new SymbolInfo(0, 10),
        new SymbolInfo(1, 11),
        new SymbolInfo(1, 13),
        new SymbolInfo(1, 15),
        new SymbolInfo(1, 17),
        new SymbolInfo(2, 19),
        new SymbolInfo(2, 23),
        new SymbolInfo(2, 27),
        new SymbolInfo(2, 31),
        new SymbolInfo(3, 35),
        new SymbolInfo(3, 43),
        new SymbolInfo(3, 51),
        new SymbolInfo(3, 59),
        new SymbolInfo(4, 67),
        new SymbolInfo(4, 83),
        new SymbolInfo(4, 99),
        new SymbolInfo(4, 115),
        new SymbolInfo(5, 131),
        new SymbolInfo(5, 163),
        new SymbolInfo(5, 195),
        new SymbolInfo(5, 227),
        new SymbolInfo(0, 258),
        new SymbolInfo(0, 258),
        new SymbolInfo(0, 258)
    };

    /// <summary>
    /// Indexed by distance symbol 0 to 29 with the same scheme. Symbol 4 is (1, 5), so its distance
    /// is 5 or 6; symbol 29 is (13, 24577), which reaches at most 24577 + 8191 = 32768, the full
    /// window.
    /// </summary>
    private static SymbolInfo[] DistanceBases = new SymbolInfo[30]
    {
        new SymbolInfo(0, 1),
        new SymbolInfo(0, 2),
        new SymbolInfo(0, 3),
        new SymbolInfo(0, 4),
        new SymbolInfo(1, 5),
        new SymbolInfo(1, 7),
        new SymbolInfo(2, 9),
        new SymbolInfo(2, 13),
        new SymbolInfo(3, 17),
        new SymbolInfo(3, 25),
        new SymbolInfo(4, 33),
        new SymbolInfo(4, 49),
        new SymbolInfo(5, 65),
        new SymbolInfo(5, 97),
        new SymbolInfo(6, 129),
        new SymbolInfo(6, 193),
        new SymbolInfo(7, 257),
        new SymbolInfo(7, 385),
        new SymbolInfo(8, 513),
        new SymbolInfo(8, 769),
        new SymbolInfo(9, 1025),
        new SymbolInfo(9, 1537),
        new SymbolInfo(10, 2049),
        new SymbolInfo(10, 3073),
        new SymbolInfo(11, 4097),
        new SymbolInfo(11, 6145),
        new SymbolInfo(12, 8193),
        new SymbolInfo(12, 12289),
        new SymbolInfo(13, 16385),
        new SymbolInfo(13, 24577)
    };

    /// <summary>
    /// Lookup for fixed-code literal/length symbols, indexed by the next 9 input bits as they sit
    /// in bitBuffer, least significant first. Each entry gives the code length actually used (7, 8
    /// or 9) and the symbol, so shorter codes occupy several slots and DecodeSymbol consumes only
    /// Length bits.
    /// </summary>
    private static HuffmanCode[] FixedLiteralCodes = new HuffmanCode[512]
    {
        new HuffmanCode(7, 256),
        new HuffmanCode(8, 80),
        new HuffmanCode(8, 16),
        new HuffmanCode(8, 280),
        new HuffmanCode(7, 272),
        new HuffmanCode(8, 112),
        new HuffmanCode(8, 48),
        new HuffmanCode(9, 192),
        new HuffmanCode(7, 264),
        new HuffmanCode(8, 96),
        new HuffmanCode(8, 32),
        new HuffmanCode(9, 160),
        new HuffmanCode(8, 0),
        new HuffmanCode(8, 128),
        new HuffmanCode(8, 64),
        new HuffmanCode(9, 224),
        new HuffmanCode(7, 260),
        new HuffmanCode(8, 88),
        new HuffmanCode(8, 24),
        new HuffmanCode(9, 144),
        new HuffmanCode(7, 276),
        new HuffmanCode(8, 120),
        new HuffmanCode(8, 56),
        new HuffmanCode(9, 208),
        new HuffmanCode(7, 268),
        new HuffmanCode(8, 104),
        new HuffmanCode(8, 40),
        new HuffmanCode(9, 176),
        new HuffmanCode(8, 8),
        new HuffmanCode(8, 136),
        new HuffmanCode(8, 72),
        new HuffmanCode(9, 240),
        new HuffmanCode(7, 258),
        new HuffmanCode(8, 84),
        new HuffmanCode(8, 20),
        new HuffmanCode(8, 284),
        new HuffmanCode(7, 274),
        new HuffmanCode(8, 116),
        new HuffmanCode(8, 52),
        new HuffmanCode(9, 200),
        new HuffmanCode(7, 266),
        new HuffmanCode(8, 100),
        new HuffmanCode(8, 36),
        new HuffmanCode(9, 168),
        new HuffmanCode(8, 4),
        new HuffmanCode(8, 132),
        new HuffmanCode(8, 68),
        new HuffmanCode(9, 232),
        new HuffmanCode(7, 262),
        new HuffmanCode(8, 92),
        new HuffmanCode(8, 28),
        new HuffmanCode(9, 152),
        new HuffmanCode(7, 278),
        new HuffmanCode(8, 124),
        new HuffmanCode(8, 60),
        new HuffmanCode(9, 216),
        new HuffmanCode(7, 270),
        new HuffmanCode(8, 108),
        new HuffmanCode(8, 44),
        new HuffmanCode(9, 184),
        new HuffmanCode(8, 12),
        new HuffmanCode(8, 140),
        new HuffmanCode(8, 76),
        new HuffmanCode(9, 248),
        new HuffmanCode(7, 257),
        new HuffmanCode(8, 82),
        new HuffmanCode(8, 18),
        new HuffmanCode(8, 282),
        new HuffmanCode(7, 273),
        new HuffmanCode(8, 114),
        new HuffmanCode(8, 50),
        new HuffmanCode(9, 196),
        new HuffmanCode(7, 265),
        new HuffmanCode(8, 98),
        new HuffmanCode(8, 34),
        new HuffmanCode(9, 164),
        new HuffmanCode(8, 2),
        new HuffmanCode(8, 130),
        new HuffmanCode(8, 66),
        new HuffmanCode(9, 228),
        new HuffmanCode(7, 261),
        new HuffmanCode(8, 90),
        new HuffmanCode(8, 26),
        new HuffmanCode(9, 148),
        new HuffmanCode(7, 277),
        new HuffmanCode(8, 122),
        new HuffmanCode(8, 58),
        new HuffmanCode(9, 212),
        new HuffmanCode(7, 269),
        new HuffmanCode(8, 106),
        new HuffmanCode(8, 42),
        new HuffmanCode(9, 180),
        new HuffmanCode(8, 10),
        new HuffmanCode(8, 138),
        new HuffmanCode(8, 74),
        new HuffmanCode(9, 244),
        new HuffmanCode(7, 259),
        new HuffmanCode(8, 86),
        new HuffmanCode(8, 22),
        new HuffmanCode(8, 286),
        new HuffmanCode(7, 275),
        new HuffmanCode(8, 118),
        new HuffmanCode(8, 54),
        new HuffmanCode(9, 204),
        new HuffmanCode(7, 267),
        new HuffmanCode(8, 102),
        new HuffmanCode(8, 38),
        new HuffmanCode(9, 172),
        new HuffmanCode(8, 6),
        new HuffmanCode(8, 134),
        new HuffmanCode(8, 70),
        new HuffmanCode(9, 236),
        new HuffmanCode(7, 263),
        new HuffmanCode(8, 94),
        new HuffmanCode(8, 30),
        new HuffmanCode(9, 156),
        new HuffmanCode(7, 279),
        new HuffmanCode(8, 126),
        new HuffmanCode(8, 62),
        new HuffmanCode(9, 220),
        new HuffmanCode(7, 271),
        new HuffmanCode(8, 110),
        new HuffmanCode(8, 46),
        new HuffmanCode(9, 188),
        new HuffmanCode(8, 14),
        new HuffmanCode(8, 142),
        new HuffmanCode(8, 78),
        new HuffmanCode(9, 252),
        new HuffmanCode(7, 256),
        new HuffmanCode(8, 81),
        new HuffmanCode(8, 17),
        new HuffmanCode(8, 281),
        new HuffmanCode(7, 272),
        new HuffmanCode(8, 113),
        new HuffmanCode(8, 49),
        new HuffmanCode(9, 194),
        new HuffmanCode(7, 264),
        new HuffmanCode(8, 97),
        new HuffmanCode(8, 33),
        new HuffmanCode(9, 162),
        new HuffmanCode(8, 1),
        new HuffmanCode(8, 129),
        new HuffmanCode(8, 65),
        new HuffmanCode(9, 226),
        new HuffmanCode(7, 260),
        new HuffmanCode(8, 89),
        new HuffmanCode(8, 25),
        new HuffmanCode(9, 146),
        new HuffmanCode(7, 276),
        new HuffmanCode(8, 121),
        new HuffmanCode(8, 57),
        new HuffmanCode(9, 210),
        new HuffmanCode(7, 268),
        new HuffmanCode(8, 105),
        new HuffmanCode(8, 41),
        new HuffmanCode(9, 178),
        new HuffmanCode(8, 9),
        new HuffmanCode(8, 137),
        new HuffmanCode(8, 73),
        new HuffmanCode(9, 242),
        new HuffmanCode(7, 258),
        new HuffmanCode(8, 85),
        new HuffmanCode(8, 21),
        new HuffmanCode(8, 285),
        new HuffmanCode(7, 274),
        new HuffmanCode(8, 117),
        new HuffmanCode(8, 53),
        new HuffmanCode(9, 202),
        new HuffmanCode(7, 266),
        new HuffmanCode(8, 101),
        new HuffmanCode(8, 37),
        new HuffmanCode(9, 170),
        new HuffmanCode(8, 5),
        new HuffmanCode(8, 133),
        new HuffmanCode(8, 69),
        new HuffmanCode(9, 234),
        new HuffmanCode(7, 262),
        new HuffmanCode(8, 93),
        new HuffmanCode(8, 29),
        new HuffmanCode(9, 154),
        new HuffmanCode(7, 278),
        new HuffmanCode(8, 125),
        new HuffmanCode(8, 61),
        new HuffmanCode(9, 218),
        new HuffmanCode(7, 270),
        new HuffmanCode(8, 109),
        new HuffmanCode(8, 45),
        new HuffmanCode(9, 186),
        new HuffmanCode(8, 13),
        new HuffmanCode(8, 141),
        new HuffmanCode(8, 77),
        new HuffmanCode(9, 250),
        new HuffmanCode(7, 257),
        new HuffmanCode(8, 83),
        new HuffmanCode(8, 19),
        new HuffmanCode(8, 283),
        new HuffmanCode(7, 273),
        new HuffmanCode(8, 115),
        new HuffmanCode(8, 51),
        new HuffmanCode(9, 198),
        new HuffmanCode(7, 265),
        new HuffmanCode(8, 99),
        new HuffmanCode(8, 35),
        new HuffmanCode(9, 166),
        new HuffmanCode(8, 3),
        new HuffmanCode(8, 131),
        new HuffmanCode(8, 67),
        new HuffmanCode(9, 230),
        new HuffmanCode(7, 261),
        new HuffmanCode(8, 91),
        new HuffmanCode(8, 27),
        new HuffmanCode(9, 150),
        new HuffmanCode(7, 277),
        new HuffmanCode(8, 123),
        new HuffmanCode(8, 59),
        new HuffmanCode(9, 214),
        new HuffmanCode(7, 269),
        new HuffmanCode(8, 107),
        new HuffmanCode(8, 43),
        new HuffmanCode(9, 182),
        new HuffmanCode(8, 11),
        new HuffmanCode(8, 139),
        new HuffmanCode(8, 75),
        new HuffmanCode(9, 246),
        new HuffmanCode(7, 259),
        new HuffmanCode(8, 87),
        new HuffmanCode(8, 23),
        new HuffmanCode(8, 287),
        new HuffmanCode(7, 275),
        new HuffmanCode(8, 119),
        new HuffmanCode(8, 55),
        new HuffmanCode(9, 206),
        new HuffmanCode(7, 267),
        new HuffmanCode(8, 103),
        new HuffmanCode(8, 39),
        new HuffmanCode(9, 174),
        new HuffmanCode(8, 7),
        new HuffmanCode(8, 135),
        new HuffmanCode(8, 71),
        new HuffmanCode(9, 238),
        new HuffmanCode(7, 263),
        new HuffmanCode(8, 95),
        new HuffmanCode(8, 31),
        new HuffmanCode(9, 158),
        new HuffmanCode(7, 279),
        new HuffmanCode(8, 127),
        new HuffmanCode(8, 63),
        new HuffmanCode(9, 222),
        new HuffmanCode(7, 271),
        new HuffmanCode(8, 111),
        new HuffmanCode(8, 47),
        new HuffmanCode(9, 190),
        new HuffmanCode(8, 15),
        new HuffmanCode(8, 143),
        new HuffmanCode(8, 79),
        new HuffmanCode(9, 254),
        new HuffmanCode(7, 256),
        new HuffmanCode(8, 80),
        new HuffmanCode(8, 16),
        new HuffmanCode(8, 280),
        new HuffmanCode(7, 272),
        new HuffmanCode(8, 112),
        new HuffmanCode(8, 48),
        new HuffmanCode(9, 193),
        new HuffmanCode(7, 264),
        new HuffmanCode(8, 96),
        new HuffmanCode(8, 32),
        new HuffmanCode(9, 161),
        new HuffmanCode(8, 0),
        new HuffmanCode(8, 128),
        new HuffmanCode(8, 64),
        new HuffmanCode(9, 225),
        new HuffmanCode(7, 260),
        new HuffmanCode(8, 88),
        new HuffmanCode(8, 24),
        new HuffmanCode(9, 145),
        new HuffmanCode(7, 276),
        new HuffmanCode(8, 120),
        new HuffmanCode(8, 56),
        new HuffmanCode(9, 209),
        new HuffmanCode(7, 268),
        new HuffmanCode(8, 104),
        new HuffmanCode(8, 40),
        new HuffmanCode(9, 177),
        new HuffmanCode(8, 8),
        new HuffmanCode(8, 136),
        new HuffmanCode(8, 72),
        new HuffmanCode(9, 241),
        new HuffmanCode(7, 258),
        new HuffmanCode(8, 84),
        new HuffmanCode(8, 20),
        new HuffmanCode(8, 284),
        new HuffmanCode(7, 274),
        new HuffmanCode(8, 116),
        new HuffmanCode(8, 52),
        new HuffmanCode(9, 201),
        new HuffmanCode(7, 266),
        new HuffmanCode(8, 100),
        new HuffmanCode(8, 36),
        new HuffmanCode(9, 169),
        new HuffmanCode(8, 4),
        new HuffmanCode(8, 132),
        new HuffmanCode(8, 68),
        new HuffmanCode(9, 233),
        new HuffmanCode(7, 262),
        new HuffmanCode(8, 92),
        new HuffmanCode(8, 28),
        new HuffmanCode(9, 153),
        new HuffmanCode(7, 278),
        new HuffmanCode(8, 124),
        new HuffmanCode(8, 60),
        new HuffmanCode(9, 217),
        new HuffmanCode(7, 270),
        new HuffmanCode(8, 108),
        new HuffmanCode(8, 44),
        new HuffmanCode(9, 185),
        new HuffmanCode(8, 12),
        new HuffmanCode(8, 140),
        new HuffmanCode(8, 76),
        new HuffmanCode(9, 249),
        new HuffmanCode(7, 257),
        new HuffmanCode(8, 82),
        new HuffmanCode(8, 18),
        new HuffmanCode(8, 282),
        new HuffmanCode(7, 273),
        new HuffmanCode(8, 114),
        new HuffmanCode(8, 50),
        new HuffmanCode(9, 197),
        new HuffmanCode(7, 265),
        new HuffmanCode(8, 98),
        new HuffmanCode(8, 34),
        new HuffmanCode(9, 165),
        new HuffmanCode(8, 2),
        new HuffmanCode(8, 130),
        new HuffmanCode(8, 66),
        new HuffmanCode(9, 229),
        new HuffmanCode(7, 261),
        new HuffmanCode(8, 90),
        new HuffmanCode(8, 26),
        new HuffmanCode(9, 149),
        new HuffmanCode(7, 277),
        new HuffmanCode(8, 122),
        new HuffmanCode(8, 58),
        new HuffmanCode(9, 213),
        new HuffmanCode(7, 269),
        new HuffmanCode(8, 106),
        new HuffmanCode(8, 42),
        new HuffmanCode(9, 181),
        new HuffmanCode(8, 10),
        new HuffmanCode(8, 138),
        new HuffmanCode(8, 74),
        new HuffmanCode(9, 245),
        new HuffmanCode(7, 259),
        new HuffmanCode(8, 86),
        new HuffmanCode(8, 22),
        new HuffmanCode(8, 286),
        new HuffmanCode(7, 275),
        new HuffmanCode(8, 118),
        new HuffmanCode(8, 54),
        new HuffmanCode(9, 205),
        new HuffmanCode(7, 267),
        new HuffmanCode(8, 102),
        new HuffmanCode(8, 38),
        new HuffmanCode(9, 173),
        new HuffmanCode(8, 6),
        new HuffmanCode(8, 134),
        new HuffmanCode(8, 70),
        new HuffmanCode(9, 237),
        new HuffmanCode(7, 263),
        new HuffmanCode(8, 94),
        new HuffmanCode(8, 30),
        new HuffmanCode(9, 157),
        new HuffmanCode(7, 279),
        new HuffmanCode(8, 126),
        new HuffmanCode(8, 62),
        new HuffmanCode(9, 221),
        new HuffmanCode(7, 271),
        new HuffmanCode(8, 110),
        new HuffmanCode(8, 46),
        new HuffmanCode(9, 189),
        new HuffmanCode(8, 14),
        new HuffmanCode(8, 142),
        new HuffmanCode(8, 78),
        new HuffmanCode(9, 253),
        new HuffmanCode(7, 256),
        new HuffmanCode(8, 81),
        new HuffmanCode(8, 17),
        new HuffmanCode(8, 281),
        new HuffmanCode(7, 272),
        new HuffmanCode(8, 113),
        new HuffmanCode(8, 49),
        new HuffmanCode(9, 195),
        new HuffmanCode(7, 264),
        new HuffmanCode(8, 97),
        new HuffmanCode(8, 33),
        new HuffmanCode(9, 163),
        new HuffmanCode(8, 1),
        new HuffmanCode(8, 129),
        new HuffmanCode(8, 65),
        new HuffmanCode(9, 227),
        new HuffmanCode(7, 260),
        new HuffmanCode(8, 89),
        new HuffmanCode(8, 25),
        new HuffmanCode(9, 147),
        new HuffmanCode(7, 276),
        new HuffmanCode(8, 121),
        new HuffmanCode(8, 57),
        new HuffmanCode(9, 211),
        new HuffmanCode(7, 268),
        new HuffmanCode(8, 105),
        new HuffmanCode(8, 41),
        new HuffmanCode(9, 179),
        new HuffmanCode(8, 9),
        new HuffmanCode(8, 137),
        new HuffmanCode(8, 73),
        new HuffmanCode(9, 243),
        new HuffmanCode(7, 258),
        new HuffmanCode(8, 85),
        new HuffmanCode(8, 21),
        new HuffmanCode(8, 285),
        new HuffmanCode(7, 274),
        new HuffmanCode(8, 117),
        new HuffmanCode(8, 53),
        new HuffmanCode(9, 203),
        new HuffmanCode(7, 266),
        new HuffmanCode(8, 101),
        new HuffmanCode(8, 37),
        new HuffmanCode(9, 171),
        new HuffmanCode(8, 5),
        new HuffmanCode(8, 133),
        new HuffmanCode(8, 69),
        new HuffmanCode(9, 235),
        new HuffmanCode(7, 262),
        new HuffmanCode(8, 93),
        new HuffmanCode(8, 29),
        new HuffmanCode(9, 155),
        new HuffmanCode(7, 278),
        new HuffmanCode(8, 125),
        new HuffmanCode(8, 61),
        new HuffmanCode(9, 219),
        new HuffmanCode(7, 270),
        new HuffmanCode(8, 109),
        new HuffmanCode(8, 45),
        new HuffmanCode(9, 187),
        new HuffmanCode(8, 13),
        new HuffmanCode(8, 141),
        new HuffmanCode(8, 77),
        new HuffmanCode(9, 251),
        new HuffmanCode(7, 257),
        new HuffmanCode(8, 83),
        new HuffmanCode(8, 19),
        new HuffmanCode(8, 283),
        new HuffmanCode(7, 273),
        new HuffmanCode(8, 115),
        new HuffmanCode(8, 51),
        new HuffmanCode(9, 199),
        new HuffmanCode(7, 265),
        new HuffmanCode(8, 99),
        new HuffmanCode(8, 35),
        new HuffmanCode(9, 167),
        new HuffmanCode(8, 3),
        new HuffmanCode(8, 131),
        new HuffmanCode(8, 67),
        new HuffmanCode(9, 231),
        new HuffmanCode(7, 261),
        new HuffmanCode(8, 91),
        new HuffmanCode(8, 27),
        new HuffmanCode(9, 151),
        new HuffmanCode(7, 277),
        new HuffmanCode(8, 123),
        new HuffmanCode(8, 59),
        new HuffmanCode(9, 215),
        new HuffmanCode(7, 269),
        new HuffmanCode(8, 107),
        new HuffmanCode(8, 43),
        new HuffmanCode(9, 183),
        new HuffmanCode(8, 11),
        new HuffmanCode(8, 139),
        new HuffmanCode(8, 75),
        new HuffmanCode(9, 247),
        new HuffmanCode(7, 259),
        new HuffmanCode(8, 87),
        new HuffmanCode(8, 23),
        new HuffmanCode(8, 287),
        new HuffmanCode(7, 275),
        new HuffmanCode(8, 119),
        new HuffmanCode(8, 55),
        new HuffmanCode(9, 207),
        new HuffmanCode(7, 267),
        new HuffmanCode(8, 103),
        new HuffmanCode(8, 39),
        new HuffmanCode(9, 175),
        new HuffmanCode(8, 7),
        new HuffmanCode(8, 135),
        new HuffmanCode(8, 71),
        new HuffmanCode(9, 239),
        new HuffmanCode(7, 263),
        new HuffmanCode(8, 95),
        new HuffmanCode(8, 31),
        new HuffmanCode(9, 159),
        new HuffmanCode(7, 279),
        new HuffmanCode(8, 127),
        new HuffmanCode(8, 63),
        new HuffmanCode(9, 223),
        new HuffmanCode(7, 271),
        new HuffmanCode(8, 111),
        new HuffmanCode(8, 47),
        new HuffmanCode(9, 191),
        new HuffmanCode(8, 15),
        new HuffmanCode(8, 143),
        new HuffmanCode(8, 79),
        new HuffmanCode(9, 255)
    };

    /// <summary>
    /// 5-bit lookup for fixed-code distances. The two slots with Length 0 make DecodeSymbol return
    /// -1, so those codes stop decoding.
    /// </summary>
    private static HuffmanCode[] FixedDistanceCodes = new HuffmanCode[32]
    {
        new HuffmanCode(5, 0),
        new HuffmanCode(5, 16),
        new HuffmanCode(5, 8),
        new HuffmanCode(5, 24),
        new HuffmanCode(5, 4),
        new HuffmanCode(5, 20),
        new HuffmanCode(5, 12),
        new HuffmanCode(5, 28),
        new HuffmanCode(5, 2),
        new HuffmanCode(5, 18),
        new HuffmanCode(5, 10),
        new HuffmanCode(5, 26),
        new HuffmanCode(5, 6),
        new HuffmanCode(5, 22),
        new HuffmanCode(5, 14),
        new HuffmanCode(0, 0),
        new HuffmanCode(5, 1),
        new HuffmanCode(5, 17),
        new HuffmanCode(5, 9),
        new HuffmanCode(5, 25),
        new HuffmanCode(5, 5),
        new HuffmanCode(5, 21),
        new HuffmanCode(5, 13),
        new HuffmanCode(5, 29),
        new HuffmanCode(5, 3),
        new HuffmanCode(5, 19),
        new HuffmanCode(5, 11),
        new HuffmanCode(5, 27),
        new HuffmanCode(5, 7),
        new HuffmanCode(5, 23),
        new HuffmanCode(5, 15),
        new HuffmanCode(0, 0)
    };

    /// <summary>
    /// Shared by all instances; UseFixedTables copies these references into each stream's tables.
    /// BuildTable always allocates a new Codes array, so these shared arrays are not written after
    /// initialization.
    /// </summary>
    private static HuffmanTable FixedLiteralTable = new HuffmanTable(FixedLiteralCodes, 9);

    private static HuffmanTable FixedDistanceTable = new HuffmanTable(FixedDistanceCodes, 5);

    /// <summary>
    /// Mode 1 selects the built-in decoder. Any other mode hands the stream and the three
    /// parameters to an InflateEngine, which then serves ReadDecodedByte and PeekByte.
    /// </summary>
    public InflaterStream(Stream stream, int mode, int parameter1, int parameter2, int parameter3)
        : this(stream)
    {
        if (mode == 1)
        {
            engine = null;
        }
        else
        {
            engine = new InflateEngine(this, mode, parameter1, parameter2, parameter3);
        }
        // Leaves both tables empty; the first compressed block's header fills them.
        literalTable.Codes = null;
        distanceTable.Codes = null;
    }

    /// <summary>
    /// Only stores the source. Without a later ReadZlibHeader call, needNewBlock and lastBlock both
    /// start false, so the first DecodeBlock takes the stored path with zero bytes, which sets
    /// needNewBlock. The next call then reads a block header, so the input is decoded as raw
    /// DEFLATE from its current position.
    /// </summary>
    public InflaterStream(Stream stream)
    {
        inputStream = stream;
    }

    internal void SetErrorBehavior(ErrorBehaviorEnum behavior)
    {
        errorBehavior = behavior;
    }

    /// <summary>
    /// Resets all decoding state and reads the two-byte zlib header, from the start of the stream
    /// when the stream can seek. lastBlock is set first, so any early return leaves needNewBlock
    /// and lastBlock both true and every read returns EndOfData. Only a header that passes all
    /// checks clears lastBlock and lets the first block header be read.
    /// </summary>
    public void ReadZlibHeader()
    {
        windowPosition = 0;
        bytesAvailable = 0;
        bitBuffer = 0;
        bitCount = 0;
        compressedBlock = false;
        needNewBlock = true;
        lastBlock = true;
        if (inputStream.CanSeek)
        {
            inputStream.Seek(0L, SeekOrigin.Begin);
        }
        // CMF byte first, then FLG byte.
        int num = inputStream.ReadByte();
        int num2 = inputStream.ReadByte();
        if (num == -1 || num2 == -1)
        {
            return;
        }
        // The low nibble of CMF is the compression method; only 8, DEFLATE, is accepted.
        if ((num & 0xF) != 8)
        {
            return;
        }
        // CMF * 256 + FLG must be a multiple of 31. For example, 0x78 0x9C gives 30876 = 31 * 996.
        if (((num << 8) + num2) % 31 != 0)
        {
            return;
        }
        // Bit 5 of FLG signals a preset dictionary, and this reader rejects such headers.
        if ((num2 & 0x20) != 0)
        {
            return;
        }
        lastBlock = false;
    }

    /// <summary>
    /// Returns the next decoded byte as 0 to 255, or EndOfData. With no engine, it decodes until at
    /// least one byte is pending. It loops because a DecodeBlock call can yield zero bytes, as
    /// after an end-of-block symbol or a stored header.
    /// </summary>
    public int ReadDecodedByte()
    {
        if (engine != null)
        {
            return engine.pvw();
        }
        while (bytesAvailable == 0)
        {
            if (needNewBlock && lastBlock)
            {
                return EndOfData;
            }
            DecodeBlock();
        }
        int result = window[windowPosition];
        // Consuming a byte advances windowPosition, which is also where the next decoded data will
        // be written.
        windowPosition = (windowPosition + 1) & WindowMask;
        bytesAvailable--;
        return result;
    }

    /// <summary>
    /// Works like ReadDecodedByte but leaves windowPosition and bytesAvailable unchanged, so the
    /// next read returns this same byte. It may still decode and consume input to produce it.
    /// </summary>
    public int PeekByte()
    {
        if (engine != null)
        {
            return engine.pvv();
        }
        while (bytesAvailable == 0)
        {
            if (needNewBlock && lastBlock)
            {
                return EndOfData;
            }
            DecodeBlock();
        }
        return window[windowPosition];
    }

    /// <summary>
    /// Same steps as ReadDecodedByte, but always uses the built-in decoder, even when an engine is
    /// set.
    /// </summary>
    public int ReadNextByte()
    {
        while (bytesAvailable == 0)
        {
            if (needNewBlock && lastBlock)
            {
                return EndOfData;
            }
            DecodeBlock();
        }
        int result = window[windowPosition];
        windowPosition = (windowPosition + 1) & WindowMask;
        bytesAvailable--;
        return result;
    }

    /// <summary>
    /// Produces one unit of output at windowPosition and sets bytesAvailable to its size: up to
    /// WindowSize stored bytes, one literal, or one back-reference copy of 3 to 258 bytes. An
    /// end-of-block symbol or a failure yields 0 bytes, and failures set lastBlock and needNewBlock
    /// so the readers stop.
    /// </summary>
    private void DecodeBlock()
    {
        // A failed header has already set the end state through FailBlock, so nothing is decoded.
        if (needNewBlock && !ReadBlockHeader())
        {
            return;
        }
        if (!compressedBlock)
        {
            // Stored data is copied at most one window at a time. For example, 40000 bytes arrive
            // as 32768 and then 7232 on the next call, so pending bytes never overlap themselves
            // in the ring.
            int count = (storedBytesRemaining < WindowSize) ? storedBytesRemaining : WindowSize;
            int copied = 0;
            int storedTarget = windowPosition;
            while (copied < count)
            {
                int value = inputStream.ReadByte();
                if (value == -1)
                {
                    // Input ended inside the stored data: the bytes copied so far are still
                    // returned, then reading stops.
                    lastBlock = needNewBlock = true;
                    break;
                }
                window[storedTarget] = (byte)(value & 0xFF);
                copied++;
                storedTarget = (storedTarget + 1) & WindowMask;
            }
            bytesAvailable = copied;
            storedBytesRemaining -= count;
            if (storedBytesRemaining == 0)
            {
                needNewBlock = true;
            }
            return;
        }
        // Symbols 0 to 255 are literals, 256 ends the block, and 257 and up are lengths.
        int symbol = DecodeSymbol(literalTable);
        if (symbol == -1)
        {
            StopDecoding();
            return;
        }
        if (symbol < 256)
        {
            // A literal is written where the reader takes its next byte and is the only pending
            // byte.
            window[windowPosition] = (byte)symbol;
            bytesAvailable = 1;
            return;
        }
        if (symbol == 256)
        {
            // The next DecodeBlock reads a new header, or the readers return EndOfData if this was
            // the last block.
            needNewBlock = true;
            bytesAvailable = 0;
            return;
        }
        // For example, symbol 270 becomes index 13, (2, 23), and two extra bits of value 3 give
        // length 26.
        symbol -= 257;
        int extra = LengthBases[symbol].ExtraBits;
        if (extra > 0 && (extra = ReadBits(extra)) == -1)
        {
            StopDecoding();
            return;
        }
        int length = LengthBases[symbol].BaseValue + extra;
        int distanceCode = DecodeSymbol(distanceTable);
        if (distanceCode == -1)
        {
            StopDecoding();
            return;
        }
        extra = DistanceBases[distanceCode].ExtraBits;
        if (extra > 0 && (extra = ReadBits(extra)) == -1)
        {
            StopDecoding();
            return;
        }
        int distance = DistanceBases[distanceCode].BaseValue + extra;
        int target = windowPosition;
        // Distance counts back from windowPosition with wrap; windowPosition 2 with distance 5
        // starts at 32765.
        int source = (windowPosition - distance) & WindowMask;
        // Copying forward one byte at a time lets a copy overlap its own output. Distance 1 with
        // length 4 repeats the previous byte four times, because each written byte becomes the
        // source of the next.
        for (int i = 0; i < length; i++)
        {
            window[target] = window[source];
            target = (target + 1) & WindowMask;
            source = (source + 1) & WindowMask;
        }
        bytesAvailable = length;
    }

    /// <summary>
    /// Puts the stream in its end state and drops pending output, so every reader returns EndOfData
    /// from then on.
    /// </summary>
    private void StopDecoding()
    {
        lastBlock = needNewBlock = true;
        bytesAvailable = 0;
    }

    /// <summary>
    /// Clears both tables, then reads the 3-bit block header: bit 0 marks the final block, and the
    /// next two bits select stored (0), fixed (1) or dynamic (2) coding, while 3 fails. Returns
    /// true with needNewBlock cleared once the block is ready to decode.
    /// </summary>
    private bool ReadBlockHeader()
    {
        literalTable.Codes = null;
        distanceTable.Codes = null;
        // If input ends here, ReadBits returns -1. Its low bit sets lastBlock, and its shifted
        // value (-1 >> 1 = -1) falls to the failure branch.
        int header = ReadBits(3);
        if ((header & 1) != 0)
        {
            lastBlock = true;
        }
        header >>= 1;
        if (header == 0)
        {
            compressedBlock = false;
            // Stored data starts on a byte boundary: the rest of the partial byte is dropped, and
            // whole bytes already in the bit buffer are read before the stream.
            bitBuffer >>= bitCount & 7;
            bitCount -= bitCount & 7;
            // The length field is two bytes, low byte first; 0x34 then 0x12 gives 0x1234 = 4660
            // bytes.
            int value = ReadBits(8);
            if (value == -1)
            {
                return FailBlock();
            }
            storedBytesRemaining = value & 0xFF;
            value = ReadBits(8);
            if (value == -1)
            {
                return FailBlock();
            }
            storedBytesRemaining |= (value & 0xFF) << 8;
            // The next two bytes hold the complemented length; they are read and discarded.
            if (ReadBits(8) == -1)
            {
                return FailBlock();
            }
            if (ReadBits(8) == -1)
            {
                return FailBlock();
            }
            // Resetting the bit state means the stored bytes in DecodeBlock come straight from
            // inputStream.
            bitBuffer = 0;
            bitCount = 0;
        }
        else if (header == 1)
        {
            compressedBlock = true;
            UseFixedTables();
        }
        else if (header == 2)
        {
            compressedBlock = true;
            if (!ReadDynamicTables())
            {
                return FailBlock();
            }
        }
        else
        {
            return FailBlock();
        }
        needNewBlock = false;
        return true;
    }

    /// <summary>
    /// Sets the end state and returns false, so ReadBlockHeader can return its result in one step.
    /// DecodeBlock then decodes nothing and the readers return EndOfData.
    /// </summary>
    private bool FailBlock()
    {
        lastBlock = needNewBlock = true;
        return false;
    }

    /// <summary>
    /// Points this stream's tables at the shared fixed tables (9-bit literal, 5-bit distance)
    /// without copying them.
    /// </summary>
    private void UseFixedTables()
    {
        literalTable.Codes = FixedLiteralTable.Codes;
        literalTable.Bits = FixedLiteralTable.Bits;
        distanceTable.Codes = FixedDistanceTable.Codes;
        distanceTable.Bits = FixedDistanceTable.Bits;
    }

    /// <summary>
    /// Reads a dynamic block's code definitions in order: the counts, then the code length code,
    /// then the run-length coded lengths for every literal/length and distance symbol. It builds
    /// literalTable and distanceTable from them. An input end or an out-of-range count returns
    /// false, which ReadBlockHeader turns into FailBlock.
    /// </summary>
    private bool ReadDynamicTables()
    {
        int[] codeLengthLengths = new int[CodeLengthCodeCount];
        HuffmanTable codeLengthTable = default(HuffmanTable);
        int literalCount = ReadBits(5);
        if (literalCount == -1)
        {
            return false;
        }
        // Each count is a short field plus a base: literal counts run 257 to 288, distance counts
        // 1 to 32 and code length counts 4 to 19. The check below rejects distance counts of 31 or
        // 32.
        literalCount += 257;
        int distanceCount = ReadBits(5);
        if (distanceCount == -1)
        {
            return false;
        }
        distanceCount++;
        int codeLengthCount = ReadBits(4);
        if (codeLengthCount == -1)
        {
            return false;
        }
        codeLengthCount += 4;
        if (literalCount > LiteralCodeCount || distanceCount > DistanceCodeCount || codeLengthCount > CodeLengthCodeCount)
        {
            return false;
        }
        for (int i = 0; i < codeLengthCount; i++)
        {
            int length = ReadBits(3);
            codeLengthLengths[CodeLengthOrder[i]] = length;
            if (length == -1)
            {
                return false;
            }
        }
        // Code length symbols use at most 7 bits, since each of their lengths came from a 3-bit
        // field.
        BuildTable(codeLengthLengths, 0, CodeLengthCodeCount, ref codeLengthTable);
        int total = literalCount + distanceCount;
        // previous holds the last explicit length, for symbol 16. It starts at 0, so a leading 16
        // repeats zeros, and symbols 17 and 18 reset it to 0.
        int previous = 0;
        int index = 0;
        while (index < total)
        {
            int symbol = DecodeSymbol(codeLengthTable);
            if (symbol == -1)
            {
                return false;
            }
            // Symbol 16 repeats previous 3 to 6 times using 2 extra bits; extra bits of 2 give 5
            // copies.
            if (symbol == 16)
            {
                int repeat = ReadBits(2);
                if (repeat == -1)
                {
                    return false;
                }
                repeat += 3;
                // A run may not pass the declared total; at index 316 of total 318, a repeat of 3
                // fails.
                if (index + repeat > total)
                {
                    return false;
                }
                while (repeat > 0)
                {
                    codeLengths[index++] = previous;
                    repeat--;
                }
            }
            else if (symbol == 17)
            {
                // Symbol 17 writes 3 to 10 zeros from 3 extra bits.
                int repeat = ReadBits(3);
                if (repeat == -1)
                {
                    return false;
                }
                repeat += 3;
                if (index + repeat > total)
                {
                    return false;
                }
                previous = 0;
                while (repeat > 0)
                {
                    codeLengths[index++] = 0;
                    repeat--;
                }
            }
            else if (symbol == 18)
            {
                // Symbol 18 writes 11 to 138 zeros; extra bits of 127 give 11 + 127 = 138.
                int repeat = ReadBits(7);
                if (repeat == -1)
                {
                    return false;
                }
                repeat += 11;
                if (index + repeat > total)
                {
                    return false;
                }
                previous = 0;
                while (repeat > 0)
                {
                    codeLengths[index++] = 0;
                    repeat--;
                }
            }
            else
            {
                // Symbols 0 to 15 are used directly as lengths and become the value a later 16
                // repeats.
                codeLengths[index++] = previous = symbol;
            }
        }
        // One array supplies both tables: literal lengths start at 0 and distance lengths start at
        // literalCount.
        BuildTable(codeLengths, 0, literalCount, ref literalTable);
        BuildTable(codeLengths, literalCount, distanceCount, ref distanceTable);
        return true;
    }

    /// <summary>
    /// Builds a single-level decode table for canonical Huffman codes from lengths[offset ..
    /// offset+count). The table width is the longest length, and codes are assigned in order of
    /// length, then symbol. Each code is stored bit-reversed, because input bits are taken least
    /// significant first while codes are defined most significant first. Lengths {1, 2, 2} for
    /// symbols A, B, C give width 2: A's code 0 fills slots 0 and 2, B's code 10 reversed to 01
    /// fills slot 1, and C's code 11 fills slot 3.
    /// </summary>
    private void BuildTable(int[] lengths, int offset, int count, ref HuffmanTable table)
    {
        table.Bits = 0;
        for (int i = 0; i < count; i++)
        {
            if (lengths[i + offset] > table.Bits)
            {
                table.Bits = lengths[i + offset];
            }
        }
        // If every length is 0, Bits is 0 and the table has a single empty slot, so DecodeSymbol
        // on that table always returns -1.
        int size = 1 << table.Bits;
        table.Codes = new HuffmanCode[size];
        // Slots left with Length 0 mark bit patterns that are not codes, and DecodeSymbol rejects
        // them.
        for (int slot = 0; slot < size; slot++)
        {
            table.Codes[slot].Length = 0;
            table.Codes[slot].Value = 0;
        }
        int code = 0;
        int step = 2;
        for (int length = 1; length <= table.Bits; length++)
        {
            for (int symbol = 0; symbol < count; symbol++)
            {
                if (lengths[symbol + offset] != length)
                {
                    continue;
                }
                int reversed = 0;
                int bits = code;
                for (int j = 0; j < length; j++)
                {
                    reversed = (reversed << 1) | (bits & 1);
                    bits >>= 1;
                }
                // A code of length L decides only the low L bits of an index, so it fills every
                // slot whose low L bits match, stepping by 2^L. step starts at 2 for L = 1 and
                // doubles with each length.
                for (int slot = reversed; slot < size; slot += step)
                {
                    table.Codes[slot].Length = (ushort)length;
                    table.Codes[slot].Value = (ushort)symbol;
                }
                code++;
            }
            // The first code of the next length is the next code of this length shifted left by
            // one, as canonical codes require.
            code <<= 1;
            step <<= 1;
        }
    }

    /// <summary>
    /// Decodes one symbol by peeking table.Bits bits, looking the pattern up and then consuming
    /// only the matched entry's Length. Near the end of input there may be fewer bits than the
    /// width; the missing high bits read as 0, and the symbol is still accepted if its own code
    /// fits in the bits present. Returns -1 for no bits, too few bits or an empty slot.
    /// </summary>
    private int DecodeSymbol(HuffmanTable table)
    {
        while (bitCount < table.Bits)
        {
            int value = inputStream.ReadByte();
            if (value == -1)
            {
                break;
            }
            // Bytes are appended above the valid bits. With a width of at most 15 plus up to 7
            // leftover bits, the buffer stays within an int.
            bitBuffer |= (value & 0xFF) << bitCount;
            bitCount += 8;
        }
        HuffmanCode entry = table.Codes[bitBuffer & ((1 << table.Bits) - 1)];
        if (bitCount == 0 || bitCount < entry.Length || entry.Length == 0)
        {
            return -1;
        }
        bitBuffer >>= entry.Length;
        bitCount -= entry.Length;
        return entry.Value;
    }

    /// <summary>
    /// Returns the next count bits with the first-read bit lowest; buffered bits 1, 0, 1 with count
    /// 3 give 0b101 = 5. On end of input it returns -1 and leaves the bits already buffered in
    /// place.
    /// </summary>
    private int ReadBits(int count)
    {
        while (bitCount < count)
        {
            int value = inputStream.ReadByte();
            if (value == -1)
            {
                return -1;
            }
            bitBuffer |= (value & 0xFF) << bitCount;
            bitCount += 8;
        }
        int result = bitBuffer & ((1 << count) - 1);
        bitBuffer >>= count;
        bitCount -= count;
        return result;
    }

    /// <summary>
    /// The stream is read-only: Flush, SetLength and Write do nothing, and Seek, Length and
    /// Position report 0.
    /// </summary>
    public override void Flush()
    {
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        return 0L;
    }

    public override void SetLength(long value)
    {
    }

    /// <summary>
    /// Fills buffer one byte at a time through ReadDecodedByte, so it follows the engine when one
    /// is set. It returns fewer than count bytes only when the data ends or closed is set, and a
    /// return of 0 means the end.
    /// </summary>
    public override int Read(byte[] buffer, int offset, int count)
    {
        int num = 0;
        if (closed)
        {
            return num;
        }
        for (int i = 0; i < count; i++)
        {
            int value = ReadDecodedByte();
            if (value == -1)
            {
                return num;
            }
            num++;
            buffer[offset + i] = (byte)value;
        }
        return num;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
    }

    public override bool CanRead
    {
        get
        {
            return true;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return false;
        }
    }

    public override bool CanWrite
    {
        get
        {
            return false;
        }
    }

    public override long Length
    {
        get
        {
            return 0L;
        }
    }

    public override long Position
    {
        get
        {
            return 0L;
        }
        set
        {
        }
    }

    /// <summary>
    /// One table slot: Length is the code's bit count, where 0 means no code maps to this slot, and
    /// Value is the decoded symbol.
    /// </summary>
    public struct HuffmanCode
    {
        public ushort Length;

        public ushort Value;

        public HuffmanCode(ushort length, ushort value)
        {
            Length = length;
            Value = value;
        }

        /// <summary>
        /// True only when both the length and the symbol match.
        /// </summary>
        public bool IsSameCode(HuffmanCode other)
        {
            if (Length != other.Length)
            {
                return false;
            }
            if (Value != other.Value)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Codes has 1 &lt;&lt; Bits slots, indexed by the next Bits input bits.
    /// </summary>
    public struct HuffmanTable
    {
        public HuffmanCode[] Codes;

        public int Bits;

        public HuffmanTable(HuffmanCode[] codes, int bits)
        {
            Codes = codes;
            Bits = bits;
        }
    }

    /// <summary>
    /// Extra bits to read after a length or distance symbol, and the base they are added to.
    /// </summary>
    public struct SymbolInfo
    {
        public int ExtraBits;

        public int BaseValue;

        public SymbolInfo(int extraBits, int baseValue)
        {
            ExtraBits = extraBits;
            BaseValue = baseValue;
        }

        /// <summary>
        /// Compresses data through a DeflateOutputStream into memory. The array is taken only after
        /// deflater.adrx() returns, so anything written by then is included.
        /// </summary>
        public byte[] DeflateToBytes(byte[] data, params object[] args)
        {
            MemoryStream output = new MemoryStream();
            DeflateOutputStream deflater = new DeflateOutputStream((Stream)output);
            deflater.Write(data, 0, data.Length);
            deflater.adrx();
            return output.ToArray();
        }
    }

    /// <summary>
    /// The value stored by SetErrorBehavior.
    /// </summary>
    internal enum ErrorBehaviorEnum
    {
        Fail = 0,
        ReturnSuccessBytes = 1
    }
}
