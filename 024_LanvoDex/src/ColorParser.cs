/*
 * Turns the current token of a TokenReader into a ColorData, recognising hex tokens, functional
 * color tokens and identifiers for named or system colors. TryParseColor is the single entry
 * point: it branches on the token type and hands the token text or a regex Match to a Translate
 * helper, which builds a System.Drawing.Color from named groups. Numeric channels are clamped into
 * 0..255 by the Normalize overloads, and hue, saturation and lightness are converted through
 * FromAhsb and ConvertFunctionFromTC. The regexes are built once in the static constructor, and
 * the two lookup dictionaries are built on first access; all calls then share them.
 */
using System;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Only static members appear here, so every call shares the regex fields and the two lazily built
/// dictionaries.
/// </summary>
internal sealed class ColorParser {
	const float DIV_255 = 2.55f;

	#region Regular Expressions
	/// <summary>
	/// TryParseColor tries these in the order rgb, rgb percent, rgba, rgba percent, hsl, hsla, so
	/// the first pattern that matches a token decides which translator reads it.
	/// </summary>
	static Regex rgbRegex;
	static Regex rgbPercentRegex;
	static Regex rgbaRegex;
	static Regex rgbaPercentRegex;

	static Regex hslRegex;
	static Regex hslaRegex;

	/// <summary>
	/// Used only by TranslateHex, which reads the digits from a group named VALUE.
	/// </summary>
	static Regex hexColorRegex;
	#endregion

	/// <summary>
	/// Runs once before any static member is used, so the regex fields are set before TryParseColor
	/// first reads them; RegexOptions.Compiled spends more at construction for faster matching on
	/// every later call.
	/// </summary>
	static ColorParser() {
		rgbRegex = new Regex("", RegexOptions.Compiled);
		rgbPercentRegex = new Regex("", RegexOptions.Compiled);
		rgbaRegex = new Regex("", RegexOptions.Compiled);
		rgbaPercentRegex = new Regex("", RegexOptions.Compiled);
		hslRegex = new Regex("", RegexOptions.Compiled);
		hslaRegex = new Regex("", RegexOptions.Compiled);
		hexColorRegex = new Regex("", RegexOptions.Compiled);
	}

	/// <summary>
	/// The three token-type branches are independent checks on the same current token. A Hexcolor
	/// token never reaches the false result, because TranslateHex either returns a color or throws.
	/// A Color or Ident token that no pattern or table accepts falls through to the null result.
	/// </summary>
	public static bool TryParseColor(TokenReader ParserState, out ColorData Value) {

		Match m;

		// If it's a Hex color, everything is pretty easy
		if (ParserState.GetTokenType() == TokenType.Hexcolor) {

			// The reader is passed along with the color here, as in the named- and system-color
			// branches; the functional-notation branches build ColorData from the Color alone.
			Value = new ColorData(TranslateHex(ParserState), ParserState);
			return true;

		}

		if (ParserState.GetTokenType() == TokenType.Color) {

			// The rgb and rgba patterns both go to TranslateRGBA, which uses alpha 255 whenever
			// the OPACITY group did not take part in the match.
			m = rgbRegex.Match(ParserState.GetTokenValue());
			if (m.Success) { // If it's in rgb format
				Value = new ColorData(TranslateRGBA(m));
				return true;
			}

			m = rgbPercentRegex.Match(ParserState.GetTokenValue());
			if (m.Success) { // If it's in a percent format
				// Channel values here are read as 0..100 percentages by the float Normalize
				// overload rather than as 0..255 integers.
				Value = new ColorData(TranslateRGBPercent(m));
				return true;
			}

			m = rgbaRegex.Match(ParserState.GetTokenValue());
			if (m.Success) { // If it's in rgba format
				Value = new ColorData(TranslateRGBA(m));
				return true;
			}

			m = rgbaPercentRegex.Match(ParserState.GetTokenValue());
			if (m.Success) { // If it's in rgba percent format
				Value = new ColorData(TranslateRGBPercent(m));
				return true;
			}

			m = hslRegex.Match(ParserState.GetTokenValue());
			if (m.Success) { // If it's in hsl format
				// TranslateHSL fixes alpha at 1, which FromAhsb turns into 255; only the hsla path
				// reads an opacity.
				Value = new ColorData(TranslateHSL(m));
				return true;
			}

			m = hslaRegex.Match(ParserState.GetTokenValue());
			if (m.Success) { // If it's in hsla format
				Value = new ColorData(TranslateHSLA(m));
				return true;
			}
		}

		if (ParserState.GetTokenType() == TokenType.Ident) {

			// The lowered name is what the system-color lookup needs, since that dictionary
			// compares keys case-sensitively and stores them in lowercase, e.g. "Window" becomes
			// "window".
			string name = ParserState.GetTokenValue().ToLower();

			// This dictionary ignores case when comparing keys, so indexing it with the raw token
			// value finds the same entry that the lowered name found.
			if (ColorConstants.ContainsKey(name)) { // If it is a named color value
				Value = new ColorData(
					ColorConstants[ParserState.GetTokenValue()], ParserState);
				return true;
			}

			if (name.Equals("transparent")) { // If it's transparent
				Value = new ColorData();
				return true;
			}

			// Checked after the named colors, so a name present in both tables resolves to the
			// named color.
			if (SystemColorConstants.ContainsKey(name)) { // If it is a system color value
				Value = new ColorData(
					SystemColorConstants[name], ParserState);
				return true;
			}
		}

		// Not A Color, Not parsed
		Value = null;

		// The out parameter must be assigned on every path; false with a null value tells the
		// caller the token was not read as a color.
		return false;
	}

