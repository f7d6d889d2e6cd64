/*
 * Turns one CSS token into a ColorProvider, or reports that the token is not a color. Hex-color
 * tokens are decoded from hex digits, color tokens are tested against a fixed sequence of regular
 * expressions that each hand the match to their own converter, and identifiers are looked up in a
 * name table, then compared with "transparent", then looked up in a system-color table. RGB
 * components are clamped to 0–255 by ClampByte, with percentages scaled first by ClampPercent,
 * while HSL forms are converted through HslToColor and HueToRgb. Both lookup tables are built on
 * the first read of their properties and then cached in static fields for every later call.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Drawing;

/// <summary>
/// Every member is static, so the class keeps no per-instance state and the cached color tables are
/// shared by all callers.
/// </summary>
internal sealed class ColorParser
{
	/// <summary>
	/// The factor 255 / 100.
	/// </summary>
	private const float PercentFactor = 2.55f;
	/// <summary>
	/// The regular expression to match a RGB() value.
	/// </summary>
	private static Regex RgbRegex = new Regex(@"^(?<value>\d+)%", RegexOptions.Compiled);
	/// <summary>
	/// The regular expression to match a RGB() value given in percent.
	/// </summary>
	private static Regex RgbPercentRegex = new Regex(@"^(?<value>\-?\d*(\.\d+)?)", RegexOptions.Compiled);
	/// <summary>
	/// The regular expression to match a RGBA() value.
	/// </summary>
	private static Regex RgbaRegex = new Regex(@"^rgb\s*\(\s*(?<value>\-?\d*(\.\d+)?)\s*,\s*(?<value>\-?\d*(\.\d+)?)\s*,\s*(?<value>\-?\d*(\.\d+)?)\s*\)", RegexOptions.Compiled);
	/// <summary>
	/// The regular expression to match a RGBA() value given in percent.
	/// </summary>
	private static Regex RgbaPercentRegex = new Regex(@"^#(?<value>[A-Fa-f0-9]{6})", RegexOptions.Compiled);
	/// <summary>
	/// The regular expression to match a HSL() value.
	/// </summary>
	private static Regex HslRegex = new Regex(@"^#(?<value>[A-Fa-f0-9]{3})", RegexOptions.Compiled);
	/// <summary>
	/// The regular expression to match a HSLA() value.
	/// </summary>
	private static Regex HslaRegex = new Regex(@"^rgba\s*\(\s*(?<value>\-?\d*(\.\d+)?)\s*,\s*(?<value>\-?\d*(\.\d+)?)\s*,\s*(?<value>\-?\d*(\.\d+)?)\s*,\s*(?<value>\-?\d*(\.\d+)?)\s*\)", RegexOptions.Compiled);
	/// <summary>
	/// The regular expression to match a 6 or 3 char hex color.
	/// </summary>
	private static Regex HexRegex = new Regex(@"^hsla\s*\(\s*(?<value>\-?\d*(\.\d+)?)\s*,\s*(?<value>\-?\d*(\.\d+)?)%\s*,\s*(?<value>\-?\d*(\.\d+)?)%\s*,\s*(?<value>\-?\d*(\.\d+)?)\s*\)", RegexOptions.Compiled);
	/// <summary>
	/// The dictionary containing all known colors.
	/// </summary>
	private static Dictionary<string, Color> namedColors;
	/// <summary>
	/// The dictionary containing all known system colors.
	/// </summary>
	private static Dictionary<string, Color> systemColors;

	/// <summary>
	/// Tries to create a color provider according to the specified token.
	/// </summary>
	/// <param name="token">The token to read.</param>
	/// <param name="result">The resulting color provider if any.</param>
	/// <returns>True if a color was recognized.</returns>
	public static bool TryParse(CssToken token, out ColorProvider result)
	{
		// The same Match variable is reused for each pattern in turn, and the first pattern that
		// succeeds picks the converter, so the order of the checks below decides which wins when
		// more than one pattern could match the same text.
		Match match;
		String name;

		// This branch never returns false: ParseHexColor throws CssUnexpectedTokenException when
		// its own pattern does not match, and that exception reaches the caller instead of
		// producing a false result.
		if ( token.Type()==LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor )
		{
			// Here and in the identifier branches the token is passed to ColorProvider along with
			// the color, whereas the color-function branches below pass only the computed color.
			result = new ColorProvider(ParseHexColor(token), token);
			return true;
		}

		// Each pattern is anchored with ^ at the start but has no end anchor, so any text after a
		// successful match in the token value is ignored.
		if ( token.Type()==LanvoDex.General.Paper.Css.Parser.TokenType.Color )
		{
			match = RgbRegex.Match(token.Value());
			if ( match.Success )
			{
				result = new ColorProvider(ParseRgbColor(match));
				return true;
			}

			match = RgbPercentRegex.Match(token.Value());
			if ( match.Success )
			{
				result = new ColorProvider(ParseRgbPercentColor(match));
				return true;
			}

			match = RgbaRegex.Match(token.Value());
			if ( match.Success )
			{
				result = new ColorProvider(ParseRgbColor(match));
				return true;
			}

			match = RgbaPercentRegex.Match(token.Value());
			if ( match.Success )
			{
				result = new ColorProvider(ParseRgbPercentColor(match));
				return true;
			}

			match = HslRegex.Match(token.Value());
			if ( match.Success )
			{
				result = new ColorProvider(ParseHslColor(match));
				return true;
			}

			match = HslaRegex.Match(token.Value());
			if ( match.Success )
			{
				result = new ColorProvider(ParseHslaColor(match));
				return true;
			}
		}

		if ( token.Type()==LanvoDex.General.Paper.Css.Parser.TokenType.Ident )
		{
			// The lowercased copy is used for the lookups; the named table still finds the entry
			// when it is indexed with the original-case value, because that table compares keys
			// ignoring case.
			name = token.Value().ToLower();

			if ( NamedColors.ContainsKey(name) )
			{
				result = new ColorProvider(NamedColors[token.Value()], token);
				return true;
			}

			if ( name.Equals("transparent") )
			{
				result = new ColorProvider();
				return true;
			}

			// The system-color table uses the default case-sensitive comparer and lowercase keys,
			// so this lookup depends on the lowercased name: "WindowText" becomes "windowtext" and
			// matches.
			if ( KnownSystemColors.ContainsKey(name) )
			{
				result = new ColorProvider(KnownSystemColors[name], token);
				return true;
			}
		}

		// Reached by any other token type, and by a color token that none of the patterns match;
		// the out parameter has to be assigned before returning false.
		result = null;
		return false;
	}

    /// <summary>
    /// Returns the color for the specified hex formatted token.
    /// </summary>
    /// <param name="token">The detected hex color.</param>
    /// <returns>The corresponding color.</returns>
    private static Color ParseHexColor(CssToken token)
    {
        // The three channels are filled by one of the two branches below and then combined into an
        // opaque color.
        int r, g, b;

        // The hex token is matched a second time against HexRegex, independently of the token type
        // check done by the caller.
        Match match = HexRegex.Match( token.Value() );
        if ( !match.Success )
        {
            throw new CssUnexpectedTokenException(token);
        }

        Group group = match.Groups[5];
        if ( group.Success )
        {
            // Each channel takes two hex digits in order, for example "1a2b3c" gives r = 0x1a =
            // 26, g = 0x2b = 43, b = 0x3c = 60; Convert.ToInt32 with base 16 throws
            // FormatException on a non-hex character.
            char[] chars = group.Value.ToCharArray();
            r=Convert.ToInt32( new string( chars, 0, 2 ), 16 );
            g=Convert.ToInt32( new string( chars, 2, 2 ), 16 );
            b=Convert.ToInt32( new string( chars, 4, 2 ), 16 );
        }
        else
        {
            group = match.Groups[5];
            char[] chars = group.Value.ToCharArray();
            // Each channel takes one hex digit here, and the shifts below repeat that digit in
            // both nibbles.
            r=Convert.ToInt32( new string( chars, 0, 1 ), 16 );
            g=Convert.ToInt32( new string( chars, 1, 1 ), 16 );
            b=Convert.ToInt32( new string( chars, 2, 1 ), 16 );
            // Doubling the nibble widens a short-form digit to a full byte: 0xA (10) becomes (10
            // << 4) | 10 = 170 = 0xAA.
            r = ( r << 4 ) | r;
            g = ( g << 4 ) | g;
            b = ( b << 4 ) | b;
        }

        // The three-argument FromArgb overload sets alpha to 255, so hex colors are always fully
        // opaque.
        return Color.FromArgb(r, g, b);
    }

    /// <summary>
    /// Returns the color for the specified RGB formatted match.
    /// </summary>
    /// <param name="match">The detected RGB color.</param>
    /// <returns>The corresponding color.</returns>
    private static Color ParseRgbColor(Match match)
    {
        int opacity;
        int r;
        int g;
        int b;

        // The alpha group is optional; when it is absent the color is fully opaque.
        if ( match.Groups[7].Success )
        {
            // The alpha text is read as a 0–1 fraction, multiplied by 255, truncated and clamped:
            // 0.5 gives 127.5, then 127, and 1.2 gives 306, which is clamped to 255.
            opacity = ClampByte((int)( float.Parse( match.Groups[7].Value, CssLength2.culture ) * 255f ));
        }
        else
        {
            opacity = 255;
        }

        // Channels are parsed as integers with the shared culture and clamped, so 300 becomes 255
        // and -5 becomes 0.
        r=ClampByte(int.Parse( match.Groups[11].Value, CssLength2.culture ));
        g=ClampByte(int.Parse( match.Groups[11].Value, CssLength2.culture ));
        b=ClampByte(int.Parse( match.Groups[11].Value, CssLength2.culture ));
        return Color.FromArgb(opacity, r, g, b);
    }

    /// <summary>
    /// Returns the color for the specified RGB formatted match given in percent.
    /// </summary>
    /// <param name="match">The detected RGB color.</param>
    /// <returns>The corresponding color.</returns>
    private static Color ParseRgbPercentColor(Match match)
    {
        int opacity;
        int r;
        int g;
        int b;

        // Alpha is handled exactly as in ParseRgbColor: a fraction scaled by 255, truncated and
        // clamped, or 255 when the group is absent.
        if ( match.Groups[7].Success )
        {
            opacity = ClampByte((int)(float.Parse(match.Groups[7].Value, CssLength2.culture) * 255f));
        }
        else
        {
            opacity = 255;
        }

        // Channels are read as floating-point percentages and mapped onto 0–255 by ClampPercent,
        // so 50 gives 127.
        r=ClampPercent(float.Parse( match.Groups[11].Value, CssLength2.culture ));
        g=ClampPercent(float.Parse( match.Groups[11].Value, CssLength2.culture ));
        b=ClampPercent(float.Parse( match.Groups[11].Value, CssLength2.culture ));
        return Color.FromArgb(opacity, r, g, b);
    }

    /// <summary>
    /// Returns the new value after making sure the value is between
    /// 0 and 255.
    /// </summary>
    /// <param name="value">The old value.</param>
    /// <returns>The corrected value.</returns>
    private static int ClampByte(int value)
    {
        // Out-of-range values snap to the nearest bound instead of raising an error, so any
        // integer yields a valid color component.
        if ( value < 0 )
        {
            return 0;
        }
        else if ( value > 255 )
        {
            return 255;
        }

        return value;
    }

    /// <summary>
    /// Returns the new value after making sure the value is between
    /// 0 and 255 percent.
    /// </summary>
    /// <param name="value">The old value.</param>
    /// <returns>The corrected value.</returns>
    private static int ClampPercent(float value)
    {
        // The percentage is scaled to the byte range and the cast truncates toward zero before
        // clamping: 50 gives 127.5, then 127; 120 gives 306, then 255; -0.5 gives -1.275, then -1,
        // then 0.
        int inum = (int)(value / 100 * 255);
        return ClampByte(inum);
    }

    /// <summary>
    /// Returns the color for the HSL formatted match.
    /// </summary>
    /// <param name="match">The matched HSL color.</param>
    /// <returns>The corresponding color.</returns>
    private static Color ParseHslColor(Match match)
    {
       // Hue in degrees is divided by 360 to become a fraction of a turn (120 becomes about
       // 0.333), and saturation and lightness percentages are divided by 100 to fall in 0–1; none
       // of these values is clamped here.
       float hue = float.Parse( match.Groups[4].Value, CssLength2.culture ) / 360;
       float saturation = float.Parse( match.Groups[4].Value, CssLength2.culture ) / 100;
       float lightness = float.Parse( match.Groups[4].Value, CssLength2.culture ) / 100;
       // An opacity of 1 is passed, which HslToColor turns into alpha 255.
       return HslToColor(hue, saturation, lightness, 1);
    }

    /// <summary>
    /// Returns the color for the HSLA formatted match.
    /// </summary>
    /// <param name="match">The matched HSLA color.</param>
    /// <returns>The corresponding color.</returns>
    private static Color ParseHslaColor(Match match)
    {
        float hue = float.Parse( match.Groups[5].Value, CssLength2.culture ) / 360;
        float saturation = float.Parse( match.Groups[5].Value, CssLength2.culture ) / 100;
        float lightness = float.Parse( match.Groups[5].Value, CssLength2.culture ) / 100;
        // Opacity is left unscaled because HslToColor multiplies it by 255, so 0.5 gives alpha
        // 127; it is not clamped, and Color.FromArgb throws ArgumentException when the resulting
        // alpha falls outside 0–255.
        float opacity = float.Parse( match.Groups[5].Value, CssLength2.culture );
        return HslToColor(hue, saturation, lightness, opacity);
    }

    /// <summary>
    /// Uses the HSL math to return the color based on the specified
    /// values.
    /// </summary>
    /// <param name="hue">The hue value.</param>
    /// <param name="saturation">The saturation value.</param>
    /// <param name="lightness">The lightness value.</param>
    /// <param name="opacity">The opacity of the color.</param>
    /// <returns>The resulting color.</returns>
    private static Color HslToColor(float hue, float saturation, float lightness, float opacity)
    {
        float v2;
        float var_1;
        byte r;
        byte g;
        byte b;

        // v2 is the upper value of the HSL conversion; its formula depends on whether lightness is
        // below one half.
        if (lightness < 0.5f)
        {
            v2 = lightness * (1 + saturation);
        }
        else
        {
            // For example, lightness 0.5 and saturation 1 give 0.5 + 1 - 0.5 = 1.
            v2 = lightness + saturation - saturation * lightness;
        }

        var_1 = v2;
        // The lower value is 2 × lightness - v2; with lightness 0.5 and v2 = 1 this gives 0.
        float hue_to_rgb = lightness * 2 - var_1;
        // Red, green and blue sample the same curve at hue + 1/3, hue and hue - 1/3. For pure red
        // (hue 0, saturation 1, lightness 0.5) the three samples give 1, 0 and 0, that is (255, 0,
        // 0); the byte cast truncates, so 0.5 × 255 becomes 127.
        r = (byte)( HueToRgb( hue_to_rgb, var_1, hue + 1f / 3f ) * 255 );
        g = (byte)( HueToRgb( hue_to_rgb, var_1, hue ) * 255 );
        b = (byte)( HueToRgb( hue_to_rgb, var_1, hue - 1f / 3f ) * 255 );
        // Opacity is scaled from a 0–1 fraction to an alpha byte by truncation, so 1 gives 255.
        return Color.FromArgb((int)(opacity * 255), (int)r, (int)g, (int)b);
    }

    /// <summary>
    /// Performs the HSL to RGB conversion.
    /// </summary>
    /// <param name="p1">Parameter 1.</param>
    /// <param name="p2">Parameter 2.</param>
    /// <param name="hue">The hue to convert.</param>
    /// <returns>The RGB value.</returns>
    private static float HueToRgb(float p1, float p2, float hue)
    {
		// A single wrap step brings hue into 0–1 for inputs between -1 and 2, which covers hue ±
		// 1/3 whenever hue itself is already in 0–1.
		if ( hue < 0 )
		{
			hue++;
		}
		else if ( hue > 1 )
		{
			hue--;
		}

		// The curve rises linearly from p1 to p2 over the first sixth of the turn, stays at p2
		// until one half, falls back to p1 by two thirds, and stays at p1 for the rest.
		if ( ( 6 * hue ) < 1 )
		{
			return p1 + ( p2 - p1 ) * hue * 6;
		}
		else if ( ( 2 * hue ) < 1 )
		{
			return p2;
		}
		else if ( ( 3 * hue ) < 2 )
		{
			return p1 + ( p2 - p1 ) * ( ( 2f / 3f ) - hue ) * 6;
		}

		return p1;
    }

    /// <summary>
    /// Gets the color dictionary holding all named colors.
    /// </summary>
    private static Dictionary<string, Color> NamedColors
    {
        get
        {
            // The table is built on the first read and reused afterwards, so the cost of filling
            // it is paid once per process.
            if ( namedColors==null )
            {
                // The case-insensitive comparer lets TryParse index with the original-case token
                // value, and it also means Add throws ArgumentException if a name is added twice
                // in any casing, so each name may appear only once.
                namedColors = new Dictionary<string, Color>( StringComparer.OrdinalIgnoreCase );
                namedColors.Add( "aliceblue", Color.AliceBlue );
                namedColors.Add( "antiquewhite", Color.AntiqueWhite );
                namedColors.Add( "aqua", Color.Aqua );
                namedColors.Add( "aquamarine", Color.Aquamarine );
                namedColors.Add( "azure", Color.Azure );
                namedColors.Add( "beige", Color.Beige );
                namedColors.Add( "bisque", Color.Bisque );
                namedColors.Add( "black", Color.Black );
                namedColors.Add( "blanchedalmond", Color.BlanchedAlmond );
                namedColors.Add( "blue", Color.Blue );
                namedColors.Add( "blueviolet", Color.BlueViolet );
                namedColors.Add( "brown", Color.Brown );
                namedColors.Add( "burlywood", Color.BurlyWood );
                namedColors.Add( "cadetblue", Color.CadetBlue );
                namedColors.Add( "chartreuse", Color.Chartreuse );
                namedColors.Add( "chocolate", Color.Chocolate );
                namedColors.Add( "coral", Color.Coral );
                namedColors.Add( "cornflowerblue", Color.CornflowerBlue );
                namedColors.Add( "cornsilk", Color.Cornsilk );
                namedColors.Add( "crimson", Color.Crimson );
                // Alias names such as "cyan" reuse another entry's Color value, here Aqua; the
                // gray/grey spellings below do the same.
                namedColors.Add( "cyan", Color.Aqua );
                namedColors.Add( "darkblue", Color.DarkBlue );
                namedColors.Add( "darkcyan", Color.DarkCyan );
                namedColors.Add( "darkgoldenrod", Color.DarkGoldenrod );
                namedColors.Add( "darkgray", Color.DarkGray );
                namedColors.Add( "darkgreen", Color.DarkGreen );
                namedColors.Add( "darkgrey", Color.DarkGray );
                namedColors.Add( "darkkhaki", Color.DarkKhaki );
                namedColors.Add( "darkmagenta", Color.DarkMagenta );
                namedColors.Add( "darkolivegreen", Color.DarkOliveGreen );
                namedColors.Add( "darkorange", Color.DarkOrange );
                namedColors.Add( "darkorchid", Color.DarkOrchid );
                namedColors.Add( "darkred", Color.DarkRed );
                namedColors.Add( "darksalmon", Color.DarkSalmon );
                // This entry is built from explicit red, green and blue components instead of a
                // predefined Color property, unlike its neighbours.
                namedColors.Add( "darkseagreen", Color.FromArgb( 143, 188, 143 ) );
                namedColors.Add( "darkslateblue", Color.DarkSlateBlue );
                namedColors.Add( "darkslategray", Color.DarkSlateGray );
                namedColors.Add( "darkslategrey", Color.DarkSlateGray );
                namedColors.Add( "darkturquoise", Color.DarkTurquoise );
                namedColors.Add( "darkviolet", Color.DarkViolet );
                namedColors.Add( "deeppink", Color.DeepPink );
                namedColors.Add( "deepskyblue", Color.DeepSkyBlue );
                namedColors.Add( "dimgray", Color.DimGray );
                namedColors.Add( "dimgrey", Color.DimGray );
                namedColors.Add( "dodgerblue", Color.DodgerBlue );
                namedColors.Add( "firebrick", Color.Firebrick );
                namedColors.Add( "floralwhite", Color.FloralWhite );
                namedColors.Add( "forestgreen", Color.ForestGreen );
                namedColors.Add( "fuchsia", Color.Fuchsia );
                namedColors.Add( "gainsboro", Color.Gainsboro );
                namedColors.Add( "ghostwhite", Color.GhostWhite );
                namedColors.Add( "gold", Color.Gold );
                namedColors.Add( "goldenrod", Color.Goldenrod );
                namedColors.Add( "gray", Color.Gray );
                namedColors.Add( "green", Color.Green );
                namedColors.Add( "greenyellow", Color.GreenYellow );
                namedColors.Add( "grey", Color.Gray );
                namedColors.Add( "honeydew", Color.Honeydew );
                namedColors.Add( "hotpink", Color.HotPink );
                namedColors.Add( "indianred", Color.IndianRed );
                namedColors.Add( "indigo", Color.Indigo );
                namedColors.Add( "ivory", Color.Ivory );
                namedColors.Add( "khaki", Color.Khaki );
                namedColors.Add( "lavender", Color.Lavender );
                namedColors.Add( "lavenderblush", Color.LavenderBlush );
                namedColors.Add( "lawngreen", Color.LawnGreen );
                namedColors.Add( "lemonchiffon", Color.LemonChiffon );
                namedColors.Add( "lightblue", Color.LightBlue );
                namedColors.Add( "lightcoral", Color.LightCoral );
                namedColors.Add( "lightcyan", Color.LightCyan );
                namedColors.Add( "lightgoldenrodyellow", Color.LightGoldenrodYellow );
                namedColors.Add( "lightgray", Color.LightGray );
                namedColors.Add( "lightgreen", Color.LightGreen );
                namedColors.Add( "lightgrey", Color.LightGray );
                namedColors.Add( "lightpink", Color.LightPink );
                namedColors.Add( "lightsalmon", Color.LightSalmon );
                namedColors.Add( "lightseagreen", Color.LightSeaGreen );
                namedColors.Add( "lightskyblue", Color.LightSkyBlue );
                namedColors.Add( "lightslategray", Color.LightSlateGray );
                namedColors.Add( "lightslategrey", Color.LightSlateGray );
                namedColors.Add( "lightsteelblue", Color.LightSteelBlue );
                namedColors.Add( "lightyellow", Color.LightYellow );
                namedColors.Add( "lime", Color.Lime );
                namedColors.Add( "limegreen", Color.LimeGreen );
                namedColors.Add( "linen", Color.Linen );
                // "magenta" maps to the same Color value as "fuchsia".
                namedColors.Add( "magenta", Color.Fuchsia );
                namedColors.Add( "maroon", Color.Maroon );
                namedColors.Add( "mediumaquamarine", Color.MediumAquamarine );
                namedColors.Add( "mediumblue", Color.MediumBlue );
                namedColors.Add( "mediumorchid", Color.MediumOrchid );
                namedColors.Add( "mediumpurple", Color.MediumPurple );
                namedColors.Add( "mediumseagreen", Color.MediumSeaGreen );
                namedColors.Add( "mediumslateblue", Color.MediumSlateBlue );
                namedColors.Add( "mediumspringgreen", Color.MediumSpringGreen );
                namedColors.Add( "mediumturquoise", Color.MediumTurquoise );
                namedColors.Add( "mediumvioletred", Color.MediumVioletRed );
                namedColors.Add( "midnightblue", Color.MidnightBlue );
                namedColors.Add( "mintcream", Color.MintCream );
                namedColors.Add( "mistyrose", Color.MistyRose );
                namedColors.Add( "moccasin", Color.Moccasin );
                namedColors.Add( "navajowhite", Color.NavajoWhite );
                namedColors.Add( "navy", Color.Navy );
                namedColors.Add( "oldlace", Color.OldLace );
                namedColors.Add( "olive", Color.Olive );
                namedColors.Add( "olivedrab", Color.OliveDrab );
                namedColors.Add( "orange", Color.Orange );
                namedColors.Add( "orangered", Color.OrangeRed );
                namedColors.Add( "orchid", Color.Orchid );
                namedColors.Add( "palegoldenrod", Color.PaleGoldenrod );
                namedColors.Add( "palegreen", Color.PaleGreen );
                namedColors.Add( "paleturquoise", Color.PaleTurquoise );
                namedColors.Add( "palevioletred", Color.PaleVioletRed );
                namedColors.Add( "papayawhip", Color.PapayaWhip );
                namedColors.Add( "peachpuff", Color.PeachPuff );
                namedColors.Add( "peru", Color.Peru );
                namedColors.Add( "pink", Color.Pink );
                namedColors.Add( "plum", Color.Plum );
                namedColors.Add( "powderblue", Color.PowderBlue );
                namedColors.Add( "purple", Color.Purple );
                namedColors.Add( "red", Color.Red );
                namedColors.Add( "rosybrown", Color.RosyBrown );
                namedColors.Add( "royalblue", Color.RoyalBlue );
                namedColors.Add( "saddlebrown", Color.SaddleBrown );
                namedColors.Add( "salmon", Color.Salmon );
                namedColors.Add( "sandybrown", Color.SandyBrown );
                namedColors.Add( "seagreen", Color.SeaGreen );
                namedColors.Add( "seashell", Color.SeaShell );
                namedColors.Add( "sienna", Color.Sienna );
                namedColors.Add( "silver", Color.Silver );
                namedColors.Add( "skyblue", Color.SkyBlue );
                namedColors.Add( "slateblue", Color.SlateBlue );
                namedColors.Add( "slategray", Color.SlateGray );
                namedColors.Add( "slategrey", Color.SlateGray );
                namedColors.Add( "snow", Color.Snow );
                namedColors.Add( "springgreen", Color.SpringGreen );
                namedColors.Add( "steelblue", Color.SteelBlue );
                namedColors.Add( "tan", Color.Tan );
                namedColors.Add( "teal", Color.Teal );
                namedColors.Add( "thistle", Color.Thistle );
                namedColors.Add( "tomato", Color.Tomato );
                namedColors.Add( "turquoise", Color.Turquoise );
                namedColors.Add( "violet", Color.Violet );
                namedColors.Add( "wheat", Color.Wheat );
                namedColors.Add( "white", Color.White );
                namedColors.Add( "whitesmoke", Color.WhiteSmoke );
                namedColors.Add( "yellow", Color.Yellow );
                namedColors.Add( "yellowgreen", Color.YellowGreen );
                // Because "transparent" is in this table, TryParse's named-color lookup already
                // matches that word and returns its Color.
                namedColors.Add( "transparent", Color.Transparent );
            }

            return namedColors;
        }
    }

    /// <summary>
    /// Gets the color dictionary holding all system colors.
    /// </summary>
    private static Dictionary<string, Color> KnownSystemColors
    {
        get
        {
            // The table is built once on the first read and cached in the static field for later
            // calls.
            if ( systemColors==null )
            {
                // The default comparer is case-sensitive, so keys must stay lowercase to match the
                // lowercased name that TryParse looks up.
                systemColors = new Dictionary<string, Color>();
                systemColors.Add("activeborder", Color.FromKnownColor(KnownColor.ActiveBorder));
                systemColors.Add("activecaption", Color.FromKnownColor(KnownColor.ActiveCaption));
                systemColors.Add("appworkspace", Color.FromKnownColor(KnownColor.AppWorkspace));
                // Several CSS names map to KnownColor members with different names, for example
                // "background" to Desktop, "btntext" to ControlText and "threedface" to Control.
                systemColors.Add("background", Color.FromKnownColor(KnownColor.Desktop));
                systemColors.Add("btnface", Color.FromKnownColor(KnownColor.ButtonFace));
                systemColors.Add("btnhighlight", Color.FromKnownColor(KnownColor.ButtonHighlight));
                systemColors.Add("btnshadow", Color.FromKnownColor(KnownColor.ButtonShadow));
                systemColors.Add("btntext", Color.FromKnownColor(KnownColor.ControlText));
                systemColors.Add("captiontext", Color.FromKnownColor(KnownColor.ActiveCaptionText));
                systemColors.Add("graytext", Color.FromKnownColor(KnownColor.GrayText));
                systemColors.Add("highlight", Color.FromKnownColor(KnownColor.Highlight));
                systemColors.Add("highlighttext", Color.FromKnownColor(KnownColor.HighlightText));
                systemColors.Add("inactiveborder", Color.FromKnownColor(KnownColor.InactiveBorder));
                systemColors.Add("inactivecaption", Color.FromKnownColor(KnownColor.InactiveCaption));
                systemColors.Add("inactivecaptiontext", Color.FromKnownColor(KnownColor.InactiveCaptionText));
                systemColors.Add("infobackground", Color.FromKnownColor(KnownColor.Info));
                systemColors.Add("infotext", Color.FromKnownColor(KnownColor.InfoText));
                systemColors.Add("menu", Color.FromKnownColor(KnownColor.Menu));
                systemColors.Add("menutext", Color.FromKnownColor(KnownColor.MenuText));
                systemColors.Add("scrollbar", Color.FromKnownColor(KnownColor.ScrollBar));
                systemColors.Add("threeddarkshadow", Color.FromKnownColor(KnownColor.ControlDarkDark));
                systemColors.Add("threedface", Color.FromKnownColor(KnownColor.Control));
                systemColors.Add("threedhighlight", Color.FromKnownColor(KnownColor.ControlLight));
                systemColors.Add("threedlightshadow", Color.FromKnownColor(KnownColor.ControlLightLight));
                systemColors.Add("threedshadow", Color.FromKnownColor(KnownColor.ControlDark));
                systemColors.Add("window", Color.FromKnownColor(KnownColor.Window));
                systemColors.Add("windowframe", Color.FromKnownColor(KnownColor.WindowFrame));
                systemColors.Add("windowtext", Color.FromKnownColor(KnownColor.WindowText));
            }

            // The same dictionary instance is returned on every read once it has been built.
            return systemColors;
        }
    }
}
