/*
 * Holds fixed lookup data for text encodings: numeric code page constants, byte preamble arrays, a
 * table from a font charset number to a code page, and a set of code page numbers treated as
 * supported. A static constructor fills every table once, and after that MapCodePageOrDefault and
 * IsSupportedEncoding only read them. The two dictionaries are independent of each other. A
 * charset can map to a code page that the supported set does not hold, as charset 128 does with
 * 932.
 */
using System.Collections.Generic;
class CodePageTables {
	public const int SymbolCodePage = 2;

	public const int OemUsCodePage = 437;

	public const int OemMultilingualCodePage = 850;

	public const int ShiftJisCodePage = 932;

	public const int Utf16LeCodePage = 1200;

	public const int Utf16BeCodePage = 1201;

	public const int WindowsLatin1CodePage = 1252;

	public const int MacRomanCodePage = 10000;

	public const int Utf32LeCodePage = 12000;

	public const int Utf32BeCodePage = 12001;

	public const int Utf7CodePage = 65000;

	public const int Utf8CodePage = 65001;

	/// <summary>
	/// The six preamble arrays are created once in the static constructor, and every caller that
	/// reads a field gets that same array instance.
	/// </summary>
	public static readonly byte[] Utf7Preamble;

	public static readonly byte[] Utf8Preamble;

	public static readonly byte[] Utf16LePreamble;

	public static readonly byte[] Utf16BePreamble;

	public static readonly byte[] Utf32LePreamble;

	public static readonly byte[] Utf32BePreamble;

	/// <summary>
	/// Keyed by charset number, with the code page for that charset as the value. It is read only
	/// through MapCodePageOrDefault.
	/// </summary>
	private static readonly Dictionary<int, int> charsetToCodePage;

	/// <summary>
	/// Used as a set. Every value is null, and the only call made on it is ContainsKey.
	/// </summary>
	private static readonly Dictionary<int, object> supportedCodePages;