	private static Color TranslateHex(TokenReader Token) {
		int red;
		int green;
		int blue;

		// A failed match skips straight to the exception below, so no channel is read from an
		// unmatched token.
		Match m = hexColorRegex.Match(Token.GetTokenValue());

		if (m.Success) {
			Group g = m.Groups["VALUE"];
			char[] hexvals;
			if (g.Success) {
				hexvals = g.Value.ToCharArray();
				// Each channel takes two hex digits, e.g. VALUE "1a2b3c" gives red 0x1a = 26,
				// green 0x2b = 43, blue 0x3c = 60.
				red = Convert.ToInt32(new string(hexvals, 0, 2), 16);
				green = Convert.ToInt32(new string(hexvals, 2, 2), 16);
				blue = Convert.ToInt32(new string(hexvals, 4, 2), 16);
			} else {
				g = m.Groups["VALUE"];
				hexvals = g.Value.ToCharArray();
				red = Convert.ToInt32(new string(hexvals, 0, 1), 16);
				green = Convert.ToInt32(new string(hexvals, 1, 1), 16);
				blue = Convert.ToInt32(new string(hexvals, 2, 1), 16);
				red = (red << 4) | red;
				green = (green << 4) | green;
				blue = (blue << 4) | blue;
			}
			// The three-argument FromArgb sets alpha to 255.
			return Color.FromArgb(red, green, blue);
		}

		// Unlike the other formats, a Hexcolor token whose text the hex pattern rejects raises
		// CssParseException instead of making TryParseColor return false.
		throw new CssParseException(Token);
	}

	/// <summary>
	/// Opacity is read as a 0..1 fraction, scaled by 255, truncated and clamped, e.g. "0.5" gives
	/// 127.5, then 127. Channels are parsed as integers and clamped, so "300" becomes 255 and "-5"
	/// becomes 0. A channel group that did not match has an empty Value, and int.Parse throws on
	/// it.
	/// </summary>
	private static Color TranslateRGBA(Match RGBAToParse) {
		int a, r, g, b;
		if(RGBAToParse.Groups["OPACITY"].Success) a = Normalize((int)(float.Parse(RGBAToParse.Groups["OPACITY"].Value, Formats.Invariant) * 255));
		else a = 255;
		r = Normalize(int.Parse(RGBAToParse.Groups["R_VALUE"].Value, Formats.Invariant));
		g = Normalize(int.Parse(RGBAToParse.Groups["G_VALUE"].Value, Formats.Invariant));
		b = Normalize(int.Parse(RGBAToParse.Groups["B_VALUE"].Value, Formats.Invariant));
		return Color.FromArgb(a, r, g, b);
	}

