/*
 * Converts between font weight names or numbers and FontWeight values. TryParseWeight lowercases
 * the input, looks it up in a name table that is built once and cached in GlyphNameMaps.afor, and
 * maps the table's index through a switch to one of the factory methods at the end. When no name
 * matches, it parses the text as an integer. TryFormatWeight goes the other way and names only ten
 * specific weight values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using LanvoDex.Actions;

internal static class WeightParser
{
	internal static bool TryParseWeight(string text, IFormatProvider provider, ref FontWeight weight)
	{
		// Only the lookup key is lowercased; the integer fallback below parses the original text.
		// A null text throws here.
		string key = text.ToLower();
		// The table is filled on the first call and shared by all later calls; its sixteen names
		// map to indices 0–15, one for each switch case below.
		if (GlyphNameMaps.afor == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(16);
			dictionary.Add(PdfNamedAction.b("", 8), 0);
			dictionary.Add(PdfNamedAction.b("", 8), 1);
			dictionary.Add(PdfNamedAction.b("", 8), 2);
			dictionary.Add(PdfNamedAction.b("", 8), 3);
			dictionary.Add(PdfNamedAction.b("", 8), 4);
			dictionary.Add(PdfNamedAction.b("", 8), 5);
			dictionary.Add(PdfNamedAction.b("", 8), 6);
			dictionary.Add(PdfNamedAction.b("", 8), 7);
			dictionary.Add(PdfNamedAction.b("", 8), 8);
			dictionary.Add(PdfNamedAction.b("", 8), 9);
			dictionary.Add(PdfNamedAction.b("", 8), 10);
			dictionary.Add(PdfNamedAction.b("", 8), 11);
			dictionary.Add(PdfNamedAction.b("", 8), 12);
			dictionary.Add(PdfNamedAction.b("", 8), 13);
			dictionary.Add(PdfNamedAction.b("", 8), 14);
			dictionary.Add(PdfNamedAction.b("", 8), 15);
			GlyphNameMaps.afor = dictionary;
		}
		int value;
		if (GlyphNameMaps.afor.TryGetValue(key, out value))
		{
			// Several indices yield equal weights: indices 1 and 2 both give 200, and indices 4
			// and 5 both give 400.
			switch (value)
			{
			case 0:
				weight = Thin();
				return true;
			case 1:
				weight = ExtraLight();
				return true;
			case 2:
				weight = UltraLight();
				return true;
			case 3:
				weight = Light();
				return true;
			case 4:
				weight = Regular();
				return true;
			case 5:
				weight = Normal();
				return true;
			case 6:
				weight = Medium();
				return true;
			case 7:
				weight = SemiBold();
				return true;
			case 8:
				weight = DemiBold();
				return true;
			case 9:
				weight = Bold();
				return true;
			case 10:
				weight = ExtraBold();
				return true;
			case 11:
				weight = UltraBold();
				return true;
			case 12:
				weight = Black();
				return true;
			case 13:
				weight = Heavy();
				return true;
			case 14:
				weight = ExtraBlack();
				return true;
			case 15:
				weight = UltraBlack();
				return true;
			}
		}
		// NumberStyles.Integer allows surrounding whitespace and a leading sign, so " 700 " parses
		// to 700. On failure, weight keeps its incoming value because it is only assigned on
		// success.
		if (!int.TryParse(text, NumberStyles.Integer, provider, out int result))
		{
			return false;
		}
		weight = new FontWeight(result);
		return true;
	}

	internal static bool TryFormatWeight(int weight, out string name)
	{
		// Only exact matches are named: 100 to 900 in steps of 100, plus 950. Any other value,
		// such as 450, yields null and false.
		switch (weight)
		{
		case 100:
			name = PdfNamedAction.b("", 12);
			return true;
		case 200:
			name = PdfNamedAction.b("", 12);
			return true;
		case 300:
			name = PdfNamedAction.b("", 12);
			return true;
		case 400:
			name = PdfNamedAction.b("", 12);
			return true;
		case 500:
			name = PdfNamedAction.b("", 12);
			return true;
		case 600:
			name = PdfNamedAction.b("", 12);
			return true;
		case 700:
			name = PdfNamedAction.b("", 12);
			return true;
		case 800:
			name = PdfNamedAction.b("", 12);
			return true;
		case 900:
			name = PdfNamedAction.b("", 12);
			return true;
		case 950:
			name = PdfNamedAction.b("", 12);
			return true;
		default:
			name = null;
			return false;
		}
	}

	/// <summary>
	/// These factory methods cover the 100–950 scale; synonym pairs such as SemiBold and DemiBold
	/// return the same value.
	/// </summary>
	public static FontWeight Thin()
	{
		return new FontWeight(100);
	}

	public static FontWeight ExtraLight()
	{
		return new FontWeight(200);
	}

	public static FontWeight UltraLight()
	{
		return new FontWeight(200);
	}

	public static FontWeight Light()
	{
		return new FontWeight(300);
	}

	public static FontWeight Regular()
	{
		return new FontWeight(400);
	}

	public static FontWeight Normal()
	{
		return new FontWeight(400);
	}

	public static FontWeight Medium()
	{
		return new FontWeight(500);
	}

	public static FontWeight SemiBold()
	{
		return new FontWeight(600);
	}

	public static FontWeight DemiBold()
	{
		return new FontWeight(600);
	}

	public static FontWeight Bold()
	{
		return new FontWeight(700);
	}

	public static FontWeight ExtraBold()
	{
		return new FontWeight(800);
	}

	public static FontWeight UltraBold()
	{
		return new FontWeight(800);
	}

	public static FontWeight Black()
	{
		return new FontWeight(900);
	}

	public static FontWeight Heavy()
	{
		return new FontWeight(900);
	}

	public static FontWeight ExtraBlack()
	{
		return new FontWeight(950);
	}

	public static FontWeight UltraBlack()
	{
		return new FontWeight(950);
	}
}
