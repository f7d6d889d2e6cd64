/*
 * Holds fixed code page numbers, preamble byte arrays and two lookup tables built once in the
 * static constructor. GetCodePageOrDefault reads charsetCodePages through its ᜇ member and falls
 * back to a caller value. IsCodePageSupported asks supportedCodePages, through ᜄ, about an
 * Encoding's CodePage. Both tables are only read after the static constructor runs, so any new
 * mapping has to be added there.
 */
using System.Text;

internal class CodePageInfo
{
	public const int FormatVersion = 2;

	public const int CodePage437 = 437;

	public const int CodePage850 = 850;

	public const int CodePage932 = 932;

	public const int CodePage1200 = 1200;

	public const int CodePage1201 = 1201;

	public const int CodePage1252 = 1252;

	public const int CodePage10000 = 10000;

	public const int CodePage12000 = 12000;

	public const int CodePage12001 = 12001;

	public const int CodePage65000 = 65000;

	public const int CodePage65001 = 65001;

	public static readonly byte[] Utf7OptionalChars = new byte[5] { 43, 47, 118, 56, 45 };

	/// <summary>
	/// These arrays are static readonly, so the references cannot change but their elements can;
	/// callers must not modify them.
	/// </summary>
	public static readonly byte[] Utf8Preamble = new byte[3] { 239, 187, 191 };

	public static readonly byte[] Utf16LePreamble = new byte[2] { 255, 254 };

	public static readonly byte[] Utf16BePreamble = new byte[2] { 254, 255 };

	public static readonly byte[] Utf32LePreamble = new byte[4] { 255, 254, 0, 0 };

	public static readonly byte[] Utf32BePreamble = new byte[4] { 0, 0, 254, 255 };

	/// <summary>
	/// Each entry passed to ᜂ pairs a key (all shown keys fall between 0 and 255) with an int code
	/// page; GetCodePageOrDefault unboxes these values as int.
	/// </summary>
	private static readonly spr᜔ charsetCodePages;

	/// <summary>
	/// Every entry passed to ᜂ here uses null as its second argument, so the code page number is
	/// the only data in this table.
	/// </summary>
	private static readonly spr᜔ supportedCodePages;