	/// <summary>
	/// Runs once, before the first use of a static field or method; the const values do not depend
	/// on it. Dictionary.Add throws on a key that is already present. A duplicated entry below
	/// would therefore make the type initializer fail, and every later use of the class would throw
	/// TypeInitializationException.
	/// </summary>
	static CodePageTables() {
		Utf7Preamble = new byte[5]
		{
			43,
			47,
			118,
			56,
			45
		};
		Utf8Preamble = new byte[3]
		{
			239,
			187,
			191
		};
		Utf16LePreamble = new byte[2]
		{
			byte.MaxValue,
			254
		};
		Utf16BePreamble = new byte[2]
		{
			254,
			255
		};
		Utf32LePreamble = new byte[4]
		{
			byte.MaxValue,
			254,
			0,
			0
		};
		Utf32BePreamble = new byte[4]
		{
			0,
			0,
			254,
			255
		};
		charsetToCodePage = new Dictionary<int, int>();
		supportedCodePages = new Dictionary<int, object>();
		// Charsets 0 and 1 both map to 1252. Charset 2 has no entry, so it falls back to whatever
		// default the caller passes.
		charsetToCodePage.Add(0, 1252);
		charsetToCodePage.Add(1, 1252);
		charsetToCodePage.Add(77, 10000);
		charsetToCodePage.Add(78, 10001);
		charsetToCodePage.Add(79, 10003);
		charsetToCodePage.Add(80, 10008);
		charsetToCodePage.Add(81, 10002);
		charsetToCodePage.Add(83, 10005);
		charsetToCodePage.Add(84, 10004);
		charsetToCodePage.Add(85, 10006);
		charsetToCodePage.Add(86, 10081);
		charsetToCodePage.Add(87, 10021);
		charsetToCodePage.Add(88, 10029);
		charsetToCodePage.Add(89, 10007);
		charsetToCodePage.Add(128, 932);
		charsetToCodePage.Add(129, 949);
		charsetToCodePage.Add(130, 1361);
		charsetToCodePage.Add(134, 936);
		charsetToCodePage.Add(136, 950);
		charsetToCodePage.Add(161, 1253);
		charsetToCodePage.Add(162, 1254);
		charsetToCodePage.Add(163, 1258);
		charsetToCodePage.Add(177, 1255);
		charsetToCodePage.Add(178, 1256);
		charsetToCodePage.Add(186, 1257);
		charsetToCodePage.Add(204, 1251);
		charsetToCodePage.Add(222, 874);
		charsetToCodePage.Add(238, 1250);
		charsetToCodePage.Add(254, 437);
		charsetToCodePage.Add(255, 850);
		// The set holds none of 1200, 1201, 12000, 12001, 65000, 65001, 932, 936, 949 or 950.
		// IsSupportedEncoding therefore returns false for encodings with any of those code pages.
		supportedCodePages.Add(37, null);
		supportedCodePages.Add(437, null);
		supportedCodePages.Add(500, null);
		supportedCodePages.Add(708, null);
		supportedCodePages.Add(720, null);
		supportedCodePages.Add(737, null);
		supportedCodePages.Add(775, null);
		supportedCodePages.Add(850, null);
		supportedCodePages.Add(852, null);
		supportedCodePages.Add(855, null);
		supportedCodePages.Add(857, null);
		supportedCodePages.Add(858, null);
		supportedCodePages.Add(860, null);
		supportedCodePages.Add(861, null);
		supportedCodePages.Add(862, null);
		supportedCodePages.Add(863, null);
		supportedCodePages.Add(864, null);
		supportedCodePages.Add(865, null);
		supportedCodePages.Add(866, null);
		supportedCodePages.Add(869, null);
		supportedCodePages.Add(870, null);
		supportedCodePages.Add(874, null);
		supportedCodePages.Add(875, null);
		supportedCodePages.Add(1026, null);
		supportedCodePages.Add(1047, null);
		supportedCodePages.Add(1140, null);
		supportedCodePages.Add(1141, null);
		supportedCodePages.Add(1142, null);
		supportedCodePages.Add(1143, null);
		supportedCodePages.Add(1144, null);
		supportedCodePages.Add(1145, null);
		supportedCodePages.Add(1146, null);
		supportedCodePages.Add(1147, null);
		supportedCodePages.Add(1148, null);
		supportedCodePages.Add(1149, null);
		supportedCodePages.Add(1250, null);
		supportedCodePages.Add(1251, null);
		supportedCodePages.Add(1252, null);
		supportedCodePages.Add(1253, null);
		supportedCodePages.Add(1254, null);
		supportedCodePages.Add(1255, null);
		supportedCodePages.Add(1256, null);
		supportedCodePages.Add(1257, null);
		supportedCodePages.Add(1258, null);
		supportedCodePages.Add(10000, null);
		supportedCodePages.Add(10004, null);
		supportedCodePages.Add(10005, null);
		supportedCodePages.Add(10006, null);
		supportedCodePages.Add(10007, null);
		supportedCodePages.Add(10010, null);
		supportedCodePages.Add(10017, null);
		supportedCodePages.Add(10021, null);
		supportedCodePages.Add(10029, null);
		supportedCodePages.Add(10079, null);
		supportedCodePages.Add(10081, null);
		supportedCodePages.Add(10082, null);
		supportedCodePages.Add(20105, null);
		supportedCodePages.Add(20106, null);
		supportedCodePages.Add(20107, null);
		supportedCodePages.Add(20108, null);
		supportedCodePages.Add(20127, null);
		supportedCodePages.Add(20269, null);
		supportedCodePages.Add(20273, null);
		supportedCodePages.Add(20277, null);
		supportedCodePages.Add(20278, null);
		supportedCodePages.Add(20280, null);
		supportedCodePages.Add(20284, null);
		supportedCodePages.Add(20285, null);
		supportedCodePages.Add(20290, null);
		supportedCodePages.Add(20297, null);
		supportedCodePages.Add(20420, null);
		supportedCodePages.Add(20423, null);
		supportedCodePages.Add(20424, null);
		supportedCodePages.Add(20833, null);
		supportedCodePages.Add(20838, null);
		supportedCodePages.Add(20866, null);
		supportedCodePages.Add(20871, null);
		supportedCodePages.Add(20880, null);
		supportedCodePages.Add(20905, null);
		supportedCodePages.Add(20924, null);
		supportedCodePages.Add(21025, null);
		supportedCodePages.Add(21866, null);
		supportedCodePages.Add(28591, null);
		supportedCodePages.Add(28592, null);
		supportedCodePages.Add(28593, null);
		supportedCodePages.Add(28594, null);
		supportedCodePages.Add(28595, null);
		supportedCodePages.Add(28596, null);
		supportedCodePages.Add(28597, null);
		supportedCodePages.Add(28598, null);
		supportedCodePages.Add(28599, null);
		supportedCodePages.Add(28603, null);
		supportedCodePages.Add(28605, null);
		supportedCodePages.Add(29001, null);
		supportedCodePages.Add(38598, null);
	}

	/// <summary>
	/// The constructor is private and empty, so the class is used only through its static members.
	/// </summary>
	private CodePageTables() {
	}

	/// <summary>
	/// Returns the mapped code page when charset is a key and defaultCodePage unchanged otherwise.
	/// For example, 128 gives 932, 255 gives 850, and 2 gives defaultCodePage. There is no range
	/// check, so negative or unknown charsets simply fall back to the default.
	/// </summary>
	public static int MapCodePageOrDefault(int charset, int defaultCodePage) {
		int codePage;
		if (charsetToCodePage.TryGetValue(charset, out codePage)) {
			return codePage;
		}
		return defaultCodePage;
	}

	/// <summary>
	/// Decides only from encoding.CodePage. An encoding whose CodePage is 1252 gives true, and one
	/// whose CodePage is 65001 gives false. A null encoding throws NullReferenceException when
	/// CodePage is read.
	/// </summary>
	public static bool IsSupportedEncoding(System.Text.Encoding encoding) {
		return supportedCodePages.ContainsKey(encoding.CodePage);
	}
}
