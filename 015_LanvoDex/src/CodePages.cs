/*
 * Holds code page numbers, byte-order-mark arrays and two lookup tables that the static
 * constructor builds once. One table maps charset numbers to code page numbers; the other is a set
 * of code pages that IsKnownCodePage checks. GetCodePageOrDefault translates a charset and falls
 * back to a caller default when the charset has no entry.
 */
using System.Text;

internal class CodePages
{
    public const int CodePageTwo = 2;

    public const int Oem437 = 437;

    public const int Oem850 = 850;

    public const int ShiftJis = 932;

    public const int Utf16LittleEndian = 1200;

    public const int Utf16BigEndian = 1201;

    public const int Windows1252 = 1252;

    public const int MacRoman = 10000;

    public const int Utf32LittleEndian = 12000;

    public const int Utf32BigEndian = 12001;

    public const int Utf7 = 65000;

    public const int Utf8 = 65001;

    public static readonly byte[] Utf7Characters = new byte[]
	{
		43,
		47,
		118,
		56,
		45
	};

    /// <summary>
    /// Byte-order marks. The UTF-32 little-endian mark begins with the same two bytes as the UTF-16
    /// little-endian one, so a check for FF FE alone cannot tell them apart.
    /// </summary>
    public static readonly byte[] Utf8Preamble = new byte[]
	{
		239,
		187,
		191
	};

    public static readonly byte[] Utf16LePreamble = new byte[]
	{
		255,
		254
	};

    public static readonly byte[] Utf16BePreamble = new byte[]
	{
		254,
		255
	};

    public static readonly byte[] Utf32LePreamble = new byte[]
	{
		255,
		254,
		0,
		0
	};

    public static readonly byte[] Utf32BePreamble = new byte[]
	{
		0,
		0,
		254,
		255
	};

    private static readonly IntKeyedSortedList CharsetCodePages;

    private static readonly IntKeyedSortedList KnownCodePages;

    static CodePages()
    {
        CharsetCodePages = new IntKeyedSortedList();
        KnownCodePages = new IntKeyedSortedList();

        // Flattened pairs: each even index is a charset number and the odd index after it is its
        // code page. Several charsets may share a code page, as 0 and 1 both map to 1252.
        int[] charsetPairs = new int[]
        {
            0, 1252,
            1, 1252,
            77, 10000,
            78, 10001,
            79, 10003,
            80, 10008,
            81, 10002,
            83, 10005,
            84, 10004,
            85, 10006,
            86, 10081,
            87, 10021,
            88, 10029,
            89, 10007,
            128, 932,
            129, 949,
            130, 1361,
            134, 936,
            136, 950,
            161, 1253,
            162, 1254,
            163, 1258,
            177, 1255,
            178, 1256,
            186, 1257,
            204, 1251,
            222, 874,
            238, 1250,
            254, 437,
            255, 850
        };
        for (int i = 0; i < charsetPairs.Length; i += 2)
        {
            CharsetCodePages.Add(charsetPairs[i], charsetPairs[i + 1]);
        }

        int[] knownCodePages = new int[]
        {
            37, 437, 500, 708, 720, 737, 775, 850, 852, 855,
            857, 858, 860, 861, 862, 863, 864, 865, 866, 869,
            870, 874, 875, 1026, 1047, 1140, 1141, 1142, 1143, 1144,
            1145, 1146, 1147, 1148, 1149, 1250, 1251, 1252, 1253, 1254,
            1255, 1256, 1257, 1258, 10000, 10004, 10005, 10006, 10007, 10010,
            10017, 10021, 10029, 10079, 10081, 10082, 20105, 20106, 20107, 20108,
            20127, 20269, 20273, 20277, 20278, 20280, 20284, 20285, 20290, 20297,
            20420, 20423, 20424, 20833, 20838, 20866, 20871, 20880, 20905, 20924,
            21025, 21866, 28591, 28592, 28593, 28594, 28595, 28596, 28597, 28598,
            28599, 28603, 28605, 29001, 38598
        };
        foreach (int codePage in knownCodePages)
        {
            // Only the key matters; the null values make this list act as a set.
            KnownCodePages.Add(codePage, null);
        }
    }

    private CodePages()
    {
    }

    public static int GetCodePageOrDefault(int charset, int defaultCodePage)
    {
        // A null result is taken to mean the charset has no entry: charset 128 gives 932, while
        // charset 2 is not listed and returns defaultCodePage.
        object obj = CodePages.CharsetCodePages[charset];
        bool flag = obj == null;
        int result;
        if (flag)
        {
            result = defaultCodePage;
        }
        else
        {
            result = (int)obj;
        }
        return result;
    }

    public static bool IsKnownCodePage(Encoding encoding)
    {
        // Only code pages in the static list count, so UTF-8 (65001) returns false; a null
        // encoding throws.
        return CodePages.KnownCodePages.HasKey(encoding.CodePage);
    }
}
