/*
 * Turns space-separated attribute strings from markup nodes into formatting on document objects:
 * image sources and colors, cell and row background colors, border color, width and style, and
 * paragraph alignment. Each method splits its string and tests every token in turn, so a later
 * matching token overwrites an earlier one. Color tokens pass IsColorValue and are then converted
 * by sprᣁ.ᜀ. ParseBorder uses the field ᜢ as a flag between its style-name check and
 * GetBorderStyle, and clears it after each use. ApplyAlignment reads the current paragraph fls and
 * the alignments held in fmd and ᜟ.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class sprឺ : spr᠒, IDisposable
{
	private string StripQuotes(string value)
	{
		value = value.Replace("\"", string.Empty);
		int start = value.IndexOf("\"") + 1;
		int end = value.LastIndexOf("\"");
		return value.Substring(start, end - start);
	}

	/// <summary>
	/// Color tokens set the image color, and tokens containing "src" load the image. A source is
	/// tried in this order: an absolute URI downloaded through WebClient, then the token resolved
	/// against the base URI flw, then a file path as given, then that path under ᜐ(). The URI
	/// checks use the raw token, while the file checks use the StripQuotes result.
	/// </summary>
	private gt ApplyImageAttributes(gt image, string attributes)
	{
		string[] array = attributes.Split(' ');
		foreach (string text in array)
		{
			if (IsColorValue(text))
			{
				image.ᜁ(sprᣁ.ᜀ(text));
				continue;
			}
			if (!text.Contains("src"))
			{
				continue;
			}
			string path = StripQuotes(text);
			if (Uri.IsWellFormedUriString(text, UriKind.Absolute))
			{
				using (WebClient webClient = new WebClient())
				{
					using (Stream stream = webClient.OpenRead(text))
					{
						image.ᜀ(Image.FromStream(stream));
					}
				}
			}
			else if (flw != null)
			{
				Uri uri = new Uri(flw, text);
				using (WebClient webClient2 = new WebClient())
				{
					using (Stream stream2 = webClient2.OpenRead(uri))
					{
						image.ᜀ(Image.FromStream(stream2));
					}
				}
			}
			else if (File.Exists(path))
			{
				image.ᜀ(Image.FromFile(path));
			}
			else if (File.Exists(ᜐ() + "\\\\" + path))
			{
				image.ᜀ(Image.FromFile(ᜐ() + "\\\\" + path));
			}
		}
		return image;
	}

	private bool IsColorValue(string value)
	{
		// A known color name such as "Red" is accepted first. Otherwise the regex is unanchored,
		// so any token with six word characters in a row passes, for example "ff0000" or
		// "#ff0000".
		value = value.Trim();
		Regex regex = new Regex("\\w{2}\\w{2}\\w{2}");
		Regex regex2 = new Regex("\\w{2}\\w{2}\\w{2}");
		Color color = Color.FromName(value);
		if (color.IsKnownColor)
		{
			return true;
		}
		if (regex.Match(value).Success)
		{
			return true;
		}
		return regex2.Match(value).Success;
	}

	private CellFormat ApplyCellBackColor(CellFormat format, string attributes)
	{
		// Every token that passes as a color is applied, so the last one wins: "x red blue" ends
		// as blue.
		string[] array = attributes.Split(' ');
		for (int i = 0; i < array.Length; i++)
		{
			if (IsColorValue(array[i]))
			{
				format.BackColor = sprᣁ.ᜀ(array[i]);
			}
		}
		return format;
	}

	private RowFormat ApplyRowBackColor(RowFormat format, string attributes)
	{
		string[] array = attributes.Split(' ');
		for (int i = 0; i < array.Length; i++)
		{
			if (IsColorValue(array[i]))
			{
				format.BackColor = sprᣁ.ᜀ(array[i]);
			}
		}
		return format;
	}

	/// <summary>
	/// Only tokens that match change the ref arguments, so the caller's color, width and style stay
	/// in place for anything the string does not mention.
	/// </summary>
	private void ParseBorder(string border, ref Color color, ref float width, ref BorderStyle style)
	{
		string[] styleNames = new string[10]
		{
			"b0",
			"b1",
			"b2",
			"b3",
			"b4",
			"b5",
			"b6",
			"b7",
			"b8",
			"b9"
		};
		char[] separator = new char[1]
		{
			' '
		};
		string[] array = border.Split(separator);
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i].StartsWith("b0"))
			{
				// Tokens of up to six characters go to the generic color parser. Longer ones lose
				// their "b0:" prefix and are read as RGB hex pairs: "b0:ff8000" becomes "ff8000",
				// which gives 255, 128, 0.
				if (array[i].Length <= 6)
				{
					color = sprᣁ.ᜀ(array[i]);
					continue;
				}
				array[i] = array[i].Replace("b0:", string.Empty);
				int red = int.Parse(array[i].Substring(0, 2), NumberStyles.AllowHexSpecifier);
				int green = int.Parse(array[i].Substring(2, 2), NumberStyles.AllowHexSpecifier);
				int blue = int.Parse(array[i].Substring(4, 2), NumberStyles.AllowHexSpecifier);
				color = Color.FromArgb(red, green, blue);
				continue;
			}
			if (IsBorderWidth(array[i]))
			{
				width = GetBorderWidth(array[i]);
				continue;
			}
			// ᜢ is set only on an exact match with a style name. A token that is neither a width
			// nor a style falls back to being a color.
			foreach (string name in styleNames)
			{
				if (array[i] == name)
				{
					ᜢ = true;
					break;
				}
			}
			if (ᜢ)
			{
				style = GetBorderStyle(array[i]);
				ᜢ = false;
			}
			else
			{
				color = sprᣁ.ᜀ(array[i]);
			}
		}
	}

	private bool IsBorderWidth(string value)
	{
		if (value.EndsWith("0"))
		{
			return true;
		}
		if (value.EndsWith("00"))
		{
			return true;
		}
		if (value.EndsWith("0"))
		{
			return true;
		}
		if (value.EndsWith("0"))
		{
			return true;
		}
		if (value.EndsWith("0"))
		{
			return true;
		}
		if (value.EndsWith("0"))
		{
			return true;
		}
		if (value == "0")
		{
			return true;
		}
		if (value == "00")
		{
			return true;
		}
		return value == "000";
	}

	internal float GetBorderWidth(string value)
	{
		float result;
		if (value.EndsWith("0:0"))
		{
			result = Convert.ToSingle(fmq(value));
		}
		else if (value.EndsWith("0"))
		{
			result = Convert.ToSingle(fmq(value));
		}
		else if (value.EndsWith("0"))
		{
			result = Convert.ToSingle(fmq(value));
		}
		else if (value.EndsWith("0"))
		{
			result = Convert.ToSingle(fmq(value));
		}
		else if (value.EndsWith("0"))
		{
			result = Convert.ToSingle(fmq(value));
		}
		else if (value.EndsWith("0"))
		{
			// A token with no digits leaves array[1] null, and the width then defaults to 0.75.
			string[] array = SplitLettersAndDigits(value);
			if (array[1] != null)
			{
				result = Convert.ToSingle(fmq(value));
			}
			else
			{
				result = 0.75f;
			}
		}
		else if (value == "0")
		{
			result = 3f;
		}
		else if (value == "0")
		{
			result = 4.5f;
		}
		else
		{
			result = Convert.ToSingle(fmq(value));
		}
		return result;
	}

	/// <summary>
	/// Digits are joined into element 1 and every other character into element 0, so "1.5pt" gives
	/// [".pt", "15"]. An element with no characters stays null.
	/// </summary>
	private string[] SplitLettersAndDigits(string value)
	{
		string[] array = new string[2];
		for (int i = 0; i < value.Length; i++)
		{
			char c = value[i];
			if (char.IsDigit(c))
			{
				array[1] += c;
				continue;
			}
			array[0] += c;
		}
		return array;
	}

	/// <summary>
	/// The lookup dictionary is built once and cached in the shared mo.ឯ. Indexes 8 and 9, and
	/// names that are not found, give None.
	/// </summary>
	private BorderStyle GetBorderStyle(string name)
	{
		string key = default(string);
		int value = default(int);
		if ((key = name.ToLower()) == null)
		{
			return BorderStyle.None;
		}
		if (mo.ឯ == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
			dictionary.Add("0", 0);
			dictionary.Add("0", 1);
			dictionary.Add("0", 2);
			dictionary.Add("0", 3);
			dictionary.Add("0", 4);
			dictionary.Add("0", 5);
			dictionary.Add("0", 6);
			dictionary.Add("0", 7);
			dictionary.Add("0", 8);
			dictionary.Add("0", 9);
			mo.ឯ = dictionary;
		}
		if (mo.ឯ.TryGetValue(key, out value))
		{
			switch (value)
			{
			case 0:
				return BorderStyle.DashLargeGap;
			case 1:
				return BorderStyle.Dot;
			case 2:
				return BorderStyle.Double;
			case 3:
				return BorderStyle.Engrave3D;
			case 4:
				return BorderStyle.Inset;
			case 5:
				return BorderStyle.Outset;
			case 6:
				return BorderStyle.Emboss3D;
			case 7:
				return BorderStyle.Single;
			case 8:
			case 9:
				return BorderStyle.None;
			}
		}
		return BorderStyle.None;
	}

	/// <summary>
	/// Callers pass whether they pushed a style, so the pop on flo stays balanced with the push.
	/// </summary>
	private void PopStyle(bool pop)
	{
		if (pop)
		{
			flo.Pop();
		}
	}

	/// <summary>
	/// There is no effect without a current paragraph. With an align attribute, a center value or
	/// an inherited center in fmd wins before right. Without the attribute, a cell takes ᜟ, and
	/// then fmd overrides it when fmd is not Left.
	/// </summary>
	private void ApplyAlignment(XmlNode node)
	{
		if (fls == null)
		{
			return;
		}
		ParagraphFormat format = fls.Format;
		string text = ᜀ(node, "align").ToLower();
		if (text != string.Empty && node.Name.ToLower() != "0")
		{
			if (text == "0")
			{
				format.HorizontalAlignment = HorizontalAlignment.Center;
				return;
			}
			if (fmd == HorizontalAlignment.Center)
			{
				format.HorizontalAlignment = HorizontalAlignment.Center;
				return;
			}
			if (text == "0" || fmd == HorizontalAlignment.Right)
			{
				format.HorizontalAlignment = HorizontalAlignment.Right;
			}
			return;
		}
		if (fls.IsInCell)
		{
			if (ᜟ != HorizontalAlignment.Left)
			{
				fls.Format.HorizontalAlignment = ᜟ;
			}
			if (fmd != HorizontalAlignment.Left)
			{
				fls.Format.HorizontalAlignment = fmd;
			}
		}
	}
}
