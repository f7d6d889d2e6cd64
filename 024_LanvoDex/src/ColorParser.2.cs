/*
 * Turns a CSS token into a ColorResult that holds a System.Drawing.Color. TryParseColor branches
 * on the token kind returned by zcw. A Hexcolor token goes to ParseHexColor. An Ident is checked
 * against the keyword transparent and then looked up in two name tables that are built lazily. A
 * Color token is tried against six regexes, and the matching one is handed to an RGB, percent-RGB
 * or HSL converter. The regexes are static state compiled once in the type initializer, and both
 * dictionaries are built on first property access and then reused. The RGB converters clamp each
 * channel to 0–255, while HSL input goes through HslToColor before Color.FromArgb.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;

/// <summary>
/// Every member is static, so an instance carries no state and all callers share the same regexes
/// and tables.
/// </summary>
internal sealed class ColorParser
{
	private static Regex rgbPattern;

	private static Regex rgbPercentPattern;

	private static Regex rgbaPattern;

	private static Regex rgbaPercentPattern;

	private static Regex hslPattern;

	private static Regex hslaPattern;

	private static Regex hexPattern;

	/// <summary>
	/// Null until the NamedColors getter first runs; once built it compares keys with
	/// OrdinalIgnoreCase.
	/// </summary>
	private static Dictionary<string, Color> namedColors;

	/// <summary>
	/// Null until the SystemColorNames getter first runs; it uses the default comparer, so its
	/// lookups are case-sensitive.
	/// </summary>
	private static Dictionary<string, Color> systemColorNames;

	private const float PercentScale = 2.55f;

	static ColorParser()
	{
		// Compiled makes the type initializer slower but every later match faster; IgnoreCase is
		// not set, so the rgb, rgba and hsl prefixes must be lowercase to match.
		RegexOptions options = RegexOptions.Compiled;
		// Matches '#' followed by exactly three hex digits; the character class accepts either
		// letter case.
		ColorParser.rgbPattern = new Regex("^#[0-9a-fA-F]{3}$", options);
		// Matches '#' and exactly six hex digits; ^ and $ anchor both ends, so longer or shorter
		// forms fail.
		ColorParser.rgbPercentPattern = new Regex("^#[0-9a-fA-F]{6}$", options);
		// Matches rgb( with three integer percentages, e.g. rgb(50%, 0%,100%); spaces, tabs and
		// newlines are allowed around each number and comma.
		ColorParser.rgbaPattern = new Regex("^rgb\\([ \\n\\t]*(?<red>\\d+)%[ \\n\\t]*,[ \\n\\t]*(?<green>\\d+)%[ \\n\\t]*,[ \\n\\t]*(?<blue>\\d+)%[ \\n\\t]*\\)$", options);
		// Matches rgb( with three plain integers such as rgb(255, 0, 0); \d+ admits no sign and no
		// fraction.
		ColorParser.rgbaPercentPattern = new Regex("^rgb\\([ \\n\\t]*(?<red>\\d+)[ \\n\\t]*,[ \\n\\t]*(?<green>\\d+)[ \\n\\t]*,[ \\n\\t]*(?<blue>\\d+)[ \\n\\t]*\\)$", options);
		// Matches rgba( with three integers and an alpha that may carry a fraction, e.g.
		// rgba(0,128,255,0.5).
		ColorParser.hslPattern = new Regex("^rgba\\([ \\n\\t]*(?<red>\\d+)[ \\n\\t]*,[ \\n\\t]*(?<green>\\d+)[ \\n\\t]*,[ \\n\\t]*(?<blue>\\d+)[ \\n\\t]*,[ \\n\\t]*(?<alpha>\\d+(?:\\.\\d+)?)[ \\n\\t]*\\)$", options);
		// Same shape as the previous pattern, but each channel ends in %, e.g.
		// rgba(10%,20%,30%,1).
		ColorParser.hslaPattern = new Regex("^rgba\\([ \\n\\t]*(?<red>\\d+)%[ \\n\\t]*,[ \\n\\t]*(?<green>\\d+)%[ \\n\\t]*,[ \\n\\t]*(?<blue>\\d+)%[ \\n\\t]*,[ \\n\\t]*(?<alpha>\\d+(?:\\.\\d+)?)[ \\n\\t]*\\)$", options);
		// Matches hsl( or hsla( with a signed decimal hue, saturation% and lightness%, plus an
		// optional unsigned alpha; because the fourth part is optional, the alpha group may not
		// succeed.
		ColorParser.hexPattern = new Regex("^hsl[a]?\\([ \\n\\t]*(?<hue>[+-]?\\d+(?:\\.\\d+)?)[ \\n\\t]*,[ \\n\\t]*(?<saturation>[+-]?\\d+(?:\\.\\d+)?)%[ \\n\\t]*,[ \\n\\t]*(?<lightness>[+-]?\\d+(?:\\.\\d+)?)%([ \\n\\t]*,[ \\n\\t]*(?<alpha>\\d+(?:\\.\\d+)?))?[ \\n\\t]*\\)$", options);
	}

	/// <summary>
	/// Returns true with a filled ColorResult when the token is recognised, and false with color
	/// set to null otherwise. The Hexcolor branch returns true unconditionally, so a malformed hex
	/// token surfaces as the exception thrown by ParseHexColor instead of a false result.
	/// </summary>
	public static bool TryParseColor(CssTokenReader token, out ColorResult color)
	{
		if (token.zcw() == TokenType.Hexcolor)
		{
			color = new ColorResult(ColorParser.ParseHexColor(token), token);
			return true;
		}
		else
		{
			bool result;
			if (token.zcw() == TokenType.Ident)
			{
				// ToLower uses the current culture; the transparent test and both dictionary
				// checks all compare this lowered text.
				string text = token.zct().ToLower();
				// transparent is tested before either table and yields the parameterless
				// ColorResult, with no token attached.
				if (text.Equals("transparent"))
				{
					color = new ColorResult();
					result = true;
				}
				else if (ColorParser.NamedColors.ContainsKey(text))
				{
					// The indexer is given the unlowered token text, yet it still finds the entry
					// that ContainsKey found with the lowered text, because namedColors compares
					// with OrdinalIgnoreCase.
					color = new ColorResult(ColorParser.NamedColors[token.zct()], token);
					result = true;
				}
				else if (ColorParser.SystemColorNames.ContainsKey(text))
				{
					// System names are tried only after the named table misses, so a name present
					// in both tables resolves to the named color.
					color = new ColorResult(ColorParser.SystemColorNames[text], token);
					result = true;
				}
				else
				{
					color = null;
					result = false;
				}
			}
			else if (token.zcw() == TokenType.Color)
			{
				// The patterns are tried in a fixed order and the first success returns. Each
				// pattern is anchored and has a distinct prefix or channel form, so at most one of
				// them can match a given text.
				Match match = ColorParser.rgbPattern.Match(token.zct());
				if (match.Success)
				{
					// Results in this branch use the single-argument ColorResult constructor, so
					// unlike the Hexcolor and Ident branches no token is passed along.
					color = new ColorResult(ColorParser.ParseRgb(match));
					return true;
				}
				match = ColorParser.rgbPercentPattern.Match(token.zct());
				if (match.Success)
				{
					color = new ColorResult(ColorParser.ParseRgbPercent(match));
					return true;
				}
				match = ColorParser.rgbaPattern.Match(token.zct());
				if (match.Success)
				{
					color = new ColorResult(ColorParser.ParseRgb(match));
					return true;
				}
				match = ColorParser.rgbaPercentPattern.Match(token.zct());
				if (match.Success)
				{
					color = new ColorResult(ColorParser.ParseRgbPercent(match));
					return true;
				}
				// A match here is read by ParseHsl, which takes its three numbers from the red,
				// green and blue groups and does not read the alpha group.
				match = ColorParser.hslPattern.Match(token.zct());
				if (match.Success)
				{
					color = new ColorResult(ColorParser.ParseHsl(match));
					return true;
				}
				// ParseHsla also reads the alpha group, which this pattern always captures because
				// its alpha part is not optional.
				match = ColorParser.hslaPattern.Match(token.zct());
				if (match.Success)
				{
					color = new ColorResult(ColorParser.ParseHsla(match));
					return true;
				}
				// No pattern matched, so the Color token is rejected with false instead of an
				// exception.
				color = null;
				result = false;
			}
			else
			{
				color = null;
				result = false;
			}
			return result;
		}
	}

	/// <summary>
	/// Matches the token text with hexPattern and throws UrlParseException carrying the token when
	/// there is no match, so a bad token raises an error rather than giving a false result.
	/// </summary>
	private static Color ParseHexColor(CssTokenReader token)
	{
		Match match = ColorParser.hexPattern.Match(token.zct());
		if (!match.Success)
		{
			throw new UrlParseException(token);
		}
		int red;
		int green;
		int blue;
		// When the hex_value group captured, its first six characters are read as three base-16
		// pairs: 1e90ff gives 0x1e=30, 0x90=144 and 0xff=255.
		Group group = match.Groups["hex_value"];
		if (group.Success)
		{
			char[] array = group.Value.ToCharArray();
			red = Convert.ToInt32(new string(array, 0, 2), 16);
			green = Convert.ToInt32(new string(array, 2, 2), 16);
			blue = Convert.ToInt32(new string(array, 4, 2), 16);
		}
		else
		{
			// Otherwise the first three characters are read as single hex digits, and each digit
			// is repeated into both nibbles.
			Group group2 = match.Groups["hex_value"];
			char[] array2 = group2.Value.ToCharArray();
			red = Convert.ToInt32(new string(array2, 0, 1), 16);
			green = Convert.ToInt32(new string(array2, 1, 1), 16);
			blue = Convert.ToInt32(new string(array2, 2, 1), 16);
			// x << 4 | x doubles a digit: a=10 gives 160|10=170 (0xAA), f gives 255, and 0 stays
			// 0, so the short form still spans the full 0–255 range.
			red = (red << 4 | red);
			green = (green << 4 | green);
			blue = (blue << 4 | blue);
		}
		// The three-argument FromArgb sets alpha to 255, so every hex color comes out opaque.
		return Color.FromArgb(red, green, blue);
	}

	/// <summary>
	/// Builds a Color from the integer channel groups, clamping each one to 0–255; when the match
	/// has no alpha group, alpha defaults to fully opaque. Example: red 300 becomes 255.
	/// </summary>
	private static Color ParseRgb(Match match)
	{
		int alpha;
		if (match.Groups["alpha"].Success)
		{
			// Alpha arrives as a 0–1 fraction, is multiplied by 255 and truncated, then clamped:
			// 0.5 gives (int)127.5 = 127, and 1.5 gives 382, which clamps to 255.
			int scaledAlpha = (int)(float.Parse(match.Groups["alpha"].Value, ComputedLength.kbu) * 255f);
			alpha = ColorParser.ClampByte(scaledAlpha);
		}
		else
		{
			alpha = 255;
		}
		// A channel too large for int, such as 99999999999, makes int.Parse throw
		// OverflowException; ClampByte only limits values that parse successfully.
		int red = ColorParser.ClampByte(int.Parse(match.Groups["red"].Value, ComputedLength.kbu));
		int green = ColorParser.ClampByte(int.Parse(match.Groups["green"].Value, ComputedLength.kbu));
		int blue = ColorParser.ClampByte(int.Parse(match.Groups["blue"].Value, ComputedLength.kbu));
		return Color.FromArgb(alpha, red, green, blue);
	}

	/// <summary>
	/// Handles alpha exactly as ParseRgb does, but reads the channels as percentages and converts
	/// them with PercentToByte, e.g. 50 gives 127 and 150 clamps to 255.
	/// </summary>
	private static Color ParseRgbPercent(Match match)
	{
		int alpha;
		if (match.Groups["alpha"].Success)
		{
			int scaledAlpha = (int)(float.Parse(match.Groups["alpha"].Value, ComputedLength.kbu) * 255f);
			alpha = ColorParser.ClampByte(scaledAlpha);
		}
		else
		{
			alpha = 255;
		}
		int red = ColorParser.PercentToByte(float.Parse(match.Groups["red"].Value, ComputedLength.kbu));
		int green = ColorParser.PercentToByte(float.Parse(match.Groups["green"].Value, ComputedLength.kbu));
		int blue = ColorParser.PercentToByte(float.Parse(match.Groups["blue"].Value, ComputedLength.kbu));
		return Color.FromArgb(alpha, red, green, blue);
	}

	/// <summary>
	/// Limits a channel to the 0–255 range that Color.FromArgb accepts; FromArgb throws
	/// ArgumentException for any value outside that range.
	/// </summary>
	private static int ClampByte(int value)
	{
		if (value < 0)
		{
			return 0;
		}
		if (value > 255)
		{
			return 255;
		}
		return value;
	}

	/// <summary>
	/// Maps 0–100 onto 0–255 by truncation, not rounding: 100 gives 255, 50 gives 127, and 1 gives
	/// 2 (2.55 truncated).
	/// </summary>
	private static int PercentToByte(float percent)
	{
		int value = (int)(percent / 100f * 255f);
		return ColorParser.ClampByte(value);
	}

	/// <summary>
	/// Turns the hue from degrees into a fraction of a turn, and saturation and lightness from
	/// percent into 0–1 (240 gives 0.6667, 50 gives 0.5); alpha is fixed at 1, which HslToColor
	/// turns into 255.
	/// </summary>
	private static Color ParseHsl(Match match)
	{
		float hue = float.Parse(match.Groups["red"].Value, ComputedLength.kbu) / 360f;
		float saturation = float.Parse(match.Groups["green"].Value, ComputedLength.kbu) / 100f;
		float lightness = float.Parse(match.Groups["blue"].Value, ComputedLength.kbu) / 100f;
		return ColorParser.HslToColor(hue, saturation, lightness, 1f);
	}

	/// <summary>
	/// Works like ParseHsl, but alpha is taken from the match unscaled. HslToColor multiplies it by
	/// 255 without clamping, so an alpha above 1 produces more than 255 and Color.FromArgb throws
	/// ArgumentException.
	/// </summary>
	private static Color ParseHsla(Match match)
	{
		float hue = float.Parse(match.Groups["red"].Value, ComputedLength.kbu) / 360f;
		float saturation = float.Parse(match.Groups["green"].Value, ComputedLength.kbu) / 100f;
		float lightness = float.Parse(match.Groups["blue"].Value, ComputedLength.kbu) / 100f;
		float alpha = float.Parse(match.Groups["alpha"].Value, ComputedLength.kbu);
		return ColorParser.HslToColor(hue, saturation, lightness, alpha);
	}

	/// <summary>
	/// q is the upper bound for the channels and p = 2·lightness − q is the lower bound. Each
	/// channel samples HueToRgb at the hue shifted by +1/3, 0 and −1/3 of a turn. Example with hue
	/// 0, saturation 1 and lightness 0.5: q = 1 and p = 0. Red samples 1/3 and gets q, giving 255.
	/// Green samples 0 and gets p, giving 0. Blue samples about 2/3, lands at about p, and also
	/// gives 0.
	/// </summary>
	private static Color HslToColor(float hue, float saturation, float lightness, float alpha)
	{
		float q;
		// The two formulas for q agree at lightness 0.5, where both give 0.5 + 0.5·saturation, so
		// q changes continuously across that boundary.
		if (lightness < 0.5f)
		{
			q = lightness * (1f + saturation);
		}
		else
		{
			q = lightness + saturation - saturation * lightness;
		}
		float p = lightness * 2f - q;
		// The byte cast truncates. When saturation and lightness lie in 0–1, p and q also lie in
		// 0–1 and HueToRgb returns a value between them, so each product stays within 0–255.
		byte red = (byte)(ColorParser.HueToRgb(p, q, hue + 0.33333334f) * 255f);
		byte green = (byte)(ColorParser.HueToRgb(p, q, hue) * 255f);
		byte blue = (byte)(ColorParser.HueToRgb(p, q, hue - 0.33333334f) * 255f);
		return Color.FromArgb((int)(alpha * 255f), red, green, blue);
	}

	/// <summary>
	/// Piecewise linear in t over one turn: it rises from p to q on [0, 1/6), stays at q up to 1/2,
	/// falls back to p by 2/3, and returns p for the rest of the turn.
	/// </summary>
	private static float HueToRgb(float p, float q, float t)
	{
		// t is moved by a whole turn at most once in each direction, so only a t between −1 and 2
		// is wrapped into 0–1; that range covers any hue in 0–1 shifted by ±1/3.
		if (t < 0f)
		{
			t += 1f;
		}
		if (t > 1f)
		{
			t -= 1f;
		}
		// Example with p = 0 and q = 1: t = 0.1 gives 0.1·6 = 0.6, and t = 0.6 reaches the falling
		// segment, giving (0.6667 − 0.6)·6 = 0.4.
		if (6f * t < 1f)
		{
			return p + (q - p) * t * 6f;
		}
		if (2f * t < 1f)
		{
			return q;
		}
		if (3f * t < 2f)
		{
			return p + (q - p) * (0.6666667f - t) * 6f;
		}
		return p;
	}

	/// <summary>
	/// Builds the table on first read and caches it in namedColors. The OrdinalIgnoreCase comparer
	/// makes lookups case-insensitive, which TryParseColor relies on when it indexes with the
	/// unlowered token text.
	/// </summary>
	private static Dictionary<string, Color> NamedColors
	{
		get
		{
			if (ColorParser.namedColors == null)
			{
				ColorParser.namedColors = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase);
				// Each key is the result of PdfNamedAction.b with 10 as its second argument. Add
				// throws ArgumentException when a key is equal to one already present under the
				// ignore-case comparer, so every key produced must be distinct.
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆峈嵌岊嵲峈孜嶼崂嵆嵌岊嵲峈嵀嵆", 10), Color.AliceBlue);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆峈嵌岊嵀孿孷孜孲孲嵆峳", 10), Color.AntiqueWhite);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆", 10), Color.Aqua);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆寯岊孜寣岡孛嵆", 10), Color.Aquamarine);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆峮嵆屌岊孜屌", 10), Color.Azure);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆岊嵀寠孾孭孹嵆", 10), Color.Beige);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆屻嵆岊孜寠孹嵆", 10), Color.Bisque);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆屌峚孳岊孜屌", 10), Color.Black);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆岊孜寠嵆尯嶼崀嶼嶬嵆峳", 10), Color.BlanchedAlmond);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆峈嵇屌峎", 10), Color.Blue);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆峈嵇屌峎寚屹尝寚孜岊嶼寚岡", 10), Color.BlueViolet);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆屌屼嵀孹孭嵆", 10), Color.Brown);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆屻嵆屻岊孹岡孲孭嵆", 10), Color.BurlyWood);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆屻岊寠孾寢孨孨孭", 10), Color.CadetBlue);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆屹孓孨寚嵆孳孨嶼 孛嵆孹屼寯孾孓嶼", 10), Color.Chartreuse);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆屹孓孨寚嵆孹屼孨嶼孭岡孾嵆", 10), Color.Chocolate);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆屹屼寠孹注", 10), Color.Coral);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆屹孜屻孲孭孾嶼峈屻孜屌孹孨嵆", 10), Color.CornflowerBlue);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆屹孜尨寠孹孭孳孲", 10), Color.Cornsilk);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆屹孝孳孨孲孛嵆", 10), Color.Crimson);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆屹孛嶼嵄孝嶼屹阨尩孾嵆寯岊孜孛孼崊孹屼孾孲孭嶼孾嵆峳", 10), Color.Aqua);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆屹孛嶼嵄孝嶼屹阨尩孾嶼孹嵜屹孨嶺屿屼尩孪孛嵆", 10), Color.DarkBlue);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆屹孛嶼嵄孝嶼屹阨尩孾嶼孹嵜屹孨嶺屿屼尩孪孛嵆屿孹屼嶼孖嵆", 10), Color.DarkCyan);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆屹孛嶼嵄孝嶼屹阨尩孾嶼孹嵖孪岡孾嵆屽孨嶼屼嶼尩嶼岡孾嵆", 10), Color.DarkGoldenrod);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆屹孛嶼嵄孝嶼屹阨尩孾嶼孹嵖孪岡孾嵆屽孨嶼屼嵆屻嵆峮嶼", 10), Color.DarkGray);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆屹孛嶼嵄孝嶼屹阨尩孾嶼孹嵖孪岡孾嵆屽孨嶼屼嵞孭孪嵉孻孶孭孻孲", 10), Color.DarkGreen);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆屹孛嶼嵄孝嶼屹阨尩孾嶼孹嵖孪岡孾嵆屽孨嶼屼嵞孭孪嵉孻孶孭孻孲", 10), Color.DarkGray);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆屹孛嶼嵄孝嶼屹阨尩孾嶼孹嵊屿嵤屿孭孾嶼孭岡孻孻嶼孹孷嵆", 10), Color.DarkKhaki);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆屹孛嶼嵄孝嶼屹阨尩孾嶼孹嵎孻屿嵑", 10), Color.DarkMagenta);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆屹孛嶼嵄孝嶼屹阨尩孾嶼孹嵋屿孭岡屼孛孖孳孹寯孬嶼峮屿", 10), Color.DarkOliveGreen);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆屹孛嶼嵄孝嶼屹阨尩孾嶼孹嵋屿孭岡屻孾嶼孹", 10), Color.DarkOrange);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆屹孛嶼嵄孝嶼屹阨尩孾嶼孹嵋屿孭岡孹孖孾嶼孹", 10), Color.DarkOrchid);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆屹孛嶼嵄孝嶼屹阨尩孾嶼孹嵅孹孭嵆", 10), Color.DarkRed);
				ColorParser.namedColors.Add(PdfNamedAction.b("劜孝尪嵆屹孛嶼嵄孝嶼屹阨尩孾嶼孹嵌岊孜寠嵪孟嶼嵄嵆", 10), Color.DarkSalmon);
				// This entry gives an explicit RGB triple; the three-argument FromArgb makes it
				// opaque, with alpha 255.
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.FromArgb(143, 188, 143));
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.DarkSlateBlue);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.DarkSlateGray);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.DarkSlateGray);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.DarkTurquoise);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.DarkViolet);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.DeepPink);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.DeepSkyBlue);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.DimGray);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.DimGray);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.DodgerBlue);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Firebrick);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.FloralWhite);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.ForestGreen);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Fuchsia);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Gainsboro);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.GhostWhite);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Gold);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Goldenrod);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Gray);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Green);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.GreenYellow);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Gray);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Honeydew);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.HotPink);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.IndianRed);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Indigo);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Ivory);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Khaki);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Lavender);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.LavenderBlush);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.LawnGreen);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.LemonChiffon);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.LightBlue);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.LightCoral);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.LightCyan);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.LightGoldenrodYellow);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.LightGray);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.LightGreen);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.LightGray);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.LightPink);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.LightSalmon);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.LightSeaGreen);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.LightSkyBlue);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.LightSlateGray);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.LightSlateGray);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.LightSteelBlue);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.LightYellow);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Lime);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.LimeGreen);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Linen);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Fuchsia);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Maroon);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.MediumAquamarine);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.MediumBlue);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.MediumOrchid);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.MediumPurple);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.MediumSeaGreen);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.MediumSlateBlue);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.MediumSpringGreen);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.MediumTurquoise);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.MediumVioletRed);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.MidnightBlue);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.MintCream);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.MistyRose);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Moccasin);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.NavajoWhite);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Navy);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.OldLace);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Olive);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.OliveDrab);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Orange);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.OrangeRed);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Orchid);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.PaleGoldenrod);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.PaleGreen);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.PaleTurquoise);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.PaleVioletRed);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.PapayaWhip);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.PeachPuff);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Peru);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Pink);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Plum);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.PowderBlue);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Purple);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Red);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.RosyBrown);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.RoyalBlue);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.SaddleBrown);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Salmon);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.SandyBrown);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.SeaGreen);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.SeaShell);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Sienna);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Silver);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.SkyBlue);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.SlateBlue);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.SlateGray);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.SlateGray);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Snow);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.SpringGreen);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.SteelBlue);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Tan);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Teal);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Thistle);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Tomato);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Turquoise);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Violet);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Wheat);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.White);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.WhiteSmoke);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Yellow);
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.YellowGreen);
				// Color.Transparent has alpha 0, unlike the other colors listed in this table.
				ColorParser.namedColors.Add(PdfNamedAction.b("", 10), Color.Transparent);
			}
			// Every later call returns this same instance, so all callers share one table.
			return ColorParser.namedColors;
		}
	}

	/// <summary>
	/// Built on first read like NamedColors, but with the default case-sensitive comparer.
	/// TryParseColor queries it only with lowercased text, so a key that contains an uppercase
	/// letter is never found.
	/// </summary>
	private static Dictionary<string, Color> SystemColorNames
	{
		get
		{
			if (ColorParser.systemColorNames == null)
			{
				ColorParser.systemColorNames = new Dictionary<string, Color>();
				// Each key is the result of PdfNamedAction.b with 15 as its second argument. The
				// values come from Color.FromKnownColor, so each Color keeps its KnownColor
				// identity and reports IsSystemColor as true.
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆屽孨嶼孻孝嶼孻嶼嵆孨孿孭寯孨孷孜孳嵆", 15), Color.FromKnownColor(KnownColor.ActiveBorder));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆屽孨嶼孻孝嶼孻嶼嵆孨孿孭寣孹屼孾孲嶼", 15), Color.FromKnownColor(KnownColor.ActiveCaption));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆孜孛孨嵜屾孻孝嶼孻嶼嵆孨孿孭尟孭岡孛孹嶼孹孝嵆", 15), Color.FromKnownColor(KnownColor.AppWorkspace));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆屻孨孾嶼峮孳孭屾", 15), Color.FromKnownColor(KnownColor.Desktop));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆屿孹屼寎孳孷嶼孭嶼", 15), Color.FromKnownColor(KnownColor.ButtonFace));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆屿孹屼寎孻孲崊屾孻屼孨嶼孻岡", 15), Color.FromKnownColor(KnownColor.ButtonHighlight));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆屿孹屼寎孻孲崊孹孾孹孭", 15), Color.FromKnownColor(KnownColor.ButtonShadow));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆屹孹孭寣孩孻孭孹嶼峈崀嶼孼嶼孭嶼", 15), Color.FromKnownColor(KnownColor.ControlText));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆峮孹孭孹嶼屾孻屿尩異孽孼孹崀嶼孼嶼孭嶼", 15), Color.FromKnownColor(KnownColor.ActiveCaptionText));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆尟孭岡崊孨嶼", 15), Color.FromKnownColor(KnownColor.GrayText));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆屽孻孾孨孭屿孼孹", 15), Color.FromKnownColor(KnownColor.Highlight));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆屽孻孾孨孭屿孼孹峮孹孭孹嶼屾孻屿", 15), Color.FromKnownColor(KnownColor.HighlightText));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆寣孩孻孭孹嶼孾孻屼尩孜孛孨嵜屾孻", 15), Color.FromKnownColor(KnownColor.InactiveBorder));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆寣孩孻孭孹嶼孾孻屼尩孜孛孨嵜屾孻屿孨嶼孻岡", 15), Color.FromKnownColor(KnownColor.InactiveCaption));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆寣孩孻孭孹嶼孾孻屼尩孜孛孨嵜屾孻屿孨嶼孻岡峮孹孭孹嶼屾孻屿", 15), Color.FromKnownColor(KnownColor.InactiveCaptionText));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆寣孨崊", 15), Color.FromKnownColor(KnownColor.Info));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆峫屿学孭孲孹孼孨崀嶼孼嶼孭嶼", 15), Color.FromKnownColor(KnownColor.InfoText));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆屼孹孲孾嶼", 15), Color.FromKnownColor(KnownColor.Menu));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆屼孹孲孾嶼峮孹孭孹嶼屾孻屿", 15), Color.FromKnownColor(KnownColor.MenuText));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆寚屾孻峰屿孻屼孭", 15), Color.FromKnownColor(KnownColor.ScrollBar));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆屼孳孭孭屾寯屿孻孵屼峮孳孭寯孳孭孭", 15), Color.FromKnownColor(KnownColor.ControlDarkDark));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆屼孳孭孭屾", 15), Color.FromKnownColor(KnownColor.Control));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆屼孳孭孭屾寣孻屿孻寠孹嶼孜崀", 15), Color.FromKnownColor(KnownColor.ControlLight));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆屼孳孭孭屾寣孻屿孻寣孻屿孻岡", 15), Color.FromKnownColor(KnownColor.ControlLightLight));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆屼孳孭孭屾寯孳孭孭", 15), Color.FromKnownColor(KnownColor.ControlDark));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆孼孳孭孭屾", 15), Color.FromKnownColor(KnownColor.Window));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆孼孳孭孭屾岡孻峴孨峈", 15), Color.FromKnownColor(KnownColor.WindowFrame));
				ColorParser.systemColorNames.Add(PdfNamedAction.b("劜孝尪嵆孼孳孭孭屾屿孨嶼孻岡", 15), Color.FromKnownColor(KnownColor.WindowText));
			}
			return ColorParser.systemColorNames;
		}
	}
}
