/*
 * Maps numeric charset identifiers to code pages through a static table, and recognizes a
 * byte-order preamble at the start of a buffer to choose an Encoding. The static constructor fills
 * the individual preamble arrays first, then gathers them into Preambles beside a parallel
 * PreambleEncodings array, so index i of one matches index i of the other. DetectEncoding walks
 * those arrays in order and stops at the first match, and LookupCodePage falls back to the
 * caller's default for unknown charsets.
 */
using System.Collections;
using System.Text;

internal class CodePageDetector
{
	/// <summary>
	/// Code page numbers offered to callers; Utf32BigEndian is the same number passed to
	/// Encoding.GetEncoding for the big-endian UTF-32 entry.
	/// </summary>
	public const int MacCodePage = 2;

	public const int OemUnitedStates = 437;

	public const int OemMultilingualLatin1 = 850;

	public const int Utf16LittleEndian = 1200;

	public const int Utf16BigEndian = 1201;

	public const int WindowsLatin1 = 1252;

	public const int MacRoman = 10000;

	public const int Utf32LittleEndian = 12000;

	public const int Utf32BigEndian = 12001;

	public const int Utf7 = 65000;

	public const int Utf8 = 65001;

	/// <summary>
	/// Keys and values are boxed numbers; LookupCodePage unboxes a found value as int.
	/// </summary>
	private static readonly Hashtable CharsetToCodePage;

	private static readonly byte[] Utf7Preamble;

	private static readonly byte[] Utf8Preamble;

	private static readonly byte[] Utf16LePreamble;

	private static readonly byte[] Utf16BePreamble;

	private static readonly byte[] Utf32LePreamble;

	private static readonly byte[] Utf32BePreamble;

	/// <summary>
	/// Order matters: the two bytes of Utf16LePreamble are the first two of Utf32LePreamble, so the
	/// four-byte one comes earlier or a UTF-32 little-endian buffer would be read as UTF-16.
	/// </summary>
	private static readonly byte[][] Preambles;

	/// <summary>
	/// Must stay index-aligned with Preambles.
	/// </summary>
	private static readonly Encoding[] PreambleEncodings;

	private CodePageDetector()
	{
	}

	/// <summary>
	/// Hashtable returns null for a missing key, which is how an unknown charset falls through to
	/// defaultCodePage.
	/// </summary>
	public static int LookupCodePage(int charset, int defaultCodePage)
	{
		object obj = CharsetToCodePage[charset];
		if (obj == null)
		{
			return defaultCodePage;
		}
		return (int)obj;
	}

	/// <summary>
	/// Only the first length bytes count, and a preamble longer than length is skipped, so a 2-byte
	/// buffer can match only two-byte preambles. With no match it returns null and preambleLength
	/// 0; otherwise preambleLength is the number of leading bytes to skip before decoding. data
	/// must hold at least length bytes.
	/// </summary>
	public static Encoding DetectEncoding(byte[] data, int length, out int preambleLength)
	{
		Encoding result = null;
		preambleLength = 0;
		for (int num = 0; num < Preambles.Length && result == null; num++)
		{
			byte[] array = Preambles[num];
			int num2 = array.Length;
			if (num2 > length)
			{
				continue;
			}
			bool flag = true;
			for (int i = 0; i < num2; i++)
			{
				if (array[i] != data[i])
				{
					flag = false;
					break;
				}
			}
			if (flag)
			{
				result = PreambleEncodings[num];
				preambleLength = num2;
			}
		}
		return result;
	}

	/// <summary>
	/// The single preamble fields are set before the array initializers read them, otherwise
	/// Preambles would hold nulls.
	/// </summary>
	static CodePageDetector()
	{
		Utf7Preamble = new byte[5] { 43, 47, 118, 56, 45 };
		Utf8Preamble = new byte[3] { 239, 187, 191 };
		Utf16LePreamble = new byte[2] { 255, 254 };
		Utf16BePreamble = new byte[2] { 254, 255 };
		Utf32LePreamble = new byte[4] { 255, 254, 0, 0 };
		Utf32BePreamble = new byte[4] { 0, 0, 254, 255 };
		Preambles = new byte[6][]
		{
			Utf8Preamble,
			Utf7Preamble,
			Utf32LePreamble,
			Utf32BePreamble,
			Utf16LePreamble,
			Utf16BePreamble
		};
		PreambleEncodings = new Encoding[6]
		{
			Encoding.UTF8,
			Encoding.UTF7,
			Encoding.UTF32,
			Encoding.GetEncoding(12001),
			Encoding.Unicode,
			Encoding.BigEndianUnicode
		};
		// Charsets not listed here fall back to the caller's default in LookupCodePage.
		CharsetToCodePage = new Hashtable();
		CharsetToCodePage.Add(0, 1252);
		CharsetToCodePage.Add(1, 1252);
		CharsetToCodePage.Add(77, 10000);
		CharsetToCodePage.Add(78, 10001);
		CharsetToCodePage.Add(79, 10003);
		CharsetToCodePage.Add(80, 10008);
		CharsetToCodePage.Add(81, 10002);
		CharsetToCodePage.Add(83, 10005);
		CharsetToCodePage.Add(84, 10004);
		CharsetToCodePage.Add(85, 10006);
		CharsetToCodePage.Add(86, 10081);
		CharsetToCodePage.Add(87, 10021);
		CharsetToCodePage.Add(88, 10029);
		CharsetToCodePage.Add(89, 10007);
		CharsetToCodePage.Add(128, 932);
		CharsetToCodePage.Add(129, 949);
		CharsetToCodePage.Add(130, 1361);
		CharsetToCodePage.Add(134, 936);
		CharsetToCodePage.Add(136, 950);
		CharsetToCodePage.Add(161, 1253);
		CharsetToCodePage.Add(162, 1254);
		CharsetToCodePage.Add(163, 1258);
		CharsetToCodePage.Add(177, 1255);
		CharsetToCodePage.Add(178, 1256);
		CharsetToCodePage.Add(186, 1257);
		CharsetToCodePage.Add(204, 1251);
		CharsetToCodePage.Add(222, 874);
		CharsetToCodePage.Add(238, 1250);
		CharsetToCodePage.Add(254, 437);
		CharsetToCodePage.Add(byte.MaxValue, 850);
	}

	/// <summary>
	/// Returns the Utf7Preamble array held by the class.
	/// </summary>
	public static byte[] Utf7Base64Chars()
	{
		return Utf7Preamble;
	}
}
