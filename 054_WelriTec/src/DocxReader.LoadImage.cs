/*
 * Reads parts of a docx package and turns raw strings and XML nodes into typed values for the
 * reader. LoadEntries parses entry tables out of package links and caches them in NestedEntries,
 * and LoadImage resolves an image path from one of those tables. The XML helpers read booleans,
 * integers and element text from the current reader node, and some of them move the reader. The
 * parsing helpers turn length strings into points or twips, and turn color strings into Color
 * through ParseColor, which tries ParseHexColor, then ParseColorCode, then ParseHtmlColor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using Spire.Layouting;

internal partial class DocxReader : IDisposable
{
	internal byte[] GetPartBytes(string partName)
	{
		// Hands the lookup to LoadResourceBytes with a fixed second argument, so callers only
		// supply the part name.
		return LoadResourceBytes(partName, "a");
	}

	private System.Drawing.Image LoadImage(string key, bool usePrefixEntries, bool useAlternateEntries)
	{
		System.Drawing.Image result = null;
		string path = null;
		// Picks the entry table: the ValuePrefix table, then the alternate table, then Entries. A
		// null table from LoadEntries or a missing key throws here rather than returning null. The
		// first branch casts the value, so a value that is not a string throws
		// InvalidCastException; the other branches call ToString instead.
		if (usePrefixEntries)
		{
			path = (string)LoadEntries(this.ValuePrefix)[key].Value;
		}
		else if (useAlternateEntries)
		{
			path = LoadEntries("a" + 0)[key].Value.ToString();
		}
		else
		{
			path = Entries[key].Value.ToString();
		}
		result = LoadImage(path);
		if (result == null)
		{
			return null;
		}
		return result;
	}

	private byte[] ReadStreamBytes(AltChunkPart part)
	{
		if (part != null)
		{
			// The whole stream is read from position 0 into one array, with the length cast to
			// int. A null part gives null instead of an empty array.
			int length = (int)part.GetStream().Length;
			byte[] array = new byte[length];
			part.GetStream().Position = 0L;
			part.GetStream().Read(array, 0, length);
			return array;
		}
		return null;
	}

	private AltChunkPart FindPart(string folderPath, string partPath)
	{
		// Every occurrence of the folder path is removed, so the rest must match the key in the
		// folder's Files table exactly. A missing key gives null.
		partPath = partPath.Replace(folderPath, string.Empty);
		FolderNode folder = this.document.DocxPackage.OpenFolder(folderPath);
		if (folder.Files().ContainsKey(partPath))
		{
			return folder.Files()[partPath];
		}
		return null;
	}

	private Dictionary<string, DictionaryEntry> LoadEntries(string name)
	{
		// Tables are cached by name, so a second call returns the same dictionary instance without
		// parsing again.
		if (NestedEntries.ContainsKey(name))
		{
			return NestedEntries[name];
		}
		FolderNode folder = this.document.DocxPackage.OpenFolder("a" + 3);
		if (!folder.Links().ContainsKey("a" + 3 + name))
		{
			return null;
		}
		// Missing links and null streams return null without caching, so later calls check the
		// package again.
		if (folder.Links()["a" + 3 + name].GetStream() == null)
		{
			return null;
		}
		ContentPart link = folder.Links()["a" + 3 + name];
		// The stream is rewound so the parse starts from the beginning, even if it was read
		// before.
		link.GetStream().Position = 0L;
		System.Xml.XmlReader reader = XmlReaderFactory.CreateReader(link.GetStream());
		Dictionary<string, DictionaryEntry> dictionary = new Dictionary<string, DictionaryEntry>();
		this.ReadEntries(reader, dictionary);
		NestedEntries.Add(name, dictionary);
		return NestedEntries[name];
	}

	private float ParseLength2(string value)
	{
		float inches = default(float);
		float fixedValue = default(float);
		float millimeters = default(float);
		float centimeters = default(float);
		float pixels = default(float);
		// Each suffix branch removes the suffix, parses the number with the invariant culture and
		// returns points.
		if (value.StartsWith("a" + 14))
		{
			value = "a" + 14 + value;
		}
		if (value.EndsWith("a" + 14))
		{
			inches = float.Parse(value.Replace("a" + 14, string.Empty), CultureInfo.InvariantCulture);
			return (float)UnitConverter.GetInstance().ConvertUnits(inches, PrintUnits.Inch, PrintUnits.Point);
		}
		if (value.EndsWith("a" + 14))
		{
			fixedValue = float.Parse(value.Replace("a" + 14, string.Empty), CultureInfo.InvariantCulture);
			// This branch scales by 1/65536, so 65536 gives 1.0 and 98304 gives 1.5.
			return (float)((double)fixedValue / 65536.0);
		}
		if (value.EndsWith("a" + 14))
		{
			millimeters = float.Parse(value.Replace("a" + 14, string.Empty), CultureInfo.InvariantCulture);
			return (float)UnitConverter.GetInstance().ConvertUnits(millimeters, PrintUnits.Millimeter, PrintUnits.Point);
		}
		if (value.EndsWith("a" + 14))
		{
			centimeters = float.Parse(value.Replace("a" + 14, string.Empty), CultureInfo.InvariantCulture);
			return (float)UnitConverter.GetInstance().ConvertUnits(centimeters, PrintUnits.Centimeter, PrintUnits.Point);
		}
		if (value.EndsWith("a" + 14))
		{
			pixels = float.Parse(value.Replace("a" + 14, string.Empty), CultureInfo.InvariantCulture);
			return (float)UnitConverter.GetInstance().ConvertUnits(pixels, PrintUnits.Pixel, PrintUnits.Point);
		}
		// With no known suffix, trailing unit letters are removed and the number is parsed. If
		// Convert.ToSingle fails, float.Parse is tried, and an exception from it reaches the
		// caller.
		value = TrimUnitLetters(value);
		try
		{
			return Convert.ToSingle(value, CultureInfo.InvariantCulture);
		}
		catch (Exception)
		{
			return float.Parse(value, CultureInfo.InvariantCulture);
		}
	}

	private string TrimUnitLetters(string value)
	{
		StringBuilder stringBuilder = default(StringBuilder);
		if (string.IsNullOrEmpty(value))
		{
			return value;
		}
		// Letters are removed only when the last character is a letter, so "12.5pt" becomes "12.5"
		// and "12.5" is returned unchanged.
		if (char.IsLetter(value, value.Length - 1))
		{
			stringBuilder = new StringBuilder();
			string source = value;
			int index = 0;
			while (index < source.Length)
			{
				char c = source[index];
				if (char.IsLetter(c))
				{
					index++;
					continue;
				}
				stringBuilder.Append(c);
				index++;
			}
			return stringBuilder.ToString();
		}
		return value;
	}

	private bool ParseBoolValue(System.Xml.XmlReader reader)
	{
		// The default is true. With attributes present, a missing attribute gives null and stays
		// true. Without attributes, ReadString reads the element text and moves the reader
		// forward.
		bool result = true;
		if (reader.AttributeCount > 0)
		{
			string attributeValue = reader.GetAttribute("a" + 14, attributeNames["a" + 14]);
			if (attributeValue == "a" + 14 || attributeValue == "a" + 14 || attributeValue == "a" + 14)
			{
				result = false;
			}
		}
		else
		{
			string text = reader.ReadString();
			if (text == "a" + 14 || text == "a" + 14 || text == "a" + 14)
			{
				result = false;
			}
		}
		return result;
	}

	private int ReadIntAttribute(System.Xml.XmlReader reader, int defaultValue)
	{
		string text = null;
		int result = defaultValue;
		if (reader.AttributeCount > 0)
		{
			text = reader.GetAttribute("a" + 11, attributeNames["a" + 11]);
		}
		if (!string.IsNullOrEmpty(text))
		{
			// If parsing fails, TryParse sets result to 0, so defaultValue is kept only when the
			// attribute is absent or empty.
			int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
		}
		return result;
	}

	private bool HasAttribute(System.Xml.XmlReader reader, string namespaceUri)
	{
		return HasNamespacedAttribute(reader, namespaceUri, "a" + 14);
	}

	private bool HasNamespacedAttribute(System.Xml.XmlReader reader, string namespaceUri, string localName)
	{
		// An element with no attributes counts as true, as does one whose attribute matches none
		// of the listed values.
		bool result = true;
		if (reader.AttributeCount > 0)
		{
			string text = reader.GetAttribute(localName, namespaceUri);
			if (text == "a" + 14 || text == "a" + 14 || text == "a" + 14)
			{
				result = false;
			}
		}
		return result;
	}

	private string ReadElementText3(System.Xml.XmlReader reader)
	{
		string result = null;
		// For content, the text node's Value is taken and skipped, then the second Skip moves past
		// the end element. An element that closes at once gives an empty string. A self-closing
		// element is read past, and an empty string is returned.
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			if (reader.NodeType == XmlNodeType.EndElement)
			{
				result = string.Empty;
			}
			else
			{
				result = reader.Value;
				reader.Skip();
			}
			reader.Skip();
		}
		else
		{
			reader.Read();
			return string.Empty;
		}
		return result;
	}

	private int ParseInt(string value)
	{
		// Throws if the rest of the string is not a plain invariant-culture integer.
		return int.Parse(value.Replace("a" + 6, string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	private Color ParseColor(string value)
	{
		Color result = default(Color);
		// Null and empty input give Color.Empty, which callers can treat as "no color".
		if (string.IsNullOrEmpty(value))
		{
			return Color.Empty;
		}
		if (value == "a" + 2)
		{
			return Color.Empty;
		}
		if (value.StartsWith("a" + 2))
		{
			return ParseHexColor(value);
		}
		if (value.StartsWith("a" + 2))
		{
			return ParseHexColor(value);
		}
		// A result of Color.Empty from the hex parser means the value was not usable, so the HTML
		// parser gets a chance.
		result = ParseColorCode(value);
		if (result == Color.Empty)
		{
			result = ParseHtmlColor(value);
		}
		return result;
	}

	private string ColorToHex(Color color)
	{
		// The output is lowercase hex with no alpha and no prefix: R=255, G=0, B=128 gives
		// "ff0080".
		if (color.IsEmpty)
		{
			return string.Empty;
		}
		byte b = color.R;
		string red = b.ToString("x2");
		b = color.G;
		string green = b.ToString("x2");
		b = color.B;
		return red + green + b.ToString("x2");
	}

	private Color ParseHexColor(string value)
	{
		int start = value.IndexOf("a" + 19) + 1;
		int end = value.IndexOf("a" + 19);
		if (start == -1)
		{
			return Color.White;
		}
		if (end == -1)
		{
			return Color.White;
		}
		// The decimal number between the markers becomes the blue channel after a round trip
		// through two hex digits. For example, 10 gives "0a" and then 10. A value above 255 makes
		// FromArgb throw.
		int number = int.Parse(value.Substring(start, end - start));
		string suffix;
		if (value.StartsWith("a" + 19))
		{
			suffix = "a" + 19;
		}
		else
		{
			suffix = "a" + 19;
		}
		int alpha = int.Parse("a" + 19, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		int red = int.Parse("a" + 19, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		int green = int.Parse("a" + 19 + suffix, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		int blue = int.Parse(number.ToString("x2"), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		return Color.FromArgb(alpha, red, green, blue);
	}

	private bool IsValidHex(string value)
	{
		bool result = false;
		value = value.Replace("a" + 17, string.Empty);
		int index = 0;
		int length = value.Length;
		// Every remaining character must match one of the patterns. If stripping leaves an empty
		// string, the result is false.
		while (index < length)
		{
			char ch = value[index];
			if (Regex.IsMatch(ch.ToString(), "a" + 17) || Regex.IsMatch(ch.ToString(), "a" + 17) || Regex.IsMatch(ch.ToString(), "a" + 17))
			{
				result = true;
				index++;
				continue;
			}
			return false;
		}
		return result;
	}

	private Color ParseColorCode(string value)
	{
		int missing = 0;
		value = value.Replace("a" + 17, string.Empty);
		if (!IsValidHex(value))
		{
			return Color.Empty;
		}
		// Three digits are doubled in place: "abc" becomes "aabc", then "aabbc", then "aabbcc".
		if (value.Length == 3)
		{
			value = value.Insert(0, value[0].ToString());
			value = value.Insert(2, value[2].ToString());
			value = value.Insert(4, value[4].ToString());
		}
		else if (value.Length < 6)
		{
			// Shorter values are padded on the left with one fixed insertion per missing
			// character. Longer values keep only their first six characters.
			missing = 6 - value.Length;
			int index = 0;
			while (true)
			{
				if (index >= missing)
				{
					break;
				}
				value = value.Insert(0, "a" + 17);
				index++;
			}
		}
		else if (value.Length > 6)
		{
			value = value.Substring(0, 6);
		}
		string redText = null;
		string greenText = null;
		string blueText = null;
		int red = 0;
		int green = 0;
		int blue = 0;
		Color result = default(Color);
		// Any parse failure gives Color.Empty rather than an exception, which makes ParseColor
		// fall back to ParseHtmlColor.
		try
		{
			redText = value.Substring(0, 2);
			greenText = value.Substring(2, 2);
			blueText = value.Substring(4, 2);
			red = int.Parse(redText, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			green = int.Parse(greenText, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			blue = int.Parse(blueText, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			result = Color.FromArgb(red, green, blue);
		}
		catch (Exception)
		{
			return Color.Empty;
		}
		return result;
	}

	private Color ParseHtmlColor(string value)
	{
		int index = value.IndexOf("a" + 2);
		if (index != -1)
		{
			// Everything from the first marker onward is removed and the rest is trimmed before
			// ColorTranslator.FromHtml reads it.
			value = value.Remove(index, value.Length - index);
			value = value.Trim();
		}
		try
		{
			return ColorTranslator.FromHtml(value);
		}
		catch
		{
			return Color.Empty;
		}
	}

	private int ParseTwips(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			// int.MinValue is the result for "no value" and cannot be confused with a real zero.
			return int.MinValue;
		}
		if (value.EndsWith("a" + 11))
		{
			// The suffixed form is multiplied by 20 and rounded, so "12.5" plus the suffix gives
			// 250. Other input must already be an integer.
			return (int)Math.Round(float.Parse(value.Replace("a" + 11, string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture) * 20f, 0);
		}
		return int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}
}
