/// <summary>
/// Holds fixed encoding data in static tables: named code-page numbers, preamble byte arrays, a map
/// from charset numbers to code pages, and a set of code pages counted as supported. The static
/// constructor fills both dictionaries once, and the two lookup methods only read them afterwards.
/// GetCodePage translates a charset through the map, with a fallback chosen by the caller.
/// IsSupportedEncoding tests an Encoding's CodePage against the set. The two tables are
/// independent, so a mapped code page need not be in the set.
/// </summary>
internal class CodePageTables {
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
	/// The preamble arrays are shared static instances. readonly protects only the reference, so
	/// writing to an element changes the array for every caller.
	/// </summary>
	public static readonly byte[] Utf7Preamble = new byte[] { 43, 47, 118, 56, 45 };

	public static readonly byte[] Utf8Preamble = new byte[3] { 239, 187, 191 };

	public static readonly byte[] Utf16LePreamble = new byte[2] { 255, 254 };

	public static readonly byte[] Utf16BePreamble = new byte[2] { 254, 255 };

	public static readonly byte[] Utf32LePreamble = new byte[4] { 255, 254, 0, 0 };

	public static readonly byte[] Utf32BePreamble = new byte[4] { 0, 0, 254, 255 };

	/// <summary>
	/// Keys are charset numbers and values are code pages. It is filled only by the static
	/// constructor and read only by GetCodePage.
	/// </summary>
	private static readonly System.Collections.Generic.Dictionary<int, int> CharsetCodePages;

	/// <summary>
	/// Used as a set: every value is null and only keys are consulted.
	/// </summary>
	private static readonly System.Collections.Generic.Dictionary<int, object> SupportedCodePages;