	/// <summary>
	/// Opacity is handled as in TranslateRGBA; only the channels are read as percentages.
	/// </summary>
	private static Color TranslateRGBPercent(Match RGBPToParse) {
		int a;
		if(RGBPToParse.Groups["OPACITY"].Success) a = Normalize((int)(float.Parse(RGBPToParse.Groups["OPACITY"].Value, Formats.Invariant) * 255));
		else a = 255;
		// Parsed as float so fractional percentages are accepted, e.g. "50" gives 50 / 100 * 255 =
		// 127.5, truncated to 127.
		int r = Normalize(float.Parse(RGBPToParse.Groups["R_VALUE"].Value, Formats.Invariant));
		int g = Normalize(float.Parse(RGBPToParse.Groups["G_VALUE"].Value, Formats.Invariant));
		int b = Normalize(float.Parse(RGBPToParse.Groups["B_VALUE"].Value, Formats.Invariant));
		return Color.FromArgb(a, r, g, b);
	}

	/// <summary>
	/// Clamps into the 0..255 range that Color.FromArgb accepts for every component.
	/// </summary>
	private static int Normalize(int Value) {
		if (Value < 0) return 0;
		if (Value > 255) return 255;
		return Value;
	}

	/// <summary>
	/// Division by 100 comes before the multiplication by 255, and the cast truncates toward zero
	/// before clamping: "100" gives 255, "120" gives 306 and then 255, "-10" gives -25.5, then -25
	/// and finally 0.
	/// </summary>
	private static int Normalize(float Value) {
		Value = Value / 100 * 255; // Map it from a 0-100 scale to it's 0-255 scale
		int i = (int)(Value);
		return Normalize(i);
	}

	private static Color TranslateHSL(Match HSLToParse) {
		// Hue is divided by 360 and saturation and lightness by 100, so FromAhsb receives
		// fractions, e.g. hue "120" becomes about 0.333.
		float h = float.Parse(HSLToParse.Groups["H_VALUE"].Value, Formats.Invariant) / 360;
		float s = float.Parse(HSLToParse.Groups["S_VALUE"].Value, Formats.Invariant) / 100;
		float l = float.Parse(HSLToParse.Groups["L_VALUE"].Value, Formats.Invariant) / 100;
		return FromAhsb(h, s, l, 1);
	}

	private static Color TranslateHSLA(Match HSLToParse) {
		float h = float.Parse(HSLToParse.Groups["H_VALUE"].Value, Formats.Invariant) / 360;
		float s = float.Parse(HSLToParse.Groups["S_VALUE"].Value, Formats.Invariant) / 100;
		float l = float.Parse(HSLToParse.Groups["L_VALUE"].Value, Formats.Invariant) / 100;
		// Opacity is passed as a fraction without rescaling; FromAhsb multiplies it by 255, so
		// "0.5" becomes alpha 127.
		float a = float.Parse(HSLToParse.Groups["OPACITY"].Value, Formats.Invariant);
		return FromAhsb(h, s, l, a);
	}

	/// <summary>
	/// Converts HSL fractions to RGB. fMax and fMin are the upper and lower channel bounds for the
	/// given lightness and saturation, and each channel is read from the piecewise helper at a hue
	/// offset. With saturation 0 both bounds equal the lightness, so every channel is that value:
	/// lightness 0.25 gives 63.75, truncated to 63 for red, green and blue.
	/// </summary>
	private static Color FromAhsb(float Hue, float Saturation, float Lightness, float Alpha)
	{
		float fMax, fMin;
		byte r, g, b;

		// Below half lightness the upper bound grows with lightness times saturation; from half
		// upward it is L + S - S*L, so at L = 0.5, S = 1 it reaches 1.
		if (Lightness < 0.5)
		{
			fMax = Lightness * (1.0f + Saturation);
		}
		else
		{
			fMax = (Lightness + Saturation) - (Saturation * Lightness);
		}
		// Places the lower bound as far below the lightness as the upper bound is above it,
		// keeping the two symmetric around L.
		fMin = (2.0f * Lightness) - fMax;

		// Red and blue sample the hue shifted by +1/3 and -1/3; ConvertFunctionFromTC wraps a
		// shifted value back into 0..1. The byte cast truncates, so a channel of 0.6 becomes 153.
		r = (byte) (ConvertFunctionFromTC(fMin, fMax, Hue + (1.0f/3.0f)) * 255.0f);
		g = (byte) (ConvertFunctionFromTC(fMin, fMax, Hue) * 255.0f);
		b = (byte) (ConvertFunctionFromTC(fMin, fMax, Hue - (1.0f/3.0f)) * 255.0f);

		// Alpha is scaled by 255 and truncated the same way as the channels.
		return Color.FromArgb(
			(int) (Alpha * 255.0f),
			r,
			g,
			b);
	}

