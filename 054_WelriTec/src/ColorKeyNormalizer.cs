/*
 * Turns a color key plus optional tint or shade hex text into a System.Drawing.Color. ResolveColor
 * asks LookupSchemeColor for a six-digit hex string, which comes from chaining two static tables,
 * the document settings map and the document's ColorScheme. TintColor, ShadeColor or ParseHex then
 * convert that string into channels. Both tables are shared by all instances and built once in the
 * static constructor. FindColorKey reads the same tables in reverse.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using WelriTec;

internal class ColorKeyNormalizer
{
	/// <summary>
	/// Maps a color key to the key looked up in the document settings; FindColorKey also searches
	/// it by value.
	/// </summary>
	private static Dictionary<string, string> colorKeyMap;

	/// <summary>
	/// Maps the value read from the settings to a ColorScheme key; FindColorKey indexes it with
	/// colorKeyMap keys instead.
	/// </summary>
	private static Dictionary<string, string> schemeKeyMap;

	private string colorKey;

	private string tintText;

	private string shadeText;

	private Document document;

	public ColorKeyNormalizer(Document document)
	{
		this.document = document;
	}

	public string ColorKey
	{
		get
		{
			return colorKey;
		}
		set
		{
			colorKey = value;
		}
	}

	public string TintText
	{
		get
		{
			return tintText;
		}
		set
		{
			tintText = value;
		}
	}

	public string ShadeText
	{
		get
		{
			return shadeText;
		}
		set
		{
			shadeText = value;
		}
	}

	/// <summary>
	/// Tint wins over shade when both texts are set. Both are parsed as hex, so "80" gives 128, and
	/// non-hex text throws FormatException. A key that cannot be resolved returns Color.Empty
	/// rather than throwing.
	/// </summary>
	public Color ResolveColor()
	{
		string color = LookupSchemeColor(ColorKey);
		if (string.IsNullOrEmpty(color))
		{
			return Color.Empty;
		}
		if (!string.IsNullOrEmpty(TintText))
		{
			int tint = int.Parse(TintText, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			return TintColor(color, tint);
		}
		if (!string.IsNullOrEmpty(ShadeText))
		{
			int shade = int.Parse(ShadeText, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			return ShadeColor(color, shade);
		}
		int red = 0;
		int green = 0;
		int blue = 0;
		ParseHex(color, ref red, ref green, ref blue);
		return Color.FromArgb(red, green, blue);
	}

	/// <summary>
	/// Scales each channel toward black by transparency/255. With 128, a red of 200 becomes
	/// (int)(200 * 128 / 255) = 100, and 255 leaves the color unchanged.
	/// </summary>
	public Color TintColor(string hexColor, int transparency)
	{
		float factor = transparency / 255f;
		int red = 0;
		int green = 0;
		int blue = 0;
		ParseHex(hexColor, ref red, ref green, ref blue);
		red = (int)(red * factor);
		green = (int)(green * factor);
		blue = (int)(blue * factor);
		return Color.FromArgb(red, green, blue);
	}

	/// <summary>
	/// Blends each channel toward white by 1 - transparency/255. With 128, a red of 100 becomes
	/// (int)(155 * 127 / 255 + 100) = 177; 255 keeps the color and 0 gives white.
	/// </summary>
	public Color ShadeColor(string hexColor, int transparency)
	{
		float factor = transparency / 255f;
		int red = 0;
		int green = 0;
		int blue = 0;
		ParseHex(hexColor, ref red, ref green, ref blue);
		red = (int)((255 - red) * (1f - factor) + red);
		green = (int)((255 - green) * (1f - factor) + green);
		blue = (int)((255 - blue) * (1f - factor) + blue);
		return Color.FromArgb(red, green, blue);
	}

	/// <summary>
	/// Reads characters 0-5 as RR, GG and BB and ignores anything after them; a string shorter than
	/// six characters throws ArgumentOutOfRangeException.
	/// </summary>
	private void ParseHex(string hexColor, ref int red, ref int green, ref int blue)
	{
		string value = hexColor.Substring(0, 2);
		string value2 = hexColor.Substring(2, 2);
		string value3 = hexColor.Substring(4, 2);
		red = int.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		green = int.Parse(value2, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		blue = int.Parse(value3, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Walks four lookups in turn: color key, settings key, scheme key, scheme value. It returns
	/// string.Empty at the first miss, so ResolveColor sees a single failure value. A null key
	/// throws from ContainsKey.
	/// </summary>
	private string LookupSchemeColor(string color)
	{
		string result = string.Empty;
		if (document.Settings.zjg() == null)
		{
			return result;
		}
		if (!colorKeyMap.ContainsKey(color))
		{
			return result;
		}
		string mappingKey = colorKeyMap[color];
		if (!document.Settings.zjg().ContainsKey(mappingKey))
		{
			return result;
		}
		string mappedKey = document.Settings.zjg()[mappingKey];
		if (!schemeKeyMap.ContainsKey(mappedKey))
		{
			return result;
		}
		string schemeKey = schemeKeyMap[mappedKey];
		if (!document.ColorScheme.ContainsKey(schemeKey))
		{
			return result;
		}
		result = document.ColorScheme[schemeKey];
		return result;
	}

	internal static string FindColorKey(string color)
	{
		string result = string.Empty;
		if (!colorKeyMap.ContainsValue(color))
		{
			return "";
		}
		// Scans every pair instead of stopping at the first match, so when several keys share the
		// value, the one enumerated last is kept.
		Dictionary<string, string>.Enumerator enumerator = colorKeyMap.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, string> keyValuePair = enumerator.Current;
				if (color.Equals(keyValuePair.Value))
				{
					result = keyValuePair.Key;
				}
			}
		}
		finally
		{
			enumerator.Dispose();
		}
		// The key found in reverse is used directly as a schemeKeyMap key, and a miss returns an
		// empty string.
		if (!schemeKeyMap.ContainsKey(result))
		{
			return "";
		}
		return schemeKeyMap[result];
	}

	/// <summary>
	/// Runs once before first use, giving colorKeyMap 17 entries and schemeKeyMap 12; a duplicate
	/// key in either initializer would throw during type initialization.
	/// </summary>
	static ColorKeyNormalizer()
	{
		int num = 2;
		colorKeyMap = new Dictionary<string, string>
		{
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			},
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			},
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			},
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			},
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			},
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			},
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			},
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			},
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			},
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			},
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			},
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			},
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			},
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			},
			{
				BookmarkStart.b("", num),
				""
			},
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			},
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			}
		};
		schemeKeyMap = new Dictionary<string, string>
		{
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			},
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			},
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			},
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			},
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			},
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			},
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			},
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			},
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			},
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			},
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			},
			{
				BookmarkStart.b("", num),
				BookmarkStart.b("", num)
			}
		};
	}
}