	/// <summary>
	/// Reading a const does not run this constructor, because consts are compiled into the caller.
	/// Dictionary.Add throws on a duplicate key, so a repeated key here would make every later use
	/// of the class throw TypeInitializationException.
	/// </summary>
	static CodePageTables() {
		CharsetCodePages = new System.Collections.Generic.Dictionary<int, int>();
		SupportedCodePages = new System.Collections.Generic.Dictionary<int, object>();
		// Keys must be unique but values need not be; charsets 0 and 1 both give 1252.
		CharsetCodePages.Add(0, 1252);
		CharsetCodePages.Add(1, 1252);
		CharsetCodePages.Add(77, 10000);
		CharsetCodePages.Add(78, 10001);
		CharsetCodePages.Add(79, 10003);
		CharsetCodePages.Add(80, 10008);
		CharsetCodePages.Add(81, 10002);
		CharsetCodePages.Add(83, 10005);
		CharsetCodePages.Add(84, 10004);
		CharsetCodePages.Add(85, 10006);
		CharsetCodePages.Add(86, 10081);
		CharsetCodePages.Add(87, 10021);
		CharsetCodePages.Add(88, 10029);
		CharsetCodePages.Add(89, 10007);
		// Targets such as 932, 949, 936, 950 and 1361 have no entry in SupportedCodePages, so
		// their encodings test as unsupported.
		CharsetCodePages.Add(128, 932);
		CharsetCodePages.Add(129, 949);
		CharsetCodePages.Add(130, 1361);
		CharsetCodePages.Add(134, 936);
		CharsetCodePages.Add(136, 950);
		CharsetCodePages.Add(161, 1253);
		CharsetCodePages.Add(162, 1254);
		CharsetCodePages.Add(163, 1258);
		CharsetCodePages.Add(177, 1255);
		CharsetCodePages.Add(178, 1256);
		CharsetCodePages.Add(186, 1257);
		CharsetCodePages.Add(204, 1251);
		CharsetCodePages.Add(222, 874);
		CharsetCodePages.Add(238, 1250);
		CharsetCodePages.Add(254, 437);
		CharsetCodePages.Add(255, 850);
		// Among the named constants, 437, 850, 1252 and 10000 appear here. The Utf* and ShiftJis
		// constants do not.
		SupportedCodePages.Add(37, null);
		SupportedCodePages.Add(437, null);
		SupportedCodePages.Add(500, null);
		SupportedCodePages.Add(708, null);
		SupportedCodePages.Add(720, null);
		SupportedCodePages.Add(737, null);
		SupportedCodePages.Add(775, null);
		SupportedCodePages.Add(850, null);
		SupportedCodePages.Add(852, null);
		SupportedCodePages.Add(855, null);
		SupportedCodePages.Add(857, null);
		SupportedCodePages.Add(858, null);
		SupportedCodePages.Add(860, null);
		SupportedCodePages.Add(861, null);
		SupportedCodePages.Add(862, null);
		SupportedCodePages.Add(863, null);
		SupportedCodePages.Add(864, null);
		SupportedCodePages.Add(865, null);
		SupportedCodePages.Add(866, null);
		SupportedCodePages.Add(869, null);
		SupportedCodePages.Add(870, null);
		SupportedCodePages.Add(874, null);
		SupportedCodePages.Add(875, null);
		SupportedCodePages.Add(1026, null);
		SupportedCodePages.Add(1047, null);
		SupportedCodePages.Add(1140, null);
		SupportedCodePages.Add(1141, null);
		SupportedCodePages.Add(1142, null);
		SupportedCodePages.Add(1143, null);
		SupportedCodePages.Add(1144, null);
		SupportedCodePages.Add(1145, null);
		SupportedCodePages.Add(1146, null);
		SupportedCodePages.Add(1147, null);
		SupportedCodePages.Add(1148, null);
		SupportedCodePages.Add(1149, null);
		SupportedCodePages.Add(1250, null);
		SupportedCodePages.Add(1251, null);
		SupportedCodePages.Add(1252, null);
		SupportedCodePages.Add(1253, null);
		SupportedCodePages.Add(1254, null);
		SupportedCodePages.Add(1255, null);
		SupportedCodePages.Add(1256, null);
		SupportedCodePages.Add(1257, null);
		SupportedCodePages.Add(1258, null);
		SupportedCodePages.Add(10000, null);
		SupportedCodePages.Add(10004, null);
		SupportedCodePages.Add(10005, null);
		SupportedCodePages.Add(10006, null);
		SupportedCodePages.Add(10007, null);
		SupportedCodePages.Add(10010, null);
		SupportedCodePages.Add(10017, null);
		SupportedCodePages.Add(10021, null);
		SupportedCodePages.Add(10029, null);
		SupportedCodePages.Add(10079, null);
		SupportedCodePages.Add(10081, null);
		SupportedCodePages.Add(10082, null);
		SupportedCodePages.Add(20105, null);
		SupportedCodePages.Add(20106, null);
		SupportedCodePages.Add(20107, null);
		SupportedCodePages.Add(20108, null);
		SupportedCodePages.Add(20127, null);
		SupportedCodePages.Add(20269, null);
		SupportedCodePages.Add(20273, null);
		SupportedCodePages.Add(20277, null);
		SupportedCodePages.Add(20278, null);
		SupportedCodePages.Add(20280, null);
		SupportedCodePages.Add(20284, null);
		SupportedCodePages.Add(20285, null);
		SupportedCodePages.Add(20290, null);
		SupportedCodePages.Add(20297, null);
		SupportedCodePages.Add(20420, null);
		SupportedCodePages.Add(20423, null);
		SupportedCodePages.Add(20424, null);
		SupportedCodePages.Add(20833, null);
		SupportedCodePages.Add(20838, null);
		SupportedCodePages.Add(20866, null);
		SupportedCodePages.Add(20871, null);
		SupportedCodePages.Add(20880, null);
		SupportedCodePages.Add(20905, null);
		SupportedCodePages.Add(20924, null);
		SupportedCodePages.Add(21025, null);
		SupportedCodePages.Add(21866, null);
		SupportedCodePages.Add(28591, null);
		SupportedCodePages.Add(28592, null);
		SupportedCodePages.Add(28593, null);
		SupportedCodePages.Add(28594, null);
		SupportedCodePages.Add(28595, null);
		SupportedCodePages.Add(28596, null);
		SupportedCodePages.Add(28597, null);
		SupportedCodePages.Add(28598, null);
		SupportedCodePages.Add(28599, null);
		SupportedCodePages.Add(28603, null);
		SupportedCodePages.Add(28605, null);
		SupportedCodePages.Add(29001, null);
		SupportedCodePages.Add(38598, null);
	}

	/// <summary>
	/// The private empty constructor prevents instances; every member is static or const.
	/// </summary>
	private CodePageTables() {
	}

	/// <summary>
	/// Example: GetCodePage(204, 1252) finds 1251, while GetCodePage(3, 1252) has no entry and
	/// returns 1252. Negative and unknown charsets fall back the same way.
	/// </summary>
	public static int GetCodePage(int charset, int defaultCodePage) {
		int codePage;
		return CharsetCodePages.TryGetValue(charset, out codePage) ? codePage : defaultCodePage;
	}

	/// <summary>
	/// A null encoding throws NullReferenceException when CodePage is read. An encoding with
	/// CodePage 1252 returns true; one with 932 returns false.
	/// </summary>
	public static bool IsSupportedEncoding(System.Text.Encoding encoding) {
		return SupportedCodePages.ContainsKey(encoding.CodePage);
	}
}
