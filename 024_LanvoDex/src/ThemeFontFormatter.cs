/*
 * Maps a ThemeFont value to a font-name string. A fixed set of members is accepted, and anything
 * else throws.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;
using System;

internal class ThemeFontFormatter
{
	public static string ToFontName(ThemeFont font)
	{
		switch (font)
		{
			case ThemeFont.None:
			case ThemeFont.Major:
			case ThemeFont.MajorAscii:
			case ThemeFont.MajorBidi:
			case ThemeFont.MajorEastAsia:
			case ThemeFont.MajorHAnsi:
			case ThemeFont.RegionMask:
			case ThemeFont.Minor:
			case ThemeFont.MinorAscii:
			case ThemeFont.MinorBidi:
			case ThemeFont.MinorEastAsia:
			case ThemeFont.MinorHAnsi:
			case ThemeFont.GroupMask:
			case ThemeFont.Ascii:
			case ThemeFont.Bidi:
			case ThemeFont.EastAsia:
			case ThemeFont.HAnsi:
				// All seventeen listed members, the mask values included, return the result of
				// this single PdfNamedAction.b call. Any other value reaches the default and
				// throws ArgumentOutOfRangeException.
				return PdfNamedAction.b("", 10);
			default:
				throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 10));
		}
	}
}
