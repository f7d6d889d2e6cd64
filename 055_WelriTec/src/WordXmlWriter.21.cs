/*
 * Maps formatting values to short strings: a Color to a hex string or a fixed color name, a float
 * to a rounded invariant integer, and underline, border and texture enums to style names. Each
 * method maps its one argument to a result without reading fields, so they can be called in any
 * order. Unmatched inputs give an empty string, except in ToColorName, which returns null for a
 * color it does not list. This lets callers tell a listed color that maps to nothing apart from an
 * unknown one.
 */
using System;
using System.Drawing;
using System.Globalization;
using WelriTec;
using WelriTec.Documents;

internal partial class WordXmlWriter : IDisposable
{
	//
	// Summary:
	//     Generates a Hex color from a System.Drawing.Color
	//
	// Parameters:
	//   color:
	//     Color to convert
	private string ToRgbString(Color color)
	{
		// An empty Color (default(Color)) yields an empty string. A color whose channels are all
		// zero but which is not empty, such as Color.Black, still takes the hex branch.
		if (!color.IsEmpty)
		{
			var r = color.R;
			// Each channel is formatted as lowercase hexadecimal, and the three are joined in R,
			// G, B order without alpha. For example, R=255, G=128, B=192 gives "ff", "80" and
			// "c0", so the result is "ff80c0".
			var strR = r.ToString("x");

			var g = color.G;
			var strG = g.ToString("x");

			var b = color.B;
			var strB = b.ToString("x");

			return strR + strG + strB;
		}
		else
			return string.Empty;
	}
	//
	// Summary:
	//     Generates a predefined color from a System.Drawing.Color
	//
	// Parameters:
	//   color:
	//     Color to convert
	private string ToColorName(Color color)
	{
		// Checks run top to bottom using System.Drawing Color equality, which compares the ARGB
		// value and also whether the color is named or known. So Color.FromArgb(255, 0, 0) does
		// not match Color.Red and falls through to null.
		if (color == Color.Black)
		{
			return "black";
		}
		if (color == Color.Blue)
		{
			return "blue";
		}
		if (color == Color.Cyan)
		{
			return "cyan";
		}
		if (color == Color.DarkBlue)
		{
			return "darkBlue";
		}
		if (color == Color.DarkCyan)
		{
			return "darkCyan";
		}
		if (color == Color.DarkGray)
		{
			return "darkGray";
		}
		// A fully transparent mid-gray (alpha 0, RGB 128,128,128) is listed explicitly and maps to
		// an empty string rather than null.
		if (color == Color.FromArgb(0, 128, 128, 128))
		{
			return string.Empty;
		}
		if (color == Color.DarkGreen)
		{
			return "darkGreen";
		}
		if (color == Color.DarkMagenta)
		{
			return "darkMagenta";
		}
		if (color == Color.DarkRed)
		{
			return "darkRed";
		}
		if (color == Color.Green)
		{
			return "green";
		}
		// Color.Gold is the entry that produces "yellow"; Color.Yellow itself returns an empty
		// string further down.
		if (color == Color.Gold)
		{
			return "yellow";
		}
		if (color == Color.LightGray)
		{
			return "lightGray";
		}
		if (color == Color.Magenta)
		{
			return "magenta";
		}
		if (color == Color.Red)
		{
			return "red";
		}
		if (color == Color.White)
		{
			return "white";
		}
		if (color == Color.Yellow)
		{
			return string.Empty;
		}
		// Any color not listed above, including any custom ARGB color, returns null. This differs
		// from the empty string returned for the transparent gray and for Yellow.
		return null;
	}

