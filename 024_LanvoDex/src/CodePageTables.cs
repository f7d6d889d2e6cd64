/*
 * Holds static lookup data for text encodings: code page numbers, byte preambles, a table from
 * charset numbers to code pages and a set of code page numbers. The static constructor fills both
 * ActionVisitor tables through alul. GetCodePage reads the first table through aluj and falls back
 * to a caller default, while IsSupportedEncoding passes an Encoding's CodePage to alun on the
 * second. The class cannot be instantiated, so all use is through its static members.
 */
using System.Runtime.CompilerServices;
using System.Text;

internal class CodePageTables
{
    /// <summary>
    /// These are the numbers .NET reports as Encoding.CodePage, for example 65001 for Encoding.UTF8
    /// and 1200 for Encoding.Unicode.
    /// </summary>
    public const int SymbolCodePage = 2;
    public const int OemUsCodePage = 437;
    public const int OemMultilingualCodePage = 850;
    public const int ShiftJisCodePage = 932;
    public const int Utf16LeCodePage = 1200;
    public const int Utf16BeCodePage = 1201;
    public const int Windows1252CodePage = 1252;
    public const int MacRomanCodePage = 10000;
    public const int Utf32LeCodePage = 12000;
    public const int Utf32BeCodePage = 12001;
    public const int Utf7CodePage = 65000;
    public const int Utf8CodePage = 65001;
    /// <summary>
    /// Static readonly fixes only the array references; the arrays are public, so callers can still
    /// change their bytes.
    /// </summary>
    public static readonly byte[] Utf7Characters;
    public static readonly byte[] Utf8Preamble;
    public static readonly byte[] Utf16LePreamble;
    public static readonly byte[] Utf16BePreamble;
    public static readonly byte[] Utf32LePreamble;
    public static readonly byte[] Utf32BePreamble;
    /// <summary>
    /// Keyed by charset number, with a boxed int code page as each value; GetCodePage relies on
    /// every value being an int.
    /// </summary>
    private static readonly ActionVisitor CharsetCodePages;
    /// <summary>
    /// Every value stored here is null, so only the keys carry information.
    /// </summary>
    private static readonly ActionVisitor SupportedCodePages;
    /// <summary>
    /// The runtime runs this once, before the first use of the class, so both tables are filled
    /// before GetCodePage or IsSupportedEncoding can read them.
    /// </summary>
    static CodePageTables()
    {
        CodePageTables.Utf7Characters = new byte[]
		{
			43,
			47,
			118,
			56,
			45
		};
        CodePageTables.Utf8Preamble = new byte[]
		{
			239,
			187,
			191
		};
        CodePageTables.Utf16LePreamble = new byte[]
		{
			255,
			254
		};
        CodePageTables.Utf16BePreamble = new byte[]
		{
			254,
			255
		};
        // This four-byte array starts with the same two bytes as Utf16LePreamble, so any
        // comparison against these arrays has to test the longer one first, or a UTF-32
        // little-endian stream will be taken for UTF-16.
        CodePageTables.Utf32LePreamble = new byte[]
		{
			255,
			254,
			0,
			0
		};
        CodePageTables.Utf32BePreamble = new byte[]
		{
			0,
			0,
			254,
			255
		};
        CodePageTables.CharsetCodePages = new ActionVisitor();
        CodePageTables.SupportedCodePages = new ActionVisitor();
        // Keys 0 and 1 both map to 1252, so GetCodePage(0, d) and GetCodePage(1, d) return 1252
        // whatever d is.
        CodePageTables.CharsetCodePages.alul(0, 1252);
        CodePageTables.CharsetCodePages.alul(1, 1252);
        // Keys 77 to 89 map to code pages from 10000 up; key 82 is not registered, so
        // GetCodePage(82, d) returns d.
        CodePageTables.CharsetCodePages.alul(77, 10000);
        CodePageTables.CharsetCodePages.alul(78, 10001);
        CodePageTables.CharsetCodePages.alul(79, 10003);
        CodePageTables.CharsetCodePages.alul(80, 10008);
        CodePageTables.CharsetCodePages.alul(81, 10002);
        CodePageTables.CharsetCodePages.alul(83, 10005);
        CodePageTables.CharsetCodePages.alul(84, 10004);
        CodePageTables.CharsetCodePages.alul(85, 10006);
        CodePageTables.CharsetCodePages.alul(86, 10081);
        CodePageTables.CharsetCodePages.alul(87, 10021);
        CodePageTables.CharsetCodePages.alul(88, 10029);
        CodePageTables.CharsetCodePages.alul(89, 10007);
        // Keys 128 to 136 map to 932, 949, 1361, 936 and 950, none of which is registered in
        // SupportedCodePages.
        CodePageTables.CharsetCodePages.alul(128, 932);
        CodePageTables.CharsetCodePages.alul(129, 949);
        CodePageTables.CharsetCodePages.alul(130, 1361);
        CodePageTables.CharsetCodePages.alul(134, 936);
        CodePageTables.CharsetCodePages.alul(136, 950);
        CodePageTables.CharsetCodePages.alul(161, 1253);
        CodePageTables.CharsetCodePages.alul(162, 1254);
        CodePageTables.CharsetCodePages.alul(163, 1258);
        CodePageTables.CharsetCodePages.alul(177, 1255);
        CodePageTables.CharsetCodePages.alul(178, 1256);
        CodePageTables.CharsetCodePages.alul(186, 1257);
        CodePageTables.CharsetCodePages.alul(204, 1251);
        CodePageTables.CharsetCodePages.alul(222, 874);
        CodePageTables.CharsetCodePages.alul(238, 1250);
        // 254 and 255 map to the same numbers as OemUsCodePage and OemMultilingualCodePage.
        CodePageTables.CharsetCodePages.alul(254, 437);
        CodePageTables.CharsetCodePages.alul(255, 850);
        // Keys are added in ascending order from 37 to 38598. 65001, 65000, 1200, 1201, 12000 and
        // 12001, the values of the Unicode constants above, are not among them.
        CodePageTables.SupportedCodePages.alul(37, null);
        CodePageTables.SupportedCodePages.alul(437, null);
        CodePageTables.SupportedCodePages.alul(500, null);
        CodePageTables.SupportedCodePages.alul(708, null);
        CodePageTables.SupportedCodePages.alul(720, null);
        CodePageTables.SupportedCodePages.alul(737, null);
        CodePageTables.SupportedCodePages.alul(775, null);
        CodePageTables.SupportedCodePages.alul(850, null);
        CodePageTables.SupportedCodePages.alul(852, null);
        CodePageTables.SupportedCodePages.alul(855, null);
        CodePageTables.SupportedCodePages.alul(857, null);
        CodePageTables.SupportedCodePages.alul(858, null);
        CodePageTables.SupportedCodePages.alul(860, null);
        CodePageTables.SupportedCodePages.alul(861, null);
        CodePageTables.SupportedCodePages.alul(862, null);
        CodePageTables.SupportedCodePages.alul(863, null);
        CodePageTables.SupportedCodePages.alul(864, null);
        CodePageTables.SupportedCodePages.alul(865, null);
        CodePageTables.SupportedCodePages.alul(866, null);
        CodePageTables.SupportedCodePages.alul(869, null);
        CodePageTables.SupportedCodePages.alul(870, null);
        CodePageTables.SupportedCodePages.alul(874, null);
        CodePageTables.SupportedCodePages.alul(875, null);
        CodePageTables.SupportedCodePages.alul(1026, null);
        CodePageTables.SupportedCodePages.alul(1047, null);
        CodePageTables.SupportedCodePages.alul(1140, null);
        CodePageTables.SupportedCodePages.alul(1141, null);
        CodePageTables.SupportedCodePages.alul(1142, null);
        CodePageTables.SupportedCodePages.alul(1143, null);
        CodePageTables.SupportedCodePages.alul(1144, null);
        CodePageTables.SupportedCodePages.alul(1145, null);
        CodePageTables.SupportedCodePages.alul(1146, null);
        CodePageTables.SupportedCodePages.alul(1147, null);
        CodePageTables.SupportedCodePages.alul(1148, null);
        CodePageTables.SupportedCodePages.alul(1149, null);
        CodePageTables.SupportedCodePages.alul(1250, null);
        CodePageTables.SupportedCodePages.alul(1251, null);
        CodePageTables.SupportedCodePages.alul(1252, null);
        CodePageTables.SupportedCodePages.alul(1253, null);
        CodePageTables.SupportedCodePages.alul(1254, null);
        CodePageTables.SupportedCodePages.alul(1255, null);
        CodePageTables.SupportedCodePages.alul(1256, null);
        CodePageTables.SupportedCodePages.alul(1257, null);
        CodePageTables.SupportedCodePages.alul(1258, null);
        // Of the code pages from 10000 up that CharsetCodePages returns, 10000, 10004 to 10007,
        // 10021, 10029 and 10081 are registered here, while 10001, 10002, 10003 and 10008 are not.
        CodePageTables.SupportedCodePages.alul(10000, null);
        CodePageTables.SupportedCodePages.alul(10004, null);
        CodePageTables.SupportedCodePages.alul(10005, null);
        CodePageTables.SupportedCodePages.alul(10006, null);
        CodePageTables.SupportedCodePages.alul(10007, null);
        CodePageTables.SupportedCodePages.alul(10010, null);
        CodePageTables.SupportedCodePages.alul(10017, null);
        CodePageTables.SupportedCodePages.alul(10021, null);
        CodePageTables.SupportedCodePages.alul(10029, null);
        CodePageTables.SupportedCodePages.alul(10079, null);
        CodePageTables.SupportedCodePages.alul(10081, null);
        CodePageTables.SupportedCodePages.alul(10082, null);
        CodePageTables.SupportedCodePages.alul(20105, null);
        CodePageTables.SupportedCodePages.alul(20106, null);
        CodePageTables.SupportedCodePages.alul(20107, null);
        CodePageTables.SupportedCodePages.alul(20108, null);
        CodePageTables.SupportedCodePages.alul(20127, null);
        CodePageTables.SupportedCodePages.alul(20269, null);
        CodePageTables.SupportedCodePages.alul(20273, null);
        CodePageTables.SupportedCodePages.alul(20277, null);
        CodePageTables.SupportedCodePages.alul(20278, null);
        CodePageTables.SupportedCodePages.alul(20280, null);
        CodePageTables.SupportedCodePages.alul(20284, null);
        CodePageTables.SupportedCodePages.alul(20285, null);
        CodePageTables.SupportedCodePages.alul(20290, null);
        CodePageTables.SupportedCodePages.alul(20297, null);
        CodePageTables.SupportedCodePages.alul(20420, null);
        CodePageTables.SupportedCodePages.alul(20423, null);
        CodePageTables.SupportedCodePages.alul(20424, null);
        CodePageTables.SupportedCodePages.alul(20833, null);
        CodePageTables.SupportedCodePages.alul(20838, null);
        CodePageTables.SupportedCodePages.alul(20866, null);
        CodePageTables.SupportedCodePages.alul(20871, null);
        CodePageTables.SupportedCodePages.alul(20880, null);
        CodePageTables.SupportedCodePages.alul(20905, null);
        CodePageTables.SupportedCodePages.alul(20924, null);
        CodePageTables.SupportedCodePages.alul(21025, null);
        CodePageTables.SupportedCodePages.alul(21866, null);
        CodePageTables.SupportedCodePages.alul(28591, null);
        CodePageTables.SupportedCodePages.alul(28592, null);
        CodePageTables.SupportedCodePages.alul(28593, null);
        CodePageTables.SupportedCodePages.alul(28594, null);
        CodePageTables.SupportedCodePages.alul(28595, null);
        CodePageTables.SupportedCodePages.alul(28596, null);
        CodePageTables.SupportedCodePages.alul(28597, null);
        CodePageTables.SupportedCodePages.alul(28598, null);
        CodePageTables.SupportedCodePages.alul(28599, null);
        CodePageTables.SupportedCodePages.alul(28603, null);
        CodePageTables.SupportedCodePages.alul(28605, null);
        CodePageTables.SupportedCodePages.alul(29001, null);
        CodePageTables.SupportedCodePages.alul(38598, null);
    }
    /// <summary>
    /// The private constructor keeps the class static-only.
    /// </summary>
    private CodePageTables()
	{
	}
    
    public static int GetCodePage(int charset, int defaultCodePage)
	{
		// Key 2, the value of SymbolCodePage, is not registered, so GetCodePage(2, 1252) returns
		// 1252; GetCodePage(128, 1252) returns 932.
		object obj = CodePageTables.CharsetCodePages.aluj(charset);
        if (obj == null)
        {
            return defaultCodePage;
        }
        // Unboxing with (int) throws InvalidCastException if a registered value is not a boxed
        // int.
        return (int)obj;
	}

    public static bool IsSupportedEncoding(Encoding encoding)
	{
        // A null encoding throws NullReferenceException at the CodePage access; the answer depends
        // only on that number, not on the Encoding's other settings.
        return CodePageTables.SupportedCodePages.alun(encoding.CodePage);
	}
}
