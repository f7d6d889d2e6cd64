/*
 * Converts between font-weight text and FontWeightValue instances. TryParseWeight lowercases its
 * input, looks it up in a name table kept in the shared CharacterMaps.uni field, and turns the
 * table's index into a preset through a switch; text not resolved that way is parsed as an
 * integer. TryGetWeightName goes the other way for the ten preset numbers, and FontWeightValue's
 * formatting relies on it. The preset methods build a fresh instance on each call, with several
 * names sharing one number.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;

internal static class FontWeightPresets
{
	internal static bool TryParseWeight(string text, IFormatProvider provider, ref FontWeightValue weight)
	{
		string key = text.ToLower();
		if (key != null)
		{
			// The table is built on the first call and reused by every later one, since it lives
			// in a static field.
			if (CharacterMaps.uni == null)
			{
				CharacterMaps.uni = new Dictionary<string, int>(16)
				{
					{
						"900",
						0
					},
					{
						"thin",
						1
					},
					{
						"100",
						2
					},
					{
						"900",
						3
					},
					{
						"heavy",
						4
					},
					{
						"100",
						5
					},
					{
						"light",
						6
					},
					{
						"ultrablack",
						7
					},
					{
						"ultralight",
						8
					},
					{
						"400",
						9
					},
					{
						"semibold",
						10
					},
					{
						"bold",
						11
					},
					{
						"regular",
						12
					},
					{
						"normal",
						13
					},
					{
						"demibold",
						14
					},
					{
						"medium",
						15
					}
				};
			}
			int index;
			if (CharacterMaps.uni.TryGetValue(key, out index))
			{
				// The index, not the key, picks the preset, so the dictionary values and these
				// cases must stay in step.
				switch (index)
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
					weight = Normal();
					return true;
				case 5:
					weight = Regular();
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
		}
		// Reached when the lowered text is not in the table; the number is taken as is with no
		// range check, so "650" yields 650 and "-5" yields -5, since NumberStyles.Integer allows a
		// sign and surrounding whitespace.
		int number;
		if (int.TryParse(text, NumberStyles.Integer, provider, out number))
		{
			weight = new FontWeightValue(number);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Succeeds only for 100, 200 through 900 in steps of 100, and 950; any other value, such as
	/// 450, sets name to null and returns false, which makes Format print the number instead.
	/// </summary>
	internal static bool TryGetWeightName(int weight, out string name)
	{
		switch (weight)
		{
		case 100:
			name = LanvoDex.Actions.PdfNamedAction.b("", 3);
			return true;
		case 200:
			name = LanvoDex.Actions.PdfNamedAction.b("", 3);
			return true;
		case 300:
			name = LanvoDex.Actions.PdfNamedAction.b("", 3);
			return true;
		case 400:
			name = LanvoDex.Actions.PdfNamedAction.b("", 3);
			return true;
		case 500:
			name = LanvoDex.Actions.PdfNamedAction.b("", 3);
			return true;
		case 600:
			name = LanvoDex.Actions.PdfNamedAction.b("", 3);
			return true;
		case 700:
			name = LanvoDex.Actions.PdfNamedAction.b("", 3);
			return true;
		case 800:
			name = LanvoDex.Actions.PdfNamedAction.b("", 3);
			return true;
		case 900:
			name = LanvoDex.Actions.PdfNamedAction.b("", 3);
			return true;
		case 950:
			name = LanvoDex.Actions.PdfNamedAction.b("", 3);
			return true;
		}
		name = null;
		return false;
	}

	/// <summary>
	/// Synonyms return equal values, for example ExtraLight and UltraLight both give 200; since
	/// each call allocates, compare results with == or Equals, which compare weights, not
	/// references.
	/// </summary>
	[SpecialName]
	public static FontWeightValue Thin()
	{
		return new FontWeightValue(100);
	}

	[SpecialName]
	public static FontWeightValue ExtraLight()
	{
		return new FontWeightValue(200);
	}

	[SpecialName]
	public static FontWeightValue UltraLight()
	{
		return new FontWeightValue(200);
	}

	[SpecialName]
	public static FontWeightValue Light()
	{
		return new FontWeightValue(300);
	}

	[SpecialName]
	public static FontWeightValue Normal()
	{
		return new FontWeightValue(400);
	}

	[SpecialName]
	public static FontWeightValue Regular()
	{
		return new FontWeightValue(400);
	}

	[SpecialName]
	public static FontWeightValue Medium()
	{
		return new FontWeightValue(500);
	}

	[SpecialName]
	public static FontWeightValue SemiBold()
	{
		return new FontWeightValue(600);
	}

	[SpecialName]
	public static FontWeightValue DemiBold()
	{
		return new FontWeightValue(600);
	}

	[SpecialName]
	public static FontWeightValue Bold()
	{
		return new FontWeightValue(700);
	}

	[SpecialName]
	public static FontWeightValue ExtraBold()
	{
		return new FontWeightValue(800);
	}

	[SpecialName]
	public static FontWeightValue UltraBold()
	{
		return new FontWeightValue(800);
	}

	[SpecialName]
	public static FontWeightValue Black()
	{
		return new FontWeightValue(900);
	}

	[SpecialName]
	public static FontWeightValue Heavy()
	{
		return new FontWeightValue(900);
	}

	[SpecialName]
	public static FontWeightValue ExtraBlack()
	{
		return new FontWeightValue(950);
	}

	[SpecialName]
	public static FontWeightValue UltraBlack()
	{
		return new FontWeightValue(950);
	}
}
