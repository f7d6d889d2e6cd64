/*
 * Converts between theme-colour keyword strings and ThemeColor values. ParseColor looks the name
 * up in a table that maps strings to indexes, then turns the index into a ThemeColor. FormatColor
 * goes the other way with a switch. The lookup table is built on first use and kept in the shared
 * static KeywordTable.ThemeColorIndex, so every later call reuses it.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;
using System;
using System.Collections.Generic;

internal class ThemeColorConverter
{
	public static ThemeColor ParseColor(string name)
	{
		string key;
		// A null name skips the lookup and falls through to the Dark1 fallback at the end.
		if ((key = name) != null)
		{
			int index;
			// Fills the table only once, on the first call. Its 22 indexes (0–21) match the case
			// labels of the switch below.
			if (KeywordTable.ThemeColorIndex == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(22);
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
				dictionary.Add(PdfNamedAction.b("", 8), 16);
				dictionary.Add(PdfNamedAction.b("", 8), 17);
				dictionary.Add(PdfNamedAction.b("", 8), 18);
				dictionary.Add(PdfNamedAction.b("", 8), 19);
				dictionary.Add(PdfNamedAction.b("", 8), 20);
				dictionary.Add(PdfNamedAction.b("", 8), 21);
				KeywordTable.ThemeColorIndex = dictionary;
			}
			// A name with no entry in the table also falls through to Dark1. The match is exact,
			// using the dictionary's default comparer.
			if (KeywordTable.ThemeColorIndex.TryGetValue(key, out index))
			{
				switch (index)
				{
					case 0:
						return ThemeColor.Accent1;
					case 1:
						return ThemeColor.Accent2;
					case 2:
						return ThemeColor.Accent3;
					case 3:
						return ThemeColor.Accent4;
					case 4:
						return ThemeColor.Accent5;
					case 5:
						return ThemeColor.Accent6;
					case 6:
						return ThemeColor.Dark1;
					case 7:
						return ThemeColor.Dark2;
					// Indexes 8–11 and 14–21 come in pairs that give the same colour. For example,
					// the keys at 8 and 9 both give FollowedHyperlink, so each of those six
					// colours has two accepted spellings.
					case 8:
						return ThemeColor.FollowedHyperlink;
					case 9:
						return ThemeColor.FollowedHyperlink;
					case 10:
						return ThemeColor.Hyperlink;
					case 11:
						return ThemeColor.Hyperlink;
					case 12:
						return ThemeColor.Light1;
					case 13:
						return ThemeColor.Light2;
					case 14:
						return ThemeColor.Text1;
					case 15:
						return ThemeColor.Text1;
					case 16:
						return ThemeColor.Text2;
					case 17:
						return ThemeColor.Text2;
					case 18:
						return ThemeColor.Background1;
					case 19:
						return ThemeColor.Background1;
					case 20:
						return ThemeColor.Background2;
					case 21:
						return ThemeColor.Background2;
				}
			}
		}
		// Dark1 is the fallback for a null or unknown name, so ParseColor never throws for bad
		// input.
		return ThemeColor.Dark1;
	}

	public static string FormatColor(ThemeColor color)
	{
		// Each of the sixteen named ThemeColor members has its own case. Each case returns the
		// string from PdfNamedAction.b with argument 4.
		switch (color)
		{
			case ThemeColor.Dark1:
				return PdfNamedAction.b("", 4);
			case ThemeColor.Light1:
				return PdfNamedAction.b("", 4);
			case ThemeColor.Dark2:
				return PdfNamedAction.b("", 4);
			case ThemeColor.Light2:
				return PdfNamedAction.b("", 4);
			case ThemeColor.Accent1:
				return PdfNamedAction.b("", 4);
			case ThemeColor.Accent2:
				return PdfNamedAction.b("", 4);
			case ThemeColor.Accent3:
				return PdfNamedAction.b("", 4);
			case ThemeColor.Accent4:
				return PdfNamedAction.b("", 4);
			case ThemeColor.Accent5:
				return PdfNamedAction.b("", 4);
			case ThemeColor.Accent6:
				return PdfNamedAction.b("", 4);
			case ThemeColor.Hyperlink:
				return PdfNamedAction.b("", 4);
			case ThemeColor.FollowedHyperlink:
				return PdfNamedAction.b("", 4);
			case ThemeColor.Text1:
				return PdfNamedAction.b("", 4);
			case ThemeColor.Text2:
				return PdfNamedAction.b("", 4);
			case ThemeColor.Background1:
				return PdfNamedAction.b("", 4);
			case ThemeColor.Background2:
				return PdfNamedAction.b("", 4);
			// Any value outside the sixteen named members, for example a cast integer, throws
			// ArgumentOutOfRangeException.
			default:
				throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 4));
		}
	}
}
