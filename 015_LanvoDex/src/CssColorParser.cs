/*
 * Turns a CSS color token into a ColorValue, choosing a path by the token's kind. Hex tokens are
 * decoded by GetColorFromHex. Functional color tokens are tried against a fixed series of regexes,
 * and the first one that matches picks the builder: GetColor or GetColorPercent for rgb forms,
 * GetColorHsl or GetColorHsla for hsl forms. Identifiers are looked up in the named color table,
 * then checked for "transparent", then looked up in the system color table. The regexes are built
 * once in the static constructor, both tables are filled lazily on first read, and components are
 * kept to 0..255 by the Clamp overloads before Color.FromArgb receives them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Media;

/// <summary>
/// Parses CSS color values.
/// </summary>
internal sealed class CssColorParser
{
	private static Regex Rgb1;
	private static Regex Rgb2;
	private static Regex Rgba1;
	private static Regex Rgba2;
	private static Regex Hsl;
	private static Regex Hsla;
	private static Regex Hex;
	/// <summary>
	/// Stays null until the ColorNames getter first runs, which fills it and keeps the same
	/// instance for every later call; m_dicSystemColors follows the same pattern through
	/// SystemColors.
	/// </summary>
	private static Dictionary<string, System.Drawing.Color> m_dicColorNames;
	private static Dictionary<string, System.Drawing.Color> m_dicSystemColors;
	private const float m_fConvertValue = 2.55F;

	/// <summary>
	/// Returns true with val set when the token is recognised, and false with val null otherwise. A
	/// Hexcolor token whose text does not fit the Hex pattern does not return false:
	/// GetColorFromHex throws UnexpectedTokenException instead.
	/// </summary>
	public static bool TryParse(Token token, out ColorValue val)
	{
		if(token.Kind == TokenType.Hexcolor)
		{
			val = new ColorValue(GetColorFromHex(token), token);
			return true;
		}

		if(token.Kind == TokenType.Color)
		{
			// The regexes are tried in this order and the first success wins, so a string that
			// several patterns accept is built by the earliest one. Regex.Match is unanchored, so
			// a pattern may be found anywhere inside token.Value.
			Match m = Rgb1.Match(token.Value);
			if(m.Success)
			{
				val = new ColorValue(GetColor(m));
				return true;
			}
			m = Rgb2.Match(token.Value);
			if(m.Success)
			{
				val = new ColorValue(GetColorPercent(m));
				return true;
			}
			m = Rgba1.Match(token.Value);
			if(m.Success)
			{
				val = new ColorValue(GetColor(m));
				return true;
			}
			m = Rgba2.Match(token.Value);
			if(m.Success)
			{
				val = new ColorValue(GetColorPercent(m));
				return true;
			}
			m = Hsl.Match(token.Value);
			if(m.Success)
			{
				val = new ColorValue(GetColorHsl(m));
				return true;
			}
			m = Hsla.Match(token.Value);
			if(m.Success)
			{
				val = new ColorValue(GetColorHsla(m));
				return true;
			}
		}

		else if(token.Kind == TokenType.Ident)
		{
			// The lower-cased name drives the "transparent" test and the SystemColors lookup.
			// ColorNames is indexed with the raw token.Value, which still finds the entry because
			// that dictionary compares keys with OrdinalIgnoreCase.
			string name = token.Value.ToLower();
			if(ColorNames.ContainsKey(name))
			{
				val = new ColorValue(ColorNames[token.Value], token);
				return true;
			}
			else if(name.Equals("transparent"))
			{
				val = new ColorValue();
				return true;
			}

			//SystemColors
			else if(SystemColors.ContainsKey(name))
			{
				val = new ColorValue(SystemColors[name], token);
				return true;
			}
		}

		// Reached for any other token kind, for a Color token that no regex matches, and for an
		// identifier found in neither table.
		val = null;
		return false;
	}

	/// <summary>
	/// Matches the token text against Hex and reads the digits from the group indexed by
	/// Constant.Hvalue. On the success branch the digits are read as pairs, so "1a2b3c" gives R =
	/// 0x1a = 26, G = 0x2b = 43, B = 0x3c = 60. On the other branch one digit is read per channel
	/// and then doubled.
	/// </summary>
	private static System.Drawing.Color GetColorFromHex(Token token)
	{
		Match m = Hex.Match(token.Value);
		if(false == m.Success)
		{
			throw new UnexpectedTokenException(token);
		}

		int R = 0;
		int B = 0;
		int G = 0;

		Group group = m.Groups[Constant.Hvalue];
		if(group.Success)
		{
			char[] acValue = group.Value.ToCharArray();
			// new string(acValue, start, 2) needs at least six characters in the group value and
			// throws ArgumentOutOfRangeException when fewer are present. Convert.ToInt32 with base
			// 16 accepts either letter case.
			R = System.Convert.ToInt32(new string(acValue,0,2),16);
			G = System.Convert.ToInt32(new string(acValue,2,2),16);
			B = System.Convert.ToInt32(new string(acValue,4,2), 16);
		}
		else
		{
			group = m.Groups[Constant.Hvalue];
			char[] acValue = group.Value.ToCharArray();
			R = System.Convert.ToInt32(new string(acValue,0,1),16);
			G = System.Convert.ToInt32(new string(acValue,1,1),16);
			B = System.Convert.ToInt32(new string(acValue,2,1), 16);
			// Shifting a nibble left by four and OR-ing in the same nibble repeats the digit, so F
			// (15) becomes 0xFF (255) and 8 becomes 0x88 (136). "f80" therefore yields 255, 136,
			// 0.
			R = (R << 4) | R;
			G = (G << 4) | G;
			B = (B << 4) | B;
		}

		// The three-argument FromArgb overload sets alpha to 255, so hex colors are always opaque.
		return System.Drawing.Color.FromArgb(R, G, B);
	}

	/// <summary>
	/// Initializes the regex's
	/// </summary>
	static CssColorParser()
	{
		// Runs once, before any static member of the class is first used, so every regex is ready
		// when TryParse runs. RegexOptions.Compiled adds a startup cost in return for faster
		// repeated matching. Rgb1 accepts whitespace around each component, and each component may
		// be an integer or an integer with a percent sign.
		Rgb1 = new Regex(@"rgb\(\s*(((\d+%)|(\d+))\s*,\s*){2}((\d+%)|(\d+))\s*\)",
			RegexOptions.Compiled);
		// Unlike Rgb1, this pattern allows no whitespace and limits each component to one to three
		// digits, so values up to 999 can reach Clamp.
		Rgb2 = new Regex(@"rgb\(\d{1,3},\d{1,3},\d{1,3}\)",
			RegexOptions.Compiled);
		// Has the same three components as Rgb1, plus a fourth comma-separated value of one digit
		// with an optional fraction, for example rgb(10, 20, 30, 0.5).
		Rgba1 = new Regex(@"rgb\(\s*(((\d+%)|(\d+))\s*,\s*){2}((\d+%)|(\d+))\s*\,\s*(\d(\.\d+)?)\s*\)",
			RegexOptions.Compiled);
		Rgba2 = new Regex(@"rgba\(\d{1,3},\d{1,3},\d{1,3},(\d|\d\.\d+)\)",
			RegexOptions.Compiled);
		// Hue is a bare integer of up to three digits, while saturation and lightness carry a
		// percent sign. Hsla below adds a one-digit alpha with an optional fraction.
		Hsl = new Regex(@"hsl\(\d{1,3},\d{1,3}%,\d{1,3}%\)",
			RegexOptions.Compiled);
		Hsla = new Regex(@"hsla\(\d{1,3},\d{1,3}%,\d{1,3}%,(\d|\d\.\d+)\)",
			RegexOptions.Compiled);
		// After '#', the named group ("H" plus Constant.Hvalue) takes three runs of one or two hex
		// digits, so three to six digits in total. The (?<=#) lookbehind requires that the group
		// start directly after the '#'.
		Hex = new Regex (@"#(?<H" + Constant.Hvalue + @">(?<=#)([0-9a-fA-F]{1,2})[0-9a-fA-F]{1,2}[0-9a-fA-F]{1,2})",
			RegexOptions.Compiled);
	}

	/// <summary>
	/// Named CSS colors
	/// </summary>
	static private Dictionary<string, System.Drawing.Color> ColorNames
	{
		// Builds the table on first access. Dictionary.Add throws on a duplicate key, so each name
		// may appear only once; aliases such as cyan/aqua, magenta/fuchsia and the grey/gray
		// spellings map to the same Color instead.
		get
		{
			if (null == m_dicColorNames)
			{
				m_dicColorNames = new Dictionary<string, System.Drawing.Color>(StringComparer.OrdinalIgnoreCase);
				m_dicColorNames.Add("aliceblue", System.Drawing.Color.AliceBlue);
				m_dicColorNames.Add("antiquewhite", System.Drawing.Color.AntiqueWhite);
				m_dicColorNames.Add("aqua", System.Drawing.Color.Aqua);
				m_dicColorNames.Add("aquamarine", System.Drawing.Color.Aquamarine);
				m_dicColorNames.Add("azure", System.Drawing.Color.Azure);
				m_dicColorNames.Add("beige", System.Drawing.Color.Beige);
				m_dicColorNames.Add("bisque", System.Drawing.Color.Bisque);
				m_dicColorNames.Add("black", System.Drawing.Color.Black);
				m_dicColorNames.Add("blanchedalmond", System.Drawing.Color.BlanchedAlmond);
				m_dicColorNames.Add("blue", System.Drawing.Color.Blue);
				m_dicColorNames.Add("blueviolet", System.Drawing.Color.BlueViolet);
				m_dicColorNames.Add("brown", System.Drawing.Color.Brown);
				m_dicColorNames.Add("burlywood", System.Drawing.Color.BurlyWood);
				m_dicColorNames.Add("cadetblue", System.Drawing.Color.CadetBlue);
				m_dicColorNames.Add("chartreuse", System.Drawing.Color.Chartreuse);
				m_dicColorNames.Add("chocolate", System.Drawing.Color.Chocolate);
				m_dicColorNames.Add("coral", System.Drawing.Color.Coral);
				m_dicColorNames.Add("cornflowerblue", System.Drawing.Color.CornflowerBlue);
				m_dicColorNames.Add("cornsilk", System.Drawing.Color.Cornsilk);
				m_dicColorNames.Add("crimson", System.Drawing.Color.Crimson);
				m_dicColorNames.Add("cyan", System.Drawing.Color.Aqua);
				m_dicColorNames.Add("darkblue", System.Drawing.Color.DarkBlue);
				m_dicColorNames.Add("darkcyan", System.Drawing.Color.DarkCyan);
				m_dicColorNames.Add("darkgoldenrod", System.Drawing.Color.DarkGoldenrod);
				m_dicColorNames.Add("darkgray", System.Drawing.Color.DarkGray);
				m_dicColorNames.Add("darkgreen", System.Drawing.Color.DarkGreen);
				m_dicColorNames.Add("darkgrey", System.Drawing.Color.DarkGray);
				m_dicColorNames.Add("darkkhaki", System.Drawing.Color.DarkKhaki);
				m_dicColorNames.Add("darkmagenta", System.Drawing.Color.DarkMagenta);
				m_dicColorNames.Add("darkolivegreen", System.Drawing.Color.DarkOliveGreen);
				m_dicColorNames.Add("darkorange", System.Drawing.Color.DarkOrange);
				m_dicColorNames.Add("darkorchid", System.Drawing.Color.DarkOrchid);
				m_dicColorNames.Add("darkred", System.Drawing.Color.DarkRed);
				m_dicColorNames.Add("darksalmon", System.Drawing.Color.DarkSalmon);
				// This entry is built from explicit components 143, 188, 143 rather than from a
				// named Color member. The result of FromArgb has IsNamedColor false, so it
				// compares unequal to a Color obtained by name even when the ARGB values are
				// identical.
				m_dicColorNames.Add("darkseagreen", System.Drawing.Color.FromArgb(143, 188, 143));
				m_dicColorNames.Add("darkslateblue", System.Drawing.Color.DarkSlateBlue);
				m_dicColorNames.Add("darkslategray", System.Drawing.Color.DarkSlateGray);
				m_dicColorNames.Add("darkslategrey", System.Drawing.Color.DarkSlateGray);
				m_dicColorNames.Add("darkturquoise", System.Drawing.Color.DarkTurquoise);
				m_dicColorNames.Add("darkviolet", System.Drawing.Color.DarkViolet);
				m_dicColorNames.Add("deeppink", System.Drawing.Color.DeepPink);
				m_dicColorNames.Add("deepskyblue", System.Drawing.Color.DeepSkyBlue);
				m_dicColorNames.Add("dimgray", System.Drawing.Color.DimGray);
				m_dicColorNames.Add("dimgrey", System.Drawing.Color.DimGray);
				m_dicColorNames.Add("dodgerblue", System.Drawing.Color.DodgerBlue);
				m_dicColorNames.Add("firebrick", System.Drawing.Color.Firebrick);
				m_dicColorNames.Add("floralwhite", System.Drawing.Color.FloralWhite);
				m_dicColorNames.Add("forestgreen", System.Drawing.Color.ForestGreen);
				m_dicColorNames.Add("fuchsia", System.Drawing.Color.Fuchsia);
				m_dicColorNames.Add("gainsboro", System.Drawing.Color.Gainsboro);
				m_dicColorNames.Add("ghostwhite", System.Drawing.Color.GhostWhite);
				m_dicColorNames.Add("gold", System.Drawing.Color.Gold);
				m_dicColorNames.Add("goldenrod", System.Drawing.Color.Goldenrod);
				m_dicColorNames.Add("gray", System.Drawing.Color.Gray);
				m_dicColorNames.Add("green", System.Drawing.Color.Green);
				m_dicColorNames.Add("greenyellow", System.Drawing.Color.GreenYellow);
				m_dicColorNames.Add("grey", System.Drawing.Color.Gray);
				m_dicColorNames.Add("honeydew", System.Drawing.Color.Honeydew);
				m_dicColorNames.Add("hotpink", System.Drawing.Color.HotPink);
				m_dicColorNames.Add("indianred", System.Drawing.Color.IndianRed);
				m_dicColorNames.Add("indigo", System.Drawing.Color.Indigo);
				m_dicColorNames.Add("ivory", System.Drawing.Color.Ivory);
				m_dicColorNames.Add("khaki", System.Drawing.Color.Khaki);
				m_dicColorNames.Add("lavender", System.Drawing.Color.Lavender);
				m_dicColorNames.Add("lavenderblush", System.Drawing.Color.LavenderBlush);
				m_dicColorNames.Add("lawngreen", System.Drawing.Color.LawnGreen);
				m_dicColorNames.Add("lemonchiffon", System.Drawing.Color.LemonChiffon);
				m_dicColorNames.Add("lightblue", System.Drawing.Color.LightBlue);
				m_dicColorNames.Add("lightcoral", System.Drawing.Color.LightCoral);
				m_dicColorNames.Add("lightcyan", System.Drawing.Color.LightCyan);
				m_dicColorNames.Add("lightgoldenrodyellow", System.Drawing.Color.LightGoldenrodYellow);
				m_dicColorNames.Add("lightgray", System.Drawing.Color.LightGray);
				m_dicColorNames.Add("lightgreen", System.Drawing.Color.LightGreen);
				m_dicColorNames.Add("lightgrey", System.Drawing.Color.LightGray);
				m_dicColorNames.Add("lightpink", System.Drawing.Color.LightPink);
				m_dicColorNames.Add("lightsalmon", System.Drawing.Color.LightSalmon);
				m_dicColorNames.Add("lightseagreen", System.Drawing.Color.LightSeaGreen);
				m_dicColorNames.Add("lightskyblue", System.Drawing.Color.LightSkyBlue);
				m_dicColorNames.Add("lightslategray", System.Drawing.Color.LightSlateGray);
				m_dicColorNames.Add("lightslategrey", System.Drawing.Color.LightSlateGray);
				m_dicColorNames.Add("lightsteelblue", System.Drawing.Color.LightSteelBlue);
				m_dicColorNames.Add("lightyellow", System.Drawing.Color.LightYellow);
				m_dicColorNames.Add("lime", System.Drawing.Color.Lime);
				m_dicColorNames.Add("limegreen", System.Drawing.Color.LimeGreen);
				m_dicColorNames.Add("linen", System.Drawing.Color.Linen);
				m_dicColorNames.Add("magenta", System.Drawing.Color.Fuchsia);
				m_dicColorNames.Add("maroon", System.Drawing.Color.Maroon);
				m_dicColorNames.Add("mediumaquamarine", System.Drawing.Color.MediumAquamarine);
				m_dicColorNames.Add("mediumblue", System.Drawing.Color.MediumBlue);
				m_dicColorNames.Add("mediumorchid", System.Drawing.Color.MediumOrchid);
				m_dicColorNames.Add("mediumpurple", System.Drawing.Color.MediumPurple);
				m_dicColorNames.Add("mediumseagreen", System.Drawing.Color.MediumSeaGreen);
				m_dicColorNames.Add("mediumslateblue", System.Drawing.Color.MediumSlateBlue);
				m_dicColorNames.Add("mediumspringgreen", System.Drawing.Color.MediumSpringGreen);
				m_dicColorNames.Add("mediumturquoise", System.Drawing.Color.MediumTurquoise);
				m_dicColorNames.Add("mediumvioletred", System.Drawing.Color.MediumVioletRed);
				m_dicColorNames.Add("midnightblue", System.Drawing.Color.MidnightBlue);
				m_dicColorNames.Add("mintcream", System.Drawing.Color.MintCream);
				m_dicColorNames.Add("mistyrose", System.Drawing.Color.MistyRose);
				m_dicColorNames.Add("moccasin", System.Drawing.Color.Moccasin);
				m_dicColorNames.Add("navajowhite", System.Drawing.Color.NavajoWhite);
				m_dicColorNames.Add("navy", System.Drawing.Color.Navy);
				m_dicColorNames.Add("oldlace", System.Drawing.Color.OldLace);
				m_dicColorNames.Add("olive", System.Drawing.Color.Olive);
				m_dicColorNames.Add("olivedrab", System.Drawing.Color.OliveDrab);
				m_dicColorNames.Add("orange", System.Drawing.Color.Orange);
				m_dicColorNames.Add("orangered", System.Drawing.Color.OrangeRed);
				m_dicColorNames.Add("orchid", System.Drawing.Color.Orchid);
				m_dicColorNames.Add("palegoldenrod", System.Drawing.Color.PaleGoldenrod);
				m_dicColorNames.Add("palegreen", System.Drawing.Color.PaleGreen);
				m_dicColorNames.Add("paleturquoise", System.Drawing.Color.PaleTurquoise);
				m_dicColorNames.Add("palevioletred", System.Drawing.Color.PaleVioletRed);
				m_dicColorNames.Add("papayawhip", System.Drawing.Color.PapayaWhip);
				m_dicColorNames.Add("peachpuff", System.Drawing.Color.PeachPuff);
				m_dicColorNames.Add("peru", System.Drawing.Color.Peru);
				m_dicColorNames.Add("pink", System.Drawing.Color.Pink);
				m_dicColorNames.Add("plum", System.Drawing.Color.Plum);
				m_dicColorNames.Add("powderblue", System.Drawing.Color.PowderBlue);
				m_dicColorNames.Add("purple", System.Drawing.Color.Purple);
				m_dicColorNames.Add("red", System.Drawing.Color.Red);
				m_dicColorNames.Add("rosybrown", System.Drawing.Color.RosyBrown);
				m_dicColorNames.Add("royalblue", System.Drawing.Color.RoyalBlue);
				m_dicColorNames.Add("saddlebrown", System.Drawing.Color.SaddleBrown);
				m_dicColorNames.Add("salmon", System.Drawing.Color.Salmon);
				m_dicColorNames.Add("sandybrown", System.Drawing.Color.SandyBrown);
				m_dicColorNames.Add("seagreen", System.Drawing.Color.SeaGreen);
				m_dicColorNames.Add("seashell", System.Drawing.Color.SeaShell);
				m_dicColorNames.Add("sienna", System.Drawing.Color.Sienna);
				m_dicColorNames.Add("silver", System.Drawing.Color.Silver);
				m_dicColorNames.Add("skyblue", System.Drawing.Color.SkyBlue);
				m_dicColorNames.Add("slateblue", System.Drawing.Color.SlateBlue);
				m_dicColorNames.Add("slategray", System.Drawing.Color.SlateGray);
				m_dicColorNames.Add("slategrey", System.Drawing.Color.SlateGray);
				m_dicColorNames.Add("snow", System.Drawing.Color.Snow);
				m_dicColorNames.Add("springgreen", System.Drawing.Color.SpringGreen);
				m_dicColorNames.Add("steelblue", System.Drawing.Color.SteelBlue);
				m_dicColorNames.Add("tan", System.Drawing.Color.Tan);
				m_dicColorNames.Add("teal", System.Drawing.Color.Teal);
				m_dicColorNames.Add("thistle", System.Drawing.Color.Thistle);
				m_dicColorNames.Add("tomato", System.Drawing.Color.Tomato);
				m_dicColorNames.Add("turquoise", System.Drawing.Color.Turquoise);
				m_dicColorNames.Add("violet", System.Drawing.Color.Violet);
				m_dicColorNames.Add("wheat", System.Drawing.Color.Wheat);
				m_dicColorNames.Add("white", System.Drawing.Color.White);
				m_dicColorNames.Add("whitesmoke", System.Drawing.Color.WhiteSmoke);
				m_dicColorNames.Add("yellow", System.Drawing.Color.Yellow);
				m_dicColorNames.Add("yellowgreen", System.Drawing.Color.YellowGreen);
				// Because this entry exists, a "transparent" identifier is resolved by the first
				// ColorNames branch of TryParse and yields Color.Transparent.
				m_dicColorNames.Add("transparent", System.Drawing.Color.Transparent);
			}
			return m_dicColorNames;
		}
	}

	/// <summary>
	/// Special colors for styling system items
	/// </summary>
	static private Dictionary<string, System.Drawing.Color> SystemColors
	{
		// Maps CSS system color keywords to KnownColor entries, and the names often differ, for
		// example background to Desktop, buttontext to ControlText and threedface to Control. The
		// keys are lower-case and the comparer is case-sensitive, so callers must pass lower-case
		// names.
		get
		{
			if (null == m_dicSystemColors)
			{
				m_dicSystemColors = new Dictionary<string, System.Drawing.Color>();
				m_dicSystemColors.Add("activeborder", System.Drawing.Color.FromKnownColor(KnownColor.ActiveBorder));
				m_dicSystemColors.Add("activecaption", System.Drawing.Color.FromKnownColor(KnownColor.ActiveCaption));
				m_dicSystemColors.Add("appworkspace", System.Drawing.Color.FromKnownColor(KnownColor.AppWorkspace));
				m_dicSystemColors.Add("background", System.Drawing.Color.FromKnownColor(KnownColor.Desktop));
				m_dicSystemColors.Add("buttonface", System.Drawing.Color.FromKnownColor(KnownColor.ButtonFace));
				m_dicSystemColors.Add("buttonhighlight", System.Drawing.Color.FromKnownColor(KnownColor.ButtonHighlight));
				m_dicSystemColors.Add("buttonshadow", System.Drawing.Color.FromKnownColor(KnownColor.ButtonShadow));
				m_dicSystemColors.Add("buttontext", System.Drawing.Color.FromKnownColor(KnownColor.ControlText));
				m_dicSystemColors.Add("captiontext", System.Drawing.Color.FromKnownColor(KnownColor.ActiveCaptionText));
				m_dicSystemColors.Add("graytext", System.Drawing.Color.FromKnownColor(KnownColor.GrayText));
				m_dicSystemColors.Add("highlight", System.Drawing.Color.FromKnownColor(KnownColor.Highlight));
				m_dicSystemColors.Add("highlighttext", System.Drawing.Color.FromKnownColor(KnownColor.HighlightText));
				m_dicSystemColors.Add("inactiveborder", System.Drawing.Color.FromKnownColor(KnownColor.InactiveBorder));
				m_dicSystemColors.Add("inactivecaption", System.Drawing.Color.FromKnownColor(KnownColor.InactiveCaption));
				m_dicSystemColors.Add("inactivecaptiontext", System.Drawing.Color.FromKnownColor(KnownColor.InactiveCaptionText));
				m_dicSystemColors.Add("infobackground", System.Drawing.Color.FromKnownColor(KnownColor.Info));
				m_dicSystemColors.Add("infotext", System.Drawing.Color.FromKnownColor(KnownColor.InfoText));
				m_dicSystemColors.Add("menu", System.Drawing.Color.FromKnownColor(KnownColor.Menu));
				m_dicSystemColors.Add("menutext", System.Drawing.Color.FromKnownColor(KnownColor.MenuText));
				m_dicSystemColors.Add("scrollbar", System.Drawing.Color.FromKnownColor(KnownColor.ScrollBar));
				m_dicSystemColors.Add("threeddarkshadow", System.Drawing.Color.FromKnownColor(KnownColor.ControlDarkDark));
				m_dicSystemColors.Add("threedface", System.Drawing.Color.FromKnownColor(KnownColor.Control));
				m_dicSystemColors.Add("threedhighlight", System.Drawing.Color.FromKnownColor(KnownColor.ControlLight));
				m_dicSystemColors.Add("threedlightshadow", System.Drawing.Color.FromKnownColor(KnownColor.ControlLightLight));
				m_dicSystemColors.Add("threedshadow", System.Drawing.Color.FromKnownColor(KnownColor.ControlDark));
				m_dicSystemColors.Add("window", System.Drawing.Color.FromKnownColor(KnownColor.Window));
				m_dicSystemColors.Add("windowframe", System.Drawing.Color.FromKnownColor(KnownColor.WindowFrame));
				m_dicSystemColors.Add("windowtext", System.Drawing.Color.FromKnownColor(KnownColor.WindowText));
			}
			return m_dicSystemColors;
		}
	}

	/// <summary>
	/// Builds a Color from the rgb() match
	/// </summary>
	private static System.Drawing.Color GetColor(Match m)
	{
		// Alpha defaults to 255 (opaque). When the opacity group matched, the fraction is scaled
		// by 255 and truncated, so 0.5 gives 127. Each color component is parsed as an integer and
		// clamped, so 300 becomes 255.
		int a = 255, r, g, b;
		if(m.Groups[Constant.OPACITY].Success)
			a = Clamp((int)(float.Parse(m.Groups[Constant.Value].Value, CssLength.Culture) * 255F));

		r = Clamp(int.Parse(m.Groups[Constant.Value].Value, CssLength.Culture));
		g = Clamp(int.Parse(m.Groups[Constant.Value].Value, CssLength.Culture));
		b = Clamp(int.Parse(m.Groups[Constant.Value].Value, CssLength.Culture));
		return System.Drawing.Color.FromArgb(a, r, g, b);
	}

	/// <summary>
	/// Builds a Color from the rgb() match with percentage components
	/// </summary>
	private static System.Drawing.Color GetColorPercent(Match m)
	{
		// Components are parsed as floats and passed to the float overload of Clamp, which reads
		// them as percentages, so 50 becomes 127 and 100 becomes 255. Alpha is handled the same
		// way as in GetColor.
		int a = 255, r, g, b;
		if(m.Groups[Constant.OPACITY].Success)
			a = Clamp((int)(float.Parse(m.Groups[Constant.Value].Value, CssLength.Culture) * 255F));

		r = Clamp(float.Parse(m.Groups[Constant.Value].Value, CssLength.Culture));
		g = Clamp(float.Parse(m.Groups[Constant.Value].Value, CssLength.Culture));
		b = Clamp(float.Parse(m.Groups[Constant.Value].Value, CssLength.Culture));
		return System.Drawing.Color.FromArgb(a, r, g, b);
	}

	/// <summary>
	/// Clamps a value to the appropriate range according to the spec
	/// </summary>
	private static int Clamp(int val)
	{
		// Keeps values in 0..255, because Color.FromArgb throws ArgumentException outside that
		// range. For example, 300 becomes 255 and -5 becomes 0.
		if(val > 255)
		{
			return 255;
		}
		else if(val < 0)
		{
			return 0;
		}
		return val;
	}

	/// <summary>
	/// Clamps a value from a percentage
	/// </summary>
	private static int Clamp(float val)
	{
		// Scales a percentage to 0..255 and truncates toward zero. 50 gives 127.5 and then 127,
		// while 150 gives 382 and then 255 after the integer clamp.
		int res = (int)((val/100) * 255);
		return Clamp(res);
	}

	/// <summary>
	/// Divides the hue by 360 and the saturation and lightness by 100, bringing each into the 0..1
	/// scale that the float overload expects, and uses full opacity. For example, hsl(120,100%,50%)
	/// becomes H ≈ 0.333, S = 1, L = 0.5.
	/// </summary>
	private static System.Drawing.Color GetColorHsl(Match m)
	{
		float H, S, L;
		H = float.Parse(m.Groups[Constant.Hues].Value, CssLength.Culture)/360;
		S = float.Parse(m.Groups[Constant.Saturation].Value, CssLength.Culture)/100;
		L = float.Parse(m.Groups[Constant.Lightness].Value, CssLength.Culture)/100;
		return GetColorHsl(H, S, L, 1);
	}

	/// <summary>
	/// Creates a color from hsla() match
	/// </summary>
	private static System.Drawing.Color GetColorHsla(Match m)
	{
		float H, S, L, A;
		H = float.Parse(m.Groups[Constant.Hues].Value, CssLength.Culture)/360;
		S = float.Parse(m.Groups[Constant.Saturation].Value, CssLength.Culture)/100;
		L = float.Parse(m.Groups[Constant.Lightness].Value, CssLength.Culture)/100;
		// Alpha is taken as given, with no clamp. A value above 1, such as the single digit 2,
		// gives an alpha above 255, which FromArgb rejects with ArgumentException.
		A = float.Parse(m.Groups[Constant.Opacity].Value, CssLength.Culture);
		return GetColorHsl(H, S, L, A);
	}

	/// <summary>
	/// Works through two intermediate values. temp2 depends on whether lightness is below one half,
	/// temp1 mirrors it around L, and each channel samples HueToRgb at the hue shifted by +1/3, 0
	/// and -1/3. Tracing hsl(120,100%,50%): temp2 = 0.5 + 1 - 0.5 = 1 and temp1 = 0, which gives r
	/// = 0, g = 255 and b = 0.
	/// </summary>
	private static System.Drawing.Color GetColorHsl(float H, float S, float L, float A)
	{
		float temp2;
		byte r, g, b;

		if (L < 0.5)
		{
			temp2 = L * (1 + S);
		}
		else
		{
			temp2 = L + S - (L * S);
		}

		float temp1 = 2 * L - temp2;

		// HueToRgb returns a value between temp1 and temp2, which lies in 0..1 for S and L in
		// 0..1. Multiplying by 255 and casting to byte truncates, so 1.0 becomes 255.
		r = (byte)(HueToRgb(temp1, temp2, (H + 1F / 3F)) * 255);
		g = (byte)(HueToRgb(temp1, temp2, H) * 255);
		b = (byte)(HueToRgb(temp1, temp2, (H - 1F / 3F)) * 255);

		return System.Drawing.Color.FromArgb((int)(A * 255), r, g, b);
	}

	/// <summary>
	/// Wraps the hue into 0..1 with a single step in each direction, which is enough for the
	/// -1/3..4/3 inputs that GetColorHsl produces when H is within 0..1. It then evaluates a
	/// piecewise curve: a rising ramp below 1/6, a plateau at temp2 below 1/2, a falling ramp below
	/// 2/3, and temp1 for the rest.
	/// </summary>
	private static float HueToRgb(float temp1, float temp2, float hue)
	{
		if(hue < 0)
			hue ++;
		if(hue > 1)
			hue --;
		if(6 * hue < 1)
			return temp1 + (temp2 - temp1) * hue * 6;
		if(2 * hue < 1)
			return temp2;

		if(3 * hue < 2)
			return temp1 + (temp2 - temp1) * (2F/3F - hue) * 6;

		return temp1;
	}
}
