/*
 * Reads raw bytes, images and small property dictionaries out of the document's package, and turns
 * attribute text into lengths, flags, integers and colors. LoadPartBytes splits a path into a
 * directory and a part name, finds the part through FindPackageStream, copies its stream with
 * ReadStreamBytes and then calls RemovePart for that directory and name. LoadPackageEntries reads
 * an XML part into a dictionary and caches it in the nested-attribute store under its name, and
 * LoadImage takes its source text from that cache, the app properties or the relationship map. The
 * attribute readers share one rule: an element with no attributes reads as true, or as the
 * caller's default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Spire.Layouting;

internal partial class ShapeXmlReader : IDisposable
{
    internal byte[] LoadPartBytes(string path, string partName)
	{
		if (!partName.EndsWith(""))
		{
			partName = partName + "";
		}
		// When the part name occurs after the start of the path, only the tail from its last
		// occurrence is kept, e.g. "x/word/document.xml" with "/word/document.xml" gives index 1
		// and keeps "/word/document.xml"; otherwise the whole path is used.
		int index = path.LastIndexOf(partName);
		string text = index > 0 ? path.Substring(path.LastIndexOf(partName)) : path;
		string directory = text.Replace(partName, string.Empty);
		byte[] result = null;
		string name = "" + partName;
		// The prefixed name is tried first and the plain name second; if neither is found the
		// method returns null and nothing is removed.
		ContentPart part = FindPackageStream(name, directory);
		if (part == null)
		{
			name = partName;
			part = FindPackageStream(name, directory);
			if (part == null)
			{
				return result;
			}
		}
		// The bytes are copied out before RemovePart runs, so the returned array does not depend
		// on the part afterwards.
		result = ReadStreamBytes(part);
		part = null;
		RemovePart(directory, name);
		return result;
	}

    internal byte[] LoadImageBytes(string path)
	{
		// Passes the main document part name to LoadPartBytes, so this returns that part's bytes
		// or null.
		return LoadPartBytes(path, "/word/document.xml");
	}

    /// <summary>
    /// Chooses the source map by flag, clipboard first, then app properties, then relationships;
    /// the key must exist in the chosen map or the dictionary indexer throws KeyNotFoundException.
    /// </summary>
    private Image LoadImage(string key, bool useClipboard, bool useAppProperties)
	{
		Image image = null;
		string text = null;
		if (useClipboard)
		{
			Dictionary<string, DictionaryEntry> dictionary = LoadPackageEntries(ClipboardText);
			DictionaryEntry entry = dictionary[key];
			text = (string)entry.Value;
		}
		else if (useAppProperties)
		{
			Dictionary<string, DictionaryEntry> dictionary2 = LoadPackageEntries("docProps/app.xml");
			DictionaryEntry entry2 = dictionary2[key];
			text = entry2.Value.ToString();
		}
		else
		{
			DictionaryEntry entry3 = RelationshipMap[key];
			text = entry3.Value.ToString();
		}
		image = CreateImage(text);
		return image;
	}

    /// <summary>
    /// Sizes the buffer from the stream length and rewinds to position 0 first, so an earlier read
    /// of the same stream does not shift the copy; a null part gives null.
    /// </summary>
    private byte[] ReadStreamBytes(ContentPart part)
	{
		if (part != null)
		{
			int num = (int)part.GetStream().Length;
			byte[] array = new byte[num];
			part.GetStream().Position = 0L;
			part.GetStream().Read(array, 0, num);
			return array;
		}
		return null;
	}

    /// <summary>
    /// Strips the directory prefix from the part path and returns the matching file of that
    /// directory, or null when the directory has no such entry.
    /// </summary>
    private ContentPart FindPackageStream(string directoryPath, string partPath)
	{
		partPath = partPath.Replace(directoryPath, string.Empty);
		DirectoryNode directoryNode = document.DocxPackage.GetDirectory(directoryPath);
		if (directoryNode.Files().ContainsKey(partPath))
		{
			return directoryNode.Files()[partPath];
		}
		return null;
	}

    /// <summary>
    /// Results are cached per name, so a part is parsed once; on a miss, null comes back when the
    /// link is absent or has no stream, and the stream is rewound before parsing.
    /// </summary>
    private Dictionary<string, DictionaryEntry> LoadPackageEntries(string name)
	{
		if (GetNestedAttributes().ContainsKey(name))
		{
			return GetNestedAttributes()[name];
		}
		DirectoryNode directoryNode = document.DocxPackage.GetDirectory("docProps/app.prop");
		if (!directoryNode.Links().ContainsKey("docProps/app.prop" + name))
		{
			return null;
		}
		if (directoryNode.Links()["docProps/app.prop" + name].GetStream() == null)
		{
			return null;
		}
		LinkEntry link = directoryNode.Links()["docProps/app.prop" + name];
		link.GetStream().Position = 0L;
		XmlReader xmlReader = TextFormatHelpers.OpenXmlReader(link.GetStream());
		Dictionary<string, DictionaryEntry> dictionary = new Dictionary<string, DictionaryEntry>();
		ReadDictionaryEntries(xmlReader, dictionary);
		GetNestedAttributes().Add(name, dictionary);
		return GetNestedAttributes()[name];
	}

    /// <summary>
    /// Converts a length to points by its suffix; "f" marks a 16.16 fixed-point value, so "131072f"
    /// gives 131072 / 65536 = 2.0, and "1in" gives 72.
    /// </summary>
    private float ParseLength2(string value)
	{
		if (value.StartsWith("f"))
		{
			value = "" + value;
		}
		if (value.EndsWith("in"))
		{
			float num = float.Parse(value.Replace("in", string.Empty), CultureInfo.InvariantCulture);
			return (float)UnitConverter3.GetInstance().ConvertUnits(num, PrintUnits.Inch, PrintUnits.Point);
		}
		if (value.EndsWith("f"))
		{
			float num2 = float.Parse(value.Replace("f", string.Empty), CultureInfo.InvariantCulture);
			return (float)(num2 / 65536.0);
		}
		if (value.EndsWith("mm"))
		{
			float num3 = float.Parse(value.Replace("mm", string.Empty), CultureInfo.InvariantCulture);
			return (float)UnitConverter3.GetInstance().ConvertUnits(num3, PrintUnits.Millimeter, PrintUnits.Point);
		}
		if (value.EndsWith("cm"))
		{
			float num4 = float.Parse(value.Replace("cm", string.Empty), CultureInfo.InvariantCulture);
			return (float)UnitConverter3.GetInstance().ConvertUnits(num4, PrintUnits.Centimeter, PrintUnits.Point);
		}
		if (value.EndsWith("pt"))
		{
			float num5 = float.Parse(value.Replace("pt", string.Empty), CultureInfo.InvariantCulture);
			return (float)UnitConverter3.GetInstance().ConvertUnits(num5, PrintUnits.Pixel, PrintUnits.Point);
		}
		// Any other suffix is stripped before the plain numeric parse, which is retried with
		// float.Parse if Convert.ToSingle throws.
		value = TrimUnitSuffix(value);
		try
		{
			return Convert.ToSingle(value, CultureInfo.InvariantCulture);
		}
		catch (Exception)
		{
			return float.Parse(value, CultureInfo.InvariantCulture);
		}
	}

    /// <summary>
    /// Runs only when the last character is a letter, then drops every letter in the string, not
    /// just the trailing ones, so "1e5x" becomes "15".
    /// </summary>
    private string TrimUnitSuffix(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return value;
		}
		if (!char.IsLetter(value, value.Length - 1))
		{
			return value;
		}
		StringBuilder stringBuilder = new StringBuilder();
		string text = value;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (!char.IsLetter(c))
			{
				stringBuilder.Append(c);
			}
		}
		return stringBuilder.ToString();
	}

    /// <summary>
    /// With attributes present, only "0", "false" and "off" read as false; a missing val attribute
    /// gives null and so reads as true.
    /// </summary>
    private bool ReadBoolAttribute(XmlReader reader)
	{
		bool result = true;
		if (reader.AttributeCount > 0)
		{
			string attribute = reader.GetAttribute("val", "w");
			return !(attribute == "0") && !(attribute == "false") && !(attribute == "off");
		}
		return result;
	}

    /// <summary>
    /// A val that fails to parse yields 0 rather than the default, since TryParse writes 0 to its
    /// out argument on failure.
    /// </summary>
    private int ReadIntAttribute(XmlReader reader, int defaultValue)
	{
		int result = defaultValue;
		if (reader.AttributeCount > 0)
		{
			string attribute = reader.GetAttribute("val", "w");
			if (!string.IsNullOrEmpty(attribute))
			{
				int.TryParse(attribute, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
			}
		}
		return result;
	}

    /// <summary>
    /// Same rule as ReadBoolAttribute, but the caller names the namespace of the val attribute.
    /// </summary>
    private bool ReadNamedBoolAttribute(XmlReader reader, string namespaceUri)
	{
		bool result = true;
		if (reader.AttributeCount > 0)
		{
			string attribute = reader.GetAttribute("val", namespaceUri);
			return !(attribute == "0") && !(attribute == "false") && !(attribute == "off");
		}
		return result;
	}

    /// <summary>
    /// Returns the value of the element's first child node and leaves the reader past the element's
    /// end; an empty element costs one Read and gives an empty string.
    /// </summary>
    private string ReadElementText2(XmlReader reader)
	{
		string result;
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return string.Empty;
		}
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
		return result;
	}

    /// <summary>
    /// Every '+' is removed before parsing, so "+12" gives 12; non-integer text throws
    /// FormatException.
    /// </summary>
    private int ParseInt(string value)
	{
		return int.Parse(value.Replace("+", string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

    /// <summary>
    /// Null gives Color.Empty and "auto" gives black; a named color is tried before ParseHtmlColor,
    /// which is used only when the named lookup returns Color.Empty.
    /// </summary>
    private Color ParseColor2(string value)
	{
		if (value == null)
		{
			return Color.Empty;
		}
		if (value == "auto")
		{
			return Color.Black;
		}
		if (value.StartsWith("#"))
		{
			return ParseHexColor(value);
		}
		if (value.StartsWith(""))
		{
			return ParseHexColor(value);
		}
		Color color = ParseColor(value);
		if (!(color == Color.Empty))
		{
			return color;
		}
		color = ParseHtmlColor(value);
		return color;
	}

    private Color ParseHexColor(string value)
	{
		int start = value.IndexOf(".") + 1;
		int end = value.IndexOf(".");
		if (start == -1)
		{
			return Color.White;
		}
		if (end == -1)
		{
			return Color.White;
		}
		int num = int.Parse(value.Substring(start, end - start));
		string text = value.StartsWith("") ? "D" : "";
		// Color.FromArgb throws ArgumentException unless each of the four components lies between
		// 0 and 255.
		int alpha = int.Parse("", NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		int red = int.Parse("", NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		int green = int.Parse("" + text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		int blue = int.Parse(num.ToString("X6"), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		return Color.FromArgb(alpha, red, green, blue);
	}

    /// <summary>
    /// Each character, after '#' is removed, must pass one of the pattern checks, or the method
    /// returns false at once; a string left empty after stripping returns false because the loop
    /// never runs.
    /// </summary>
    private bool MatchesNumberPattern(string value)
	{
		bool result = false;
		value = value.Replace("#", string.Empty);
		for (int i = 0; i < value.Length; i++)
		{
			if (Regex.IsMatch(value[i].ToString(), "[0-9a-fA-F]"))
			{
				result = true;
				continue;
			}
			if (Regex.IsMatch(value[i].ToString(), ""))
			{
				result = true;
				continue;
			}
			if (!Regex.IsMatch(value[i].ToString(), ""))
			{
				return false;
			}
			result = true;
		}
		return result;
	}
}
