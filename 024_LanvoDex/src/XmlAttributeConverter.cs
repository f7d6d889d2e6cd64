/*
 * Stores typed values as the text content of XML elements and reads them back from strings. Each
 * non-string SetAttribute overload turns its value into text and passes it to the string overload,
 * which clears the element through RemoveAllChildren and appends a single text node; AppendChild
 * clears the element the same way before adding one child element. The Parse methods convert text
 * back: a failed number parse yields zero, and the date parsers try further formats or fall back
 * to the current time.
 */
using System;
using System.Globalization;
using System.Xml;
using LanvoDex.Actions;

internal class XmlAttributeConverter
{
	private const string FalseString = "False";

	private const string TrueString = "True";

	private const string NumberPattern = "^[+-]?[\\d]+([.]?[\\d])*$";

	private const string DateTimeFormat = "yyyy-MM-ddTHH:mm:ss";

	public static void SetAttribute(XmlElement A_0, string A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("Ù\u0003\u0005F\u0000BÜì\0\0ÓÙóîöÚÑÝÈÝÍÌ\u0016ßÚ×Ø÷÷Ñà", 11));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("Ù\u0003\u0005F\u0002BÜì\0\0ÓÙóîöÚÑÝÈÝÍÌ\u0016ßÚ×Ø÷÷Ñà", 11));
		}
		// Clearing first makes the element end with exactly one text child, so a repeated call
		// replaces the old content instead of adding to it.
		RemoveAllChildren(A_0);
		// The node is made by the element's own document because a node from another document
		// cannot be appended.
		XmlText xmlText = A_0.OwnerDocument.CreateTextNode(A_1);
		A_0.AppendChild(xmlText);
	}

	public static void SetAttribute(XmlElement A_0, bool A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("Ù\u0003\u0005F\u0000BÜì\0\0ÓÙóîöÚÑÝÈÝÍÌ\u0016ßÚ×Ø÷÷Ñà", 8));
		}
		string a = ((!A_1) ? PdfNamedAction.b("Ù\u0003\u0005F\u0002BÜì\0\0ÓÙóîöÚÑÝÈÝÍÌ\u0016ßÚ×Ø÷÷Ñà", 8) : PdfNamedAction.b("Ù\u0003\u0005F\u0001BÜì\0\0ÓÙóîöÚÑÝÈÝÍÌ\u0016ßÚ×Ø÷÷Ñà", 8));
		SetAttribute(A_0, a);
	}

	public static bool ParseBool(string A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("Ù\u0003\u0005F\u0005BÜì\0\0ÓÙóîöÚÑÝÈÝÍÌ\u0016ßÚ×Ø÷÷Ñà", 13));
		}
		// The comparison is ordinal and case-sensitive, so any other text, including a different
		// casing, gives false.
		return A_0.Equals(PdfNamedAction.b("Ù\u0003\u0005F\u0004BÜì\0\0ÓÙóîöÚÑÝÈÝÍÌ\u0016ßÚ×Ø÷÷Ñà", 13));
	}

	public static void SetAttribute(XmlElement A_0, float A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("Ù\u0016ØCÙAÙ\u0018ÞÇòóöÚÑÝÈÝÍÌ\u0016ßÚ×Ø÷÷Ñà", 13));
		}
		// Invariant culture keeps the period as the decimal separator on every machine, matching
		// ParseFloat.
		string a = A_1.ToString(CultureInfo.InvariantCulture);
		SetAttribute(A_0, a);
	}

	public static float ParseFloat(string A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("Ù\u0016ØCÙAÙ\u0018ÞÇòóöÚÑÝÈÝÍÌ\u0016ßÚ×Ø÷÷Ñà", 11));
		}
		double result = 0.0;
		// The TryParse result is ignored: on failure result stays 0, so "abc" gives 0f.
		double.TryParse(A_0, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
		return (float)result;
	}

	public static void SetAttribute(XmlElement A_0, int A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("Ù\u001b\u0005EØGÄÞïôóöÚÑÝÈÝÍÌ\u0016ßÚ×Ø÷÷Ñà", 11));
		}
		string a = A_1.ToString(CultureInfo.InvariantCulture);
		SetAttribute(A_0, a);
	}

	public static int ParseInt(string A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("Ù\u001b\u0005EØGÄÞïôóöÚÑÝÈÝÍÌ\u0016ßÚ×Ø÷÷Ñà", 6));
		}
		double result = 0.0;
		// NumberStyles.Integer rejects decimals, so "42" gives 42 while "4.2" fails and gives 0.
		double.TryParse(A_0, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
		return (int)result;
	}

	public static void SetAttribute(XmlElement A_0, Uri A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("Ù\u000f\u0002BÎì\0\u0014ÆÚüôøûÙáçÑÆÈÝÒÄ\u0016Õéëáþá", 15));
		}
		string a = A_1.ToString();
		SetAttribute(A_0, a);
	}

	public static Uri ParseUri(string A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("Ù\u000f\u0002BÎì\0\u0014ÆÚüôøûÙáçÑÆÈÝÒÄ\u0016Õéëáþá", 15));
		}
		// This constructor accepts only absolute URIs and throws UriFormatException for relative
		// or malformed text.
		Uri result = new Uri(A_0);
		return result;
	}

	public static void SetAttribute(XmlElement A_0, DateTime A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("Ù\0161CÝCÑÑàíöÚÑÝÈÝÍÌ\u0016ßÚ×Ø÷÷Ñà", 11));
		}
		string a = A_1.ToString(PdfNamedAction.b("\u0017K", 11));
		SetAttribute(A_0, a);
	}

	public static DateTime ParseDateTime(string A_0)
	{
		DateTime result = default(DateTime);
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("Ù\u0016\0371EË\u0002\u0018îêû÷Õ×\n\nÃÇÆÕ÷Ø÷ñ", 6));
		}
		// Empty text returns the current local time rather than a default date.
		if (A_0 != string.Empty)
		{
			// The current culture is tried first, and the fixed-format parser is the fallback.
			if (!DateTime.TryParse(A_0, out result))
			{
				result = ParseDateTimeWithFormat(A_0, PdfNamedAction.b("\u0017K", 6));
			}
			return result;
		}
		result = DateTime.Now;
		return result;
	}

	/// <summary>
	/// A_1 serves only as a length for cutting the input; the pattern used in the exact parse is a
	/// separate string.
	/// </summary>
	public static DateTime ParseDateTimeWithFormat(string A_0, string A_1)
	{
		DateTime result = default(DateTime);
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("Ù\u0016\0371EË\u0002\u0018îêû÷Õ×\n?×ÈÍÓÈêìáæµ", 18));
		}
		try
		{
			if (A_0.StartsWith(PdfNamedAction.b("\u001bK", 18)))
			{
				// This skips two leading characters and keeps A_1.Length characters; input that is
				// too short throws here, and the catch turns that into DateTime.Now.
				A_0 = A_0.Substring(2, A_1.Length);
				if (A_0.Contains(PdfNamedAction.b("\u0019K", 18)))
				{
					// Only the text before the first '+' is kept.
					A_0 = A_0.Split(new char[1] { '+' })[0];
				}
				// If both exact parses fail, result stays default(DateTime), not the current time.
				if (!DateTime.TryParseExact(A_0, PdfNamedAction.b("\u0017K", 18), DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out result))
				{
					CultureInfo provider = new CultureInfo(PdfNamedAction.b("\u0019\f", 18));
					DateTime.TryParseExact(A_0, PdfNamedAction.b("\u0017K", 18), provider, DateTimeStyles.None, out result);
				}
			}
			else
			{
				A_0 = A_0.Substring(0, A_1.Length);
				result = DateTime.Parse(A_0);
			}
		}
		catch
		{
			result = DateTime.Now;
		}
		return result;
	}

	public static void AppendChild(XmlElement A_0, XmlElement A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("Ù\u0005õ\u0018G×Ä×ÞïÖ÷¸ÙÉ×Ù×", 5));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("Ù\u0005õ\u0018G×Ä×ÞïÖ÷¸ÙÉ×Ù×", 5));
		}
		// Existing content is removed first, so A_1 becomes the only child.
		RemoveAllChildren(A_0);
		A_0.AppendChild(A_1);
	}

	private static void RemoveAllChildren(XmlNode A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("Ù\u0001ÙEÓãÛùð×Ð", 9));
		}
		// ChildNodes is live and shrinks as nodes are removed, so the loop always takes index 0
		// and runs for the count captured beforehand; with 3 children, index 0 is removed three
		// times.
		XmlNodeList childNodes = A_0.ChildNodes;
		int num = 0;
		int count = childNodes.Count;
		while (num < count)
		{
			XmlNode oldChild = childNodes[0];
			A_0.RemoveChild(oldChild);
			num++;
		}
	}
}
