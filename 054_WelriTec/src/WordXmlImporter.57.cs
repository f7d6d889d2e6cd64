/*
 * Reads pieces of a Word package and turns raw attribute text into typed values for the importer.
 * Relationship tables are parsed once from the "_rels" links of the "/word/" folder, cached by
 * part name, and used to map a relationship id to a target path for image loading. Package files
 * are reached through their virtual folder and copied into byte arrays. The remaining helpers take
 * an XmlReader positioned on a property element, or an attribute string, and produce booleans,
 * integers, measurements in points or twips, and colors, with fixed fallbacks for empty or
 * unrecognised input.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Collections;
using WelriTec;

internal partial class WordXmlImporter : IDisposable
{
	/// <summary>
	/// A_0 is a relationship id; the flags pick which table resolves it: the relationships of the
	/// part named by BufferedText, those of document.xml.rels, or attributeEntries. The entry's
	/// Value is the target path handed to LoadImage.
	/// </summary>
	private Image ResolveImage(string A_0, bool A_1, bool A_2)
	{
		Image s = default(Image);
		string a = null;
		if (A_1)
		{
			a = (string)LoadPartProperties(BufferedText)[A_0].Value;
		}
		else if (A_2)
		{
			a = LoadPartProperties("document.xml.rels")[A_0].Value.ToString();
		}
		else
		{
			a = attributeEntries[A_0].Value.ToString();
		}
		s = LoadImage(a);
		return s;
	}

	/// <summary>
	/// Rewinds the stream and reads its whole Length into one array; a null holder yields null.
	/// </summary>
	private byte[] ReadPartBytes(StreamHolder A_0)
	{
		if (A_0 != null)
		{
			int a = (int)A_0.BaseStream().Length;
			byte[] b = new byte[a];
			A_0.BaseStream().Position = 0;
			A_0.BaseStream().Read(b, 0, a);
			return b;
		}
		return null;
	}

	private StreamHolder GetPackagePart(string A_0, string A_1)
	{
		// Strips the folder path so the key matches the folder's file list, e.g. ("/word/media/",
		// "/word/media/image1.png") looks up "image1.png".
		A_1 = A_1.Replace(A_0, string.Empty);
		VirtualFolder a = document.DocxPackage.GetFolder(A_0);
		if (a.Files().ContainsKey(A_1))
		{
			return a.Files()[A_1];
		}
		return null;
	}

	private Dictionary<string, DictionaryEntry> LoadPartProperties(string A_0)
	{
		VirtualFolder a = default(VirtualFolder);
		LabeledStream o;
		XmlReader c;
		Dictionary<string, DictionaryEntry> d;
		// Parsed tables are cached by part name, so each relationships stream is read at most
		// once; misses return null and are not cached, so later calls look again.
		if (GetNestedAttributeMap().ContainsKey(A_0))
		{
			return GetNestedAttributeMap()[A_0];
		}
		a = document.DocxPackage.GetFolder("/word/");
		if (!a.Links().ContainsKey("_rels/" + A_0))
		{
			return null;
		}
		if (a.Links()["_rels/" + A_0].BaseStream() == null)
		{
			return null;
		}
		o = a.Links()["_rels/" + A_0];
		// The stream may already have been read, so it is rewound before parsing.
		o.BaseStream().Position = 0;
		c = XmlReaderFactory.Create(o.BaseStream());
		d = new Dictionary<string, DictionaryEntry>();
		ReadSettingsEntries(c, d);
		GetNestedAttributeMap().Add(A_0, d);
		return GetNestedAttributeMap()[A_0];
	}

	private float ParseMeasure2(string A_0)
	{
		float a;
		float b;
		float c;
		float d;
		float e;
		float f;
		if (A_0.StartsWith("^"))
		{
			A_0 = "^" + A_0;
		}
		// Suffixes in, cc, mm and cm go through UnitConverter to points; a "pt" value is divided
		// by 65536, so "65536pt" gives 1.
		if (A_0.EndsWith("in"))
		{
			a = float.Parse(A_0.Replace("in", string.Empty), CultureInfo.InvariantCulture);
			return (float)UnitConverter.GetInstance().ConvertUnits((double)a, MeasureUnit3.Inch, MeasureUnit3.Point);
		}
		if (A_0.EndsWith("pt"))
		{
			b = float.Parse(A_0.Replace("pt", string.Empty), CultureInfo.InvariantCulture);
			return (float)(b / 65536.0);
		}
		if (A_0.EndsWith("cc"))
		{
			f = float.Parse(A_0.Replace("cc", string.Empty), CultureInfo.InvariantCulture);
			return (float)UnitConverter.GetInstance().ConvertUnits((double)f, MeasureUnit3.Cicero, MeasureUnit3.Point);
		}
		if (A_0.EndsWith("mm"))
		{
			e = float.Parse(A_0.Replace("mm", string.Empty), CultureInfo.InvariantCulture);
			return (float)UnitConverter.GetInstance().ConvertUnits((double)e, MeasureUnit3.Millimeter, MeasureUnit3.Point);
		}
		if (A_0.EndsWith("cm"))
		{
			d = float.Parse(A_0.Replace("cm", string.Empty), CultureInfo.InvariantCulture);
			return (float)UnitConverter.GetInstance().ConvertUnits((double)d, MeasureUnit3.Centimeter, MeasureUnit3.Point);
		}
		// Any other value has its letters stripped and is read as a plain number, e.g. "12px"
		// becomes 12.
		A_0 = RemoveLetters(A_0);
		try
		{
			c = Convert.ToSingle(A_0, CultureInfo.InvariantCulture);
		}
		catch (Exception)
		{
			return float.Parse(A_0, CultureInfo.InvariantCulture);
		}
		return c;
	}

	private string RemoveLetters(string A_0)
	{
		// Nothing is stripped unless the last character is a letter; then every letter is removed,
		// wherever it sits.
		if (string.IsNullOrEmpty(A_0) || !char.IsLetter(A_0, A_0.Length - 1))
		{
			return A_0;
		}
		StringBuilder a = new StringBuilder();
		string c = A_0;
		for (int d = 0; d < c.Length; d++)
		{
			char b = c[d];
			if (!char.IsLetter(b))
			{
				a.Append(b);
			}
		}
		return a.ToString();
	}

	private bool ReadBooleanProperty(XmlReader A_0)
	{
		// A property is on unless it says otherwise: an element with no attributes and no text, or
		// a val attribute missing from its namespace, gives true; only "0", "false" and "off" give
		// false.
		bool a = true;
		if (A_0.AttributeCount > 0)
		{
			string b = A_0.GetAttribute("val", attributeNames["val"]);
			if (b == "0" || b == "false" || b == "off")
			{
				a = false;
			}
		}
		else
		{
			string c = A_0.ReadString();
			if (c == "0" || c == "false" || c == "off")
			{
				a = false;
			}
		}
		return a;
	}

	private int ReadIntAttribute(XmlReader A_0, int A_1)
	{
		int a = A_1;
		if (A_0.AttributeCount > 0)
		{
			string b = A_0.GetAttribute("val", attributeNames["val"]);
			if (!string.IsNullOrEmpty(b))
			{
				// TryParse writes 0 to its out argument on failure, so a non-numeric val gives 0
				// rather than A_1; A_1 survives only when there are no attributes or val is empty.
				int.TryParse(b, NumberStyles.Integer, CultureInfo.InvariantCulture, out a);
			}
		}
		return a;
	}

	private bool HasAttributeValue(XmlReader A_0, string A_1)
	{
		return MatchesAttribute(A_0, A_1, "val");
	}

	/// <summary>
	/// A_1 is the attribute's namespace and A_2 its local name; the same three off values give
	/// false, and everything else, including no attributes, gives true.
	/// </summary>
	private bool MatchesAttribute(XmlReader A_0, string A_1, string A_2)
	{
		bool a = true;
		if (A_0.AttributeCount > 0)
		{
			string b = A_0.GetAttribute(A_2, A_1);
			if (b == "0" || b == "false" || b == "off")
			{
				a = false;
			}
		}
		return a;
	}

	/// <summary>
	/// Expects the reader on a start element whose content is a single text node, and leaves it
	/// past the element's end tag in every branch, so callers can keep reading siblings.
	/// </summary>
	private string ReadTextContent(XmlReader A_0)
	{
		string a;
		if (A_0.IsEmptyElement)
		{
			A_0.Read();
			return string.Empty;
		}
		A_0.Read();
		if (A_0.NodeType == XmlNodeType.EndElement)
		{
			a = string.Empty;
		}
		else
		{
			a = A_0.Value;
			A_0.Skip();
		}
		A_0.Skip();
		return a;
	}

	private int ParseIntValue(string A_0)
	{
		// Only a "pt" suffix is removed, and the rest must be a whole number: "12pt" gives 12.
		return int.Parse(A_0.Replace("pt", string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	private Color ParseColor(string A_0)
	{
		Color a = default(Color);
		// Empty input and "auto" both mean no explicit color and give Color.Empty, which callers
		// can test with IsEmpty.
		if (string.IsNullOrEmpty(A_0))
		{
			return System.Drawing.Color.Empty;
		}
		if (A_0 == "auto")
		{
			return System.Drawing.Color.Empty;
		}
		if (A_0.StartsWith("#") || A_0.StartsWith("\\"))
		{
			return ParseArgbColor(A_0);
		}
		// Bare hex digits are tried first; if they fail, the text is read as an HTML color name or
		// notation.
		a = ParseHexDigits(A_0);
		if (a == System.Drawing.Color.Empty)
		{
			a = ParseHtmlColor(A_0);
		}
		return a;
	}

	private string ToHexString(System.Drawing.Color A_0)
	{
		if (A_0.IsEmpty)
		{
			return string.Empty;
		}
		// Alpha is dropped, so opaque red gives "FF0000".
		return A_0.R.ToString("X2") + A_0.G.ToString("X2") + A_0.B.ToString("X2");
	}

	private Color ParseArgbColor(string A_0)
	{
		int a = A_0.IndexOf("#") + 1;
		int b = A_0.IndexOf("/");
		if (a == -1 || b == -1)
		{
			return System.Drawing.Color.White;
		}
		int c = int.Parse(A_0.Substring(a, b - a));
		string d;
		if (A_0.StartsWith("#"))
		{
			d = "#";
		}
		else
		{
			d = "00";
		}
		int e = int.Parse("00", NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		int p = int.Parse("00", NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		int s = int.Parse("00" + d, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		int @as = int.Parse(c.ToString("x02", CultureInfo.InvariantCulture), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		return System.Drawing.Color.FromArgb(e, p, s, @as);
	}

	private bool IsHexColor(string A_0)
	{
		bool a = false;
		A_0 = A_0.Replace("\\", string.Empty);
		for (int b = 0; b < A_0.Length; b++)
		{
			string d = A_0[b].ToString();
			// Every character must be a hex digit; an empty string gives false because the flag is
			// set only inside the loop.
			if (Regex.IsMatch(d, "[0-9]") || Regex.IsMatch(d, "[a-f]") || Regex.IsMatch(d, "[A-F]"))
			{
				a = true;
			}
			else
			{
				return false;
			}
		}
		return a;
	}

	private Color ParseHexDigits(string A_0)
	{
		A_0 = A_0.Replace("\\", string.Empty);
		if (!IsHexColor(A_0))
		{
			return System.Drawing.Color.Empty;
		}
		// Longer values keep their first six digits, and three-digit shorthand doubles each digit:
		// "abc" becomes "aabbcc" through the three inserts.
		if (A_0.Length > 6)
		{
			A_0 = A_0.Substring(0, 6);
		}
		else if (A_0.Length == 3)
		{
			A_0 = A_0.Insert(0, A_0[0].ToString());
			A_0 = A_0.Insert(2, A_0[2].ToString());
			A_0 = A_0.Insert(4, A_0[4].ToString());
		}
		else if (A_0.Length < 6)
		{
			int a = 6 - A_0.Length;
			for (int b = 0; b < a; b++)
			{
				A_0 = A_0.Insert(0, "\\");
			}
		}
		try
		{
			string c = A_0.Substring(0, 2);
			string d = A_0.Substring(2, 2);
			string e = A_0.Substring(4, 2);
			int p = int.Parse(c, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			int s = int.Parse(d, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			int @as = int.Parse(e, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			return System.Drawing.Color.FromArgb(p, s, @as);
		}
		catch (Exception)
		{
			// Text that does not parse as hex gives Color.Empty, which makes ParseColor fall back
			// to ParseHtmlColor.
			return System.Drawing.Color.Empty;
		}
	}

	private Color ParseHtmlColor(string A_0)
	{
		// Everything from the first "(" onward is removed, so "red (custom)" is looked up as
		// "red"; unknown names give Color.Empty.
		int a = A_0.IndexOf("(");
		if (a != -1)
		{
			A_0 = A_0.Remove(a, A_0.Length - a);
			A_0 = A_0.Trim();
		}
		try
		{
			return System.Drawing.ColorTranslator.FromHtml(A_0);
		}
		catch
		{
			return System.Drawing.Color.Empty;
		}
	}

	private int ParsePointsToTwips(string A_0)
	{
		if (string.IsNullOrEmpty(A_0))
		{
			// int.MinValue marks a missing value, so it cannot be confused with a real zero.
			return int.MinValue;
		}
		if (A_0.EndsWith("pt"))
		{
			// Points become twips at 20 per point, rounded: "12.5pt" gives 250; a value without a
			// suffix is taken to be twips already.
			return (int)Math.Round(float.Parse(A_0.Replace("pt", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture) * 20f, 0);
		}
		return int.Parse(A_0, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}
}