	/// <summary>
	/// Runs once, before the class is first used, so both tables are filled before any lookup.
	/// </summary>
	static CodePageInfo()
	{
		charsetCodePages = new spr᜔();
		supportedCodePages = new spr᜔();
		// Several keys can map to one code page, as 0 and 1 both do to 1252; named constants are
		// used where one exists and raw numbers elsewhere.
		charsetCodePages.ᜂ(0, CodePage1252);
		charsetCodePages.ᜂ(1, CodePage1252);
		charsetCodePages.ᜂ(77, CodePage10000);
		charsetCodePages.ᜂ(78, 10001);
		charsetCodePages.ᜂ(79, 10003);
		charsetCodePages.ᜂ(80, 10008);
		charsetCodePages.ᜂ(81, 10002);
		charsetCodePages.ᜂ(83, 10005);
		charsetCodePages.ᜂ(84, 10004);
		charsetCodePages.ᜂ(85, 10006);
		charsetCodePages.ᜂ(86, 10081);
		charsetCodePages.ᜂ(87, 10021);
		charsetCodePages.ᜂ(88, 10029);
		charsetCodePages.ᜂ(89, 10007);
		charsetCodePages.ᜂ(128, CodePage932);
		charsetCodePages.ᜂ(129, 949);
		charsetCodePages.ᜂ(130, 1361);
		charsetCodePages.ᜂ(134, 936);
		charsetCodePages.ᜂ(136, 950);
		charsetCodePages.ᜂ(161, 1253);
		charsetCodePages.ᜂ(162, 1254);
		charsetCodePages.ᜂ(163, 1258);
		charsetCodePages.ᜂ(177, 1255);
		charsetCodePages.ᜂ(178, 1256);
		charsetCodePages.ᜂ(186, 1257);
		charsetCodePages.ᜂ(204, 1251);
		charsetCodePages.ᜂ(222, 874);
		charsetCodePages.ᜂ(238, 1250);
		charsetCodePages.ᜂ(254, CodePage437);
		charsetCodePages.ᜂ(255, CodePage850);
		// This list is not a superset of the values above: 932, 949, 936, 950, 1361, 10001, 10002,
		// 10003 and 10008 can come from GetCodePageOrDefault without appearing here, and neither
		// do the constants 1200, 1201, 12000, 12001, 65000 or 65001.
		supportedCodePages.ᜂ(37, null);
		supportedCodePages.ᜂ(CodePage437, null);
		supportedCodePages.ᜂ(500, null);
		supportedCodePages.ᜂ(708, null);
		supportedCodePages.ᜂ(720, null);
		supportedCodePages.ᜂ(737, null);
		supportedCodePages.ᜂ(775, null);
		supportedCodePages.ᜂ(CodePage850, null);
		supportedCodePages.ᜂ(852, null);
		supportedCodePages.ᜂ(855, null);
		supportedCodePages.ᜂ(857, null);
		supportedCodePages.ᜂ(858, null);
		supportedCodePages.ᜂ(860, null);
		supportedCodePages.ᜂ(861, null);
		supportedCodePages.ᜂ(862, null);
		supportedCodePages.ᜂ(863, null);
		supportedCodePages.ᜂ(864, null);
		supportedCodePages.ᜂ(865, null);
		supportedCodePages.ᜂ(866, null);
		supportedCodePages.ᜂ(869, null);
		supportedCodePages.ᜂ(870, null);
		supportedCodePages.ᜂ(874, null);
		supportedCodePages.ᜂ(875, null);
		supportedCodePages.ᜂ(1026, null);
		supportedCodePages.ᜂ(1047, null);
		supportedCodePages.ᜂ(1140, null);
		supportedCodePages.ᜂ(1141, null);
		supportedCodePages.ᜂ(1142, null);
		supportedCodePages.ᜂ(1143, null);
		supportedCodePages.ᜂ(1144, null);
		supportedCodePages.ᜂ(1145, null);
		supportedCodePages.ᜂ(1146, null);
		supportedCodePages.ᜂ(1147, null);
		supportedCodePages.ᜂ(1148, null);
		supportedCodePages.ᜂ(1149, null);
		supportedCodePages.ᜂ(1250, null);
		supportedCodePages.ᜂ(1251, null);
		supportedCodePages.ᜂ(CodePage1252, null);
		supportedCodePages.ᜂ(1253, null);
		supportedCodePages.ᜂ(1254, null);
		supportedCodePages.ᜂ(1255, null);
		supportedCodePages.ᜂ(1256, null);
		supportedCodePages.ᜂ(1257, null);
		supportedCodePages.ᜂ(1258, null);
		supportedCodePages.ᜂ(CodePage10000, null);
		supportedCodePages.ᜂ(10004, null);
		supportedCodePages.ᜂ(10005, null);
		supportedCodePages.ᜂ(10006, null);
		supportedCodePages.ᜂ(10007, null);
		supportedCodePages.ᜂ(10010, null);
		supportedCodePages.ᜂ(10017, null);
		supportedCodePages.ᜂ(10021, null);
		supportedCodePages.ᜂ(10029, null);
		supportedCodePages.ᜂ(10079, null);
		supportedCodePages.ᜂ(10081, null);
		supportedCodePages.ᜂ(10082, null);
		supportedCodePages.ᜂ(20105, null);
		supportedCodePages.ᜂ(20106, null);
		supportedCodePages.ᜂ(20107, null);
		supportedCodePages.ᜂ(20108, null);
		supportedCodePages.ᜂ(20127, null);
		supportedCodePages.ᜂ(20269, null);
		supportedCodePages.ᜂ(20273, null);
		supportedCodePages.ᜂ(20277, null);
		supportedCodePages.ᜂ(20278, null);
		supportedCodePages.ᜂ(20280, null);
		supportedCodePages.ᜂ(20284, null);
		supportedCodePages.ᜂ(20285, null);
		supportedCodePages.ᜂ(20290, null);
		supportedCodePages.ᜂ(20297, null);
		supportedCodePages.ᜂ(20420, null);
		supportedCodePages.ᜂ(20423, null);
		supportedCodePages.ᜂ(20424, null);
		supportedCodePages.ᜂ(20833, null);
		supportedCodePages.ᜂ(20838, null);
		supportedCodePages.ᜂ(20866, null);
		supportedCodePages.ᜂ(20871, null);
		supportedCodePages.ᜂ(20880, null);
		supportedCodePages.ᜂ(20905, null);
		supportedCodePages.ᜂ(20924, null);
		supportedCodePages.ᜂ(21025, null);
		supportedCodePages.ᜂ(21866, null);
		supportedCodePages.ᜂ(28591, null);
		supportedCodePages.ᜂ(28592, null);
		supportedCodePages.ᜂ(28593, null);
		supportedCodePages.ᜂ(28594, null);
		supportedCodePages.ᜂ(28595, null);
		supportedCodePages.ᜂ(28596, null);
		supportedCodePages.ᜂ(28597, null);
		supportedCodePages.ᜂ(28598, null);
		supportedCodePages.ᜂ(28599, null);
		supportedCodePages.ᜂ(28603, null);
		supportedCodePages.ᜂ(28605, null);
		supportedCodePages.ᜂ(29001, null);
		supportedCodePages.ᜂ(38598, null);
	}

	/// <summary>
	/// The private constructor blocks instances; all members are static.
	/// </summary>
	private CodePageInfo()
	{
	}

	/// <summary>
	/// For a key registered above, such as 128, the stored value is unboxed and returned (932);
	/// when ᜇ yields null, A_1 comes back unchanged.
	/// </summary>
	public static int GetCodePageOrDefault(int A_0, int A_1)
	{
		object obj = charsetCodePages.ᜇ(A_0);
		if (obj == null)
		{
			return A_1;
		}
		return (int)obj;
	}

	/// <summary>
	/// A null Encoding throws NullReferenceException when CodePage is read, before the table is
	/// consulted.
	/// </summary>
	public static bool IsCodePageSupported(Encoding A_0)
	{
		return supportedCodePages.ᜄ(A_0.CodePage);
	}
}