	//
	// Summary:
	//     Rounds the value to the nearest integer and formats it invariantly.
	//
	// Parameters:
	//   pixel:
	//     value to round.
	public string ToRoundedString(float pixel)
	{
		// Math.Round with no mode rounds midpoints to the nearest even integer, so 2.5 gives "2",
		// 3.5 gives "4" and 12.6 gives "13". The invariant culture keeps the digits and minus sign
		// independent of the thread culture, so -1.5 gives "-2".
		return ((int)Math.Round((double)pixel)).ToString((IFormatProvider)CultureInfo.InvariantCulture);
	}
	/// <summary>
	/// Maps an UnderlineStyle to an underline name. Several styles share one name, and DotDotDash
	/// and any unmatched value give an empty string.
	/// </summary>
	private string ToUnderlineStyleName(UnderlineStyle underlineStyle)
	{
		switch (underlineStyle)
		{
			case UnderlineStyle.Single:
				return "single";
			// Words shares "single" with Single, so the two produce identical output.
			case UnderlineStyle.Words:
				return "single";
			case UnderlineStyle.Double:
				return "double";
			case UnderlineStyle.Dotted:
				return "dotted";
			case UnderlineStyle.Thick:
				return "thick";
			case UnderlineStyle.Dash:
				return "dash";
			case UnderlineStyle.DotDash:
				return "dotDash";
			case UnderlineStyle.DotDotDash:
				return string.Empty;
			case UnderlineStyle.Wavy:
				return "wavy";
			// Heavy variants reuse lighter or thick names: DottedHeavy and DotDotDashHeavy give
			// "dotted", DotDashHeavy gives "dotDash", and DashHeavy and DashLongHeavy give
			// "thickDash".
			case UnderlineStyle.DottedHeavy:
				return "dotted";
			case UnderlineStyle.DashHeavy:
				return "thickDash";
			case UnderlineStyle.DotDashHeavy:
				return "dotDash";
			case UnderlineStyle.DotDotDashHeavy:
				return "dotted";
			case UnderlineStyle.WavyHeavy:
				return "wavyHeavy";
			case UnderlineStyle.DashLong:
				return "dashLong";
			// WavyDouble maps to "single", not to a wavy name.
			case UnderlineStyle.WavyDouble:
				return "single";
			case UnderlineStyle.DashLongHeavy:
				return "thickDash";
			default:
				return string.Empty;
		}
	}
	//
	// Summary:
	//     Generates the attribute value of the Border style.
	//
	// Parameters:
	//   borderStyle:
	//     BorderStyle to convert
	private string ToBorderStyleName(BorderStyle borderStyle)
	{
		// Every arm returns an empty string, including None, the shared Single/Hairline arm and
		// the default, so the result does not vary with borderStyle.
		switch (borderStyle)
		{
			case BorderStyle.None:
				return string.Empty;
			case BorderStyle.Single:
			case BorderStyle.Hairline:
				return string.Empty;
			case BorderStyle.Thick:
				return string.Empty;
			case BorderStyle.Double:
				return string.Empty;
			case BorderStyle.Dot:
				return string.Empty;
			case BorderStyle.DashLargeGap:
				return string.Empty;
			case BorderStyle.DotDash:
				return string.Empty;
			case BorderStyle.DotDotDash:
				return string.Empty;
			case BorderStyle.Triple:
				return string.Empty;
			case BorderStyle.ThinThickSmallGap:
				return string.Empty;
			case BorderStyle.ThinThinSmallGap:
				return string.Empty;
			case BorderStyle.ThinThickThinSmallGap:
				return string.Empty;
			case BorderStyle.ThinThickMediumGap:
				return string.Empty;
			case BorderStyle.ThickThinMediumGap:
				return string.Empty;
			case BorderStyle.ThickThickThinMediumGap:
				return string.Empty;
			case BorderStyle.ThinThickLargeGap:
				return string.Empty;
			case BorderStyle.ThickThinLargeGap:
				return string.Empty;
			case BorderStyle.ThinThickThinLargeGap:
				return string.Empty;
			case BorderStyle.Wave:
				return string.Empty;
			case BorderStyle.DoubleWave:
				return string.Empty;
			case BorderStyle.DashSmallGap:
				return string.Empty;
			case BorderStyle.DashDotStroker:
				return string.Empty;
			case BorderStyle.Emboss3D:
				return string.Empty;
			case BorderStyle.Engrave3D:
				return string.Empty;
			case BorderStyle.Outset:
				return string.Empty;
			case BorderStyle.Inset:
				return string.Empty;
			case BorderStyle.TwistedLines1:
				return string.Empty;
			case BorderStyle.Cleared:
				return string.Empty;
			default:
				return string.Empty;
		}
	}
	// Generates the attribute value of the TextureStyle style.
	//
	// Parameters:
	//   textureStyle:
	//     TextureStyle to convert.
	private string ToTextureName(TextureStyle textureStyle)
	{
		// All arms return an empty string, including the solid, percentage and pattern textures,
		// the neighbouring percentages grouped into shared arms, and the default. So the result
		// does not vary with textureStyle.
		switch (textureStyle)
		{
			case TextureStyle.TextureSolid:
				return string.Empty;
			case TextureStyle.Texture2Pt5Percent:
			case TextureStyle.Texture5Percent:
			case TextureStyle.Texture7Pt5Percent:
				return string.Empty;
			case TextureStyle.Texture10Percent:
				return string.Empty;
			case TextureStyle.Texture12Pt5Percent:
				return string.Empty;
			case TextureStyle.Texture15Percent:
				return string.Empty;
			case TextureStyle.Texture17Pt5Percent:
				return string.Empty;
			case TextureStyle.Texture20Percent:
				return string.Empty;
			case TextureStyle.Texture25Percent:
			case TextureStyle.Texture27Pt5Percent:
				return string.Empty;
			case TextureStyle.Texture30Percent:
			case TextureStyle.Texture32Pt5Percent:
				return string.Empty;
			case TextureStyle.Texture35Percent:
				return string.Empty;
			case TextureStyle.Texture37Pt5Percent:
				return string.Empty;
			case TextureStyle.Texture40Percent:
			case TextureStyle.Texture42Pt5Percent:
				return string.Empty;
			case TextureStyle.Texture45Percent:
			case TextureStyle.Texture47Pt5Percent:
				return string.Empty;
			case TextureStyle.Texture50Percent:
			case TextureStyle.Texture52Pt5Percent:
				return string.Empty;
			case TextureStyle.Texture55Percent:
			case TextureStyle.Texture57Pt5Percent:
				return string.Empty;
			case TextureStyle.Texture60Percent:
				return string.Empty;
			case TextureStyle.Texture62Pt5Percent:
				return string.Empty;
			case TextureStyle.Texture65Percent:
			case TextureStyle.Texture67Pt5Percent:
				return string.Empty;
			case TextureStyle.Texture70Percent:
			case TextureStyle.Texture72Pt5Percent:
				return string.Empty;
			case TextureStyle.Texture75Percent:
			case TextureStyle.Texture77Pt5Percent:
				return string.Empty;
			case TextureStyle.Texture80Percent:
			case TextureStyle.Texture82Pt5Percent:
				return string.Empty;
			case TextureStyle.Texture85Percent:
				return string.Empty;
			case TextureStyle.Texture87Pt5Percent:
				return string.Empty;
			case TextureStyle.Texture90Percent:
			case TextureStyle.Texture92Pt5Percent:
				return string.Empty;
			case TextureStyle.Texture95Percent:
			case TextureStyle.Texture97Pt5Percent:
				return string.Empty;
			case TextureStyle.TextureHorizontal:
				return string.Empty;
			case TextureStyle.TextureVertical:
				return string.Empty;
			case TextureStyle.TextureDiagonalDown:
				return string.Empty;
			case TextureStyle.TextureDiagonalUp:
				return string.Empty;
			case TextureStyle.TextureCross:
				return string.Empty;
			case TextureStyle.TextureDiagonalCross:
				return string.Empty;
			case TextureStyle.TextureDarkHorizontal:
				return string.Empty;
			case TextureStyle.TextureDarkVertical:
				return string.Empty;
			case TextureStyle.TextureDarkDiagonalDown:
				return string.Empty;
			case TextureStyle.TextureDarkDiagonalUp:
				return string.Empty;
			case TextureStyle.TextureDarkCross:
				return string.Empty;
			case TextureStyle.TextureDarkDiagonalCross:
				return string.Empty;
			default:
				return string.Empty;
		}
	}
}