	/// <summary>
	/// Piecewise ramp over a hue in 0..1: rising from Point1 to Point2 below 1/6, flat at Point2 up
	/// to 1/2, falling back to Point1 by 2/3, and Point1 after that. For example, Point1 0, Point2
	/// 1 and hue 0.1 give 6 * 0.1 = 0.6.
	/// </summary>
	private static float ConvertFunctionFromTC(float Point1, float Point2, float Hue)
	{
		// A single add or subtract of 1 is enough because callers shift a hue in 0..1 by at most
		// 1/3.
		if (Hue < 0.0f)
			Hue += 1.0f;
		else if (Hue > 1.0f)
			Hue -= 1.0f;

		if ((6.0f * Hue) < 1.0f)
			return (Point1 + ((Point2 - Point1) * Hue * 6.0f));
		else if ((2.0f * Hue) < 1.0f)
			return Point2;
		else if ((3.0f * Hue) < 2.0f)
			return (Point1 + ((Point2 - Point1) * ((2.0f / 3.0f) - Hue) * 6.0f));
		return Point1;
	}

	/// <summary>
	/// Stays null until the ColorConstants getter first runs and fills it.
	/// </summary>
	private static Dictionary<string, Color> _colorConstants = null;

	private static Dictionary<string, Color> ColorConstants
	{
		get
		{
			if (_colorConstants == null)
			{
				// OrdinalIgnoreCase makes lookups match whatever case the stylesheet uses. Add
				// throws on a repeated key, so each name appears once; alternate spellings such as
				// Grey and Gray, or Cyan and Aqua, are separate keys mapped to the same Color.
				_colorConstants = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase);
				_colorConstants.Add("AliceBlue", Color.AliceBlue);
				_colorConstants.Add("AntiqueWhite", Color.AntiqueWhite);
				_colorConstants.Add("Aqua", Color.Aqua);
				_colorConstants.Add("Aquamarine", Color.Aquamarine);
				_colorConstants.Add("Azure", Color.Azure);
				_colorConstants.Add("Beige", Color.Beige);
				_colorConstants.Add("Bisque", Color.Bisque);
				_colorConstants.Add("Black", Color.Black);
				_colorConstants.Add("BlanchedAlmond", Color.BlanchedAlmond);
				_colorConstants.Add("Blue", Color.Blue);
				_colorConstants.Add("BlueViolet", Color.BlueViolet);
				_colorConstants.Add("Brown", Color.Brown);
				_colorConstants.Add("BurlyWood", Color.BurlyWood);
				_colorConstants.Add("CadetBlue", Color.CadetBlue);
				_colorConstants.Add("Chartreuse", Color.Chartreuse);
				_colorConstants.Add("Chocolate", Color.Chocolate);
				_colorConstants.Add("Coral", Color.Coral);
				_colorConstants.Add("CornflowerBlue", Color.CornflowerBlue);
				_colorConstants.Add("Cornsilk", Color.Cornsilk);
				_colorConstants.Add("Crimson", Color.Crimson);
				_colorConstants.Add("Cyan", Color.Aqua);
				_colorConstants.Add("DarkBlue", Color.DarkBlue);
				_colorConstants.Add("DarkCyan", Color.DarkCyan);
				_colorConstants.Add("DarkGoldenrod", Color.DarkGoldenrod);
				_colorConstants.Add("DarkGray", Color.DarkGray);
				_colorConstants.Add("DarkGreen", Color.DarkGreen);
				_colorConstants.Add("DarkGrey", Color.DarkGray);
				_colorConstants.Add("DarkKhaki", Color.DarkKhaki);
				_colorConstants.Add("DarkMagenta", Color.DarkMagenta);
				_colorConstants.Add("DarkOliveGreen", Color.DarkOliveGreen);
				_colorConstants.Add("DarkOrange", Color.DarkOrange);
				_colorConstants.Add("DarkOrchid", Color.DarkOrchid);
				_colorConstants.Add("DarkRed", Color.DarkRed);
				_colorConstants.Add("DarkSalmon", Color.DarkSalmon);
				_colorConstants.Add("DarkSeaGreen", Color.FromArgb(143, 188, 143));
				_colorConstants.Add("DarkSlateBlue", Color.DarkSlateBlue);
				_colorConstants.Add("DarkSlateGray", Color.DarkSlateGray);
				_colorConstants.Add("DarkSlateGrey", Color.DarkSlateGray);
				_colorConstants.Add("DarkTurquoise", Color.DarkTurquoise);
				_colorConstants.Add("DarkViolet", Color.DarkViolet);
				_colorConstants.Add("DeepPink", Color.DeepPink);
				_colorConstants.Add("DeepSkyBlue", Color.DeepSkyBlue);
				_colorConstants.Add("DimGray", Color.DimGray);
				_colorConstants.Add("DimGrey", Color.DimGray);
				_colorConstants.Add("DodgerBlue", Color.DodgerBlue);
				_colorConstants.Add("Firebrick", Color.Firebrick);
				_colorConstants.Add("FloralWhite", Color.FloralWhite);
				_colorConstants.Add("ForestGreen", Color.ForestGreen);
				_colorConstants.Add("Fuchsia", Color.Fuchsia);
				_colorConstants.Add("Gainsboro", Color.Gainsboro);
				_colorConstants.Add("GhostWhite", Color.GhostWhite);
				_colorConstants.Add("Gold", Color.Gold);
				_colorConstants.Add("Goldenrod", Color.Goldenrod);
				_colorConstants.Add("Gray", Color.Gray);
				_colorConstants.Add("Green", Color.Green);
				_colorConstants.Add("GreenYellow", Color.GreenYellow);
				_colorConstants.Add("Grey", Color.Gray);
				_colorConstants.Add("Honeydew", Color.Honeydew);
				_colorConstants.Add("HotPink", Color.HotPink);
				_colorConstants.Add("IndianRed", Color.IndianRed);
				_colorConstants.Add("Indigo", Color.Indigo);
				_colorConstants.Add("Ivory", Color.Ivory);
				_colorConstants.Add("Khaki", Color.Khaki);
				_colorConstants.Add("Lavender", Color.Lavender);
				_colorConstants.Add("LavenderBlush", Color.LavenderBlush);
				_colorConstants.Add("LawnGreen", Color.LawnGreen);
				_colorConstants.Add("LemonChiffon", Color.LemonChiffon);
				_colorConstants.Add("LightBlue", Color.LightBlue);
				_colorConstants.Add("LightCoral", Color.LightCoral);
				_colorConstants.Add("LightCyan", Color.LightCyan);
				_colorConstants.Add("LightGoldenrodYellow", Color.LightGoldenrodYellow);
				_colorConstants.Add("LightGray", Color.LightGray);
				_colorConstants.Add("LightGreen", Color.LightGreen);
				_colorConstants.Add("LightGrey", Color.LightGray);
				_colorConstants.Add("LightPink", Color.LightPink);
				_colorConstants.Add("LightSalmon", Color.LightSalmon);
				_colorConstants.Add("LightSeaGreen", Color.LightSeaGreen);
				_colorConstants.Add("LightSkyBlue", Color.LightSkyBlue);
				_colorConstants.Add("LightSlateGray", Color.LightSlateGray);
				_colorConstants.Add("LightSlateGrey", Color.LightSlateGray);
				_colorConstants.Add("LightSteelBlue", Color.LightSteelBlue);
				_colorConstants.Add("LightYellow", Color.LightYellow);
				_colorConstants.Add("Lime", Color.Lime);
				_colorConstants.Add("LimeGreen", Color.LimeGreen);
				_colorConstants.Add("Linen", Color.Linen);
				_colorConstants.Add("Magenta", Color.Fuchsia);
				_colorConstants.Add("Maroon", Color.Maroon);
				_colorConstants.Add("MediumAquamarine", Color.MediumAquamarine);
				_colorConstants.Add("MediumBlue", Color.MediumBlue);
				_colorConstants.Add("MediumOrchid", Color.MediumOrchid);
				_colorConstants.Add("MediumPurple", Color.MediumPurple);
				_colorConstants.Add("MediumSeaGreen", Color.MediumSeaGreen);
				_colorConstants.Add("MediumSlateBlue", Color.MediumSlateBlue);
				_colorConstants.Add("MediumSpringGreen", Color.MediumSpringGreen);
				_colorConstants.Add("MediumTurquoise", Color.MediumTurquoise);
				_colorConstants.Add("MediumVioletRed", Color.MediumVioletRed);
				_colorConstants.Add("MidnightBlue", Color.MidnightBlue);
				_colorConstants.Add("MintCream", Color.MintCream);
				_colorConstants.Add("MistyRose", Color.MistyRose);
				_colorConstants.Add("Moccasin", Color.Moccasin);
				_colorConstants.Add("NavajoWhite", Color.NavajoWhite);
				_colorConstants.Add("Navy", Color.Navy);
				_colorConstants.Add("OldLace", Color.OldLace);
				_colorConstants.Add("Olive", Color.Olive);
				_colorConstants.Add("OliveDrab", Color.OliveDrab);
				_colorConstants.Add("Orange", Color.Orange);
				_colorConstants.Add("OrangeRed", Color.OrangeRed);
				_colorConstants.Add("Orchid", Color.Orchid);
				_colorConstants.Add("PaleGoldenrod", Color.PaleGoldenrod);
				_colorConstants.Add("PaleGreen", Color.PaleGreen);
				_colorConstants.Add("PaleTurquoise", Color.PaleTurquoise);
				_colorConstants.Add("PaleVioletRed", Color.PaleVioletRed);
				_colorConstants.Add("PapayaWhip", Color.PapayaWhip);
				_colorConstants.Add("PeachPuff", Color.PeachPuff);
				_colorConstants.Add("Peru", Color.Peru);
				_colorConstants.Add("Pink", Color.Pink);
				_colorConstants.Add("Plum", Color.Plum);
				_colorConstants.Add("PowderBlue", Color.PowderBlue);
				_colorConstants.Add("Purple", Color.Purple);
				_colorConstants.Add("Red", Color.Red);
				_colorConstants.Add("RosyBrown", Color.RosyBrown);
				_colorConstants.Add("RoyalBlue", Color.RoyalBlue);
				_colorConstants.Add("SaddleBrown", Color.SaddleBrown);
				_colorConstants.Add("Salmon", Color.Salmon);
				_colorConstants.Add("SandyBrown", Color.SandyBrown);
				_colorConstants.Add("SeaGreen", Color.SeaGreen);
				_colorConstants.Add("SeaShell", Color.SeaShell);
				_colorConstants.Add("Sienna", Color.Sienna);
				_colorConstants.Add("Silver", Color.Silver);
				_colorConstants.Add("SkyBlue", Color.SkyBlue);
				_colorConstants.Add("SlateBlue", Color.SlateBlue);
				_colorConstants.Add("SlateGray", Color.SlateGray);
				_colorConstants.Add("SlateGrey", Color.SlateGray);
				_colorConstants.Add("Snow", Color.Snow);
				_colorConstants.Add("SpringGreen", Color.SpringGreen);
				_colorConstants.Add("SteelBlue", Color.SteelBlue);
				_colorConstants.Add("Tan", Color.Tan);
				_colorConstants.Add("Teal", Color.Teal);
				_colorConstants.Add("Thistle", Color.Thistle);
				_colorConstants.Add("Tomato", Color.Tomato);
				_colorConstants.Add("Turquoise", Color.Turquoise);
				_colorConstants.Add("Violet", Color.Violet);
				_colorConstants.Add("Wheat", Color.Wheat);
				_colorConstants.Add("White", Color.White);
				_colorConstants.Add("WhiteSmoke", Color.WhiteSmoke);
				_colorConstants.Add("Yellow", Color.Yellow);
				_colorConstants.Add("YellowGreen", Color.YellowGreen);
				// With this entry, a "transparent" identifier already resolves to
				// Color.Transparent through this table.
				_colorConstants.Add("Transparent", Color.Transparent);
			}

			return _colorConstants;
		}
	}

	private static Dictionary<string, Color> _systemColorConstants = null;

	/// <summary>
	/// Built on first access like ColorConstants, but with the default comparer, so lookups are
	/// case-sensitive and depend on the caller lowering the name as TryParseColor does.
	/// </summary>
	private static Dictionary<string, Color> SystemColorConstants
	{
		get
		{
			if (_systemColorConstants == null)
			{
				_systemColorConstants = new Dictionary<string, Color>();
				// Each entry maps a name to a KnownColor, and several map to differently named
				// members: background to Desktop, buttontext to ControlText, threedface to Control
				// and infobackground to Info.
				_systemColorConstants.Add("activeborder", Color.FromKnownColor(KnownColor.ActiveBorder));
				_systemColorConstants.Add("activecaption", Color.FromKnownColor(KnownColor.ActiveCaption));
				_systemColorConstants.Add("appworkspace", Color.FromKnownColor(KnownColor.AppWorkspace));
				_systemColorConstants.Add("background", Color.FromKnownColor(KnownColor.Desktop));
				_systemColorConstants.Add("buttonface", Color.FromKnownColor(KnownColor.ButtonFace));
				_systemColorConstants.Add("buttonhighlight", Color.FromKnownColor(KnownColor.ButtonHighlight));
				_systemColorConstants.Add("buttonshadow", Color.FromKnownColor(KnownColor.ButtonShadow));
				_systemColorConstants.Add("buttontext", Color.FromKnownColor(KnownColor.ControlText));
				_systemColorConstants.Add("captiontext", Color.FromKnownColor(KnownColor.ActiveCaptionText));
				_systemColorConstants.Add("graytext", Color.FromKnownColor(KnownColor.GrayText));
				_systemColorConstants.Add("highlight", Color.FromKnownColor(KnownColor.Highlight));
				_systemColorConstants.Add("highlighttext", Color.FromKnownColor(KnownColor.HighlightText));
				_systemColorConstants.Add("inactiveborder", Color.FromKnownColor(KnownColor.InactiveBorder));
				_systemColorConstants.Add("inactivecaption", Color.FromKnownColor(KnownColor.InactiveCaption));
				_systemColorConstants.Add("inactivecaptiontext", Color.FromKnownColor(KnownColor.InactiveCaptionText));
				_systemColorConstants.Add("infobackground", Color.FromKnownColor(KnownColor.Info));
				_systemColorConstants.Add("infotext", Color.FromKnownColor(KnownColor.InfoText));
				_systemColorConstants.Add("menu", Color.FromKnownColor(KnownColor.Menu));
				_systemColorConstants.Add("menutext", Color.FromKnownColor(KnownColor.MenuText));
				_systemColorConstants.Add("scrollbar", Color.FromKnownColor(KnownColor.ScrollBar));
				_systemColorConstants.Add("threeddarkshadow", Color.FromKnownColor(KnownColor.ControlDarkDark));
				_systemColorConstants.Add("threedface", Color.FromKnownColor(KnownColor.Control));
				_systemColorConstants.Add("threedhighlight", Color.FromKnownColor(KnownColor.ControlLight));
				_systemColorConstants.Add("threedlightshadow", Color.FromKnownColor(KnownColor.ControlLightLight));
				_systemColorConstants.Add("threedshadow", Color.FromKnownColor(KnownColor.ControlDark));
				_systemColorConstants.Add("window", Color.FromKnownColor(KnownColor.Window));
				_systemColorConstants.Add("windowframe", Color.FromKnownColor(KnownColor.WindowFrame));
				_systemColorConstants.Add("windowtext", Color.FromKnownColor(KnownColor.WindowText));
			}

			return _systemColorConstants;
		}
	}
}
