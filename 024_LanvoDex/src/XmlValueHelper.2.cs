/*
 * Converts typed values to and from the text content of XmlElement nodes. Each Set method formats
 * its value (invariant culture for numbers, "True"/"False" for bools, a fixed pattern for dates)
 * and hands it to SetText. SetText and AppendChildElement both call ClearChildren first, so the
 * new content replaces the old. The Parse methods return a default instead of throwing on bad
 * text: zero for numbers and the current time for most date failures.
 */
using System;
using System.Xml;
using System.Globalization;

internal class XmlValueHelper
{
	private const string FalseString = "False";
	private const string TrueString = "True";
	private const string NumberPattern = @"^[+-]?[\d]+([.]?[\d])*$";
	private const string DateTimeFormat = @"yyyy-MM-ddTHH:mm:ss";

	#region Element Tag String Value

	/// <summary>
	/// The element must belong to a document, since its OwnerDocument creates the text node.
	/// </summary>
	public static void SetText(XmlElement element, string value)
	{
		if (element == null)
			throw new ArgumentNullException("xe");

		if (value == null)
			throw new ArgumentNullException("value");

		ClearChildren(element);

		XmlText textNode = element.OwnerDocument.CreateTextNode(value);
		element.AppendChild(textNode);
	}

	#endregion
	#region Element Tag Boolean Value

	public static void SetBool(XmlElement element, bool flag)
	{
		if (element == null)
			throw new ArgumentNullException("xe");

		string value = flag ? TrueString : FalseString;
		SetText(element, value);

	}

	/// <summary>
	/// Equals here is case-sensitive, so "true" or "TRUE" returns false.
	/// </summary>
	public static bool IsTrueString(string value)
	{
		if (value == null)
			throw new ArgumentNullException("value");

		return (value.Equals(TrueString));
	}

	#endregion
	#region Element Tag Float Value

	public static void SetFloat(XmlElement element, float number)
	{
		if (element == null)
			throw new ArgumentNullException("xe");

		string value = number.ToString(CultureInfo.InvariantCulture);
		SetText(element, value);

	}

	/// <summary>
	/// A failed TryParse leaves number at 0, so "abc" gives 0f; the double is then narrowed to
	/// float.
	/// </summary>
	public static float ParseFloat(string value)
	{
		if (value == null)
			throw new ArgumentNullException("value");

		double number = 0;
		double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);

		return (float)number;

	}
	#endregion
	#region Element Tag Integer Value

	public static void SetInt(XmlElement element, int number)
	{
		if (element == null)
			throw new ArgumentNullException("xe");

		string value = number.ToString(CultureInfo.InvariantCulture);
		SetText(element, value);
	}

	/// <summary>
	/// NumberStyles.Integer allows no decimal point, so "42" gives 42 but "3.5" fails and gives 0.
	/// </summary>
	public static int ParseInt(string value)
	{
		if (value == null)
			throw new ArgumentNullException("value");

		double number = 0;
		double.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number);

		return (int)number;

	}

	#endregion
	#region Element Tag Uri Value

	public static void SetUri(XmlElement element, Uri uri)
	{
		if (element == null)
			throw new ArgumentNullException("xe");

		string value = uri.ToString();
		SetText(element, value);

	}

	public static Uri ParseUri(string value)
	{
		if (value == null)
			throw new ArgumentNullException("value");

		Uri uri = new Uri(value);
		return uri;

	}
	#endregion
	#region Element Tag DateTime Value

	public static void SetDateTime(XmlElement element, DateTime date)
	{
		if (element == null)
			throw new ArgumentNullException("xe");

		string value = date.ToString(DateTimeFormat);
		SetText(element, value);
	}

	/// <summary>
	/// An empty string gives the current time. Other text tries the current culture first and falls
	/// back to ParseDateTimeExact with DateTimeFormat.
	/// </summary>
	public static DateTime ParseDateTime(string value)
	{
		DateTime xmlDate = DateTime.Now;
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		else if (value == string.Empty)
		{
			xmlDate = DateTime.Now;
		}
		else if (!DateTime.TryParse(value, out xmlDate))
		{
			xmlDate = ParseDateTimeExact(value, DateTimeFormat);
		}

		return xmlDate;
	}

	/// <summary>
	/// Any exception, such as Substring on input shorter than the format, is caught and turns into
	/// DateTime.Now.
	/// </summary>
	public static DateTime ParseDateTimeExact(string value, string format)
	{
		DateTime xmlDate = DateTime.Now;
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}

		try
		{
			if (value.StartsWith("D:"))
			{
				// This takes format.Length characters after the "D:" prefix, e.g. 19 characters
				// for DateTimeFormat.
				value = value.Substring(2, format.Length);
				if (value.Contains(@"-"))
				{
					// This keeps only the text before the first '+', if there is one.
					value = value.Split('+')[0];
				}
				if (!DateTime.TryParseExact(value, format, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out xmlDate))
				{
					// The parse is retried with tr-TR formatting; if that also fails,
					// TryParseExact leaves xmlDate as DateTime.MinValue rather than Now.
					CultureInfo info = new CultureInfo("tr-TR");
					DateTime.TryParseExact(value, format, info, DateTimeStyles.None, out xmlDate);
				}
			}
			else
			{
				// Without the prefix, the text is truncated to the format's length and parsed with
				// the current culture.
				value = value.Substring(0, format.Length);
				xmlDate = DateTime.Parse(value);
			}
		}
		catch
		{
			xmlDate = DateTime.Now;
		}

		return xmlDate;

	}
	#endregion
	#region Element Tag XmlElement Value

	public static void AppendChildElement(XmlElement element, XmlElement child)
	{
		if (element == null)
			throw new ArgumentNullException("pElement");

		if (child == null)
			throw new ArgumentNullException("rdfElement");

		ClearChildren(element);
		element.AppendChild(child);
	}

	#endregion

	/// <summary>
	/// ChildNodes is a live list that shrinks on each removal, so the loop removes item 0 a fixed
	/// count of times. For example, with 3 children it removes the first child three times.
	/// </summary>
	private static void ClearChildren(XmlNode node)
	{
		if (node == null)
			throw new ArgumentNullException("pElement");

		XmlNodeList rdfList = node.ChildNodes;
		int index = 0, rdfCount = rdfList.Count;
		//check all sub-element if any
		//if its exists, first to remove all sub-element and their values
		while (index < rdfCount)
		{
			XmlNode rdfNode = rdfList[0];
			node.RemoveChild(rdfNode);
			index++;
		}
	}
}
