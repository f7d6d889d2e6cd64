/*
 * Converts document enumeration values to and from their string names, and maps fill texture
 * styles to a numeric shading fraction. Each Format method turns an enum value into a string
 * through a switch, an if chain or a static lookup dictionary. Each Parse method goes the other
 * way: it tests the input against fixed literals in order and returns a fixed default when the
 * input is null or matches none. The methods are static, keep no state of their own and can be
 * called in any order, while the dictionary-backed ones read the class's static name tables
 * through DictionaryHelper.GetValueOrDefault.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Shape;

internal partial class DocEnumConverter
{
	/// <summary>
	/// Returns how much of an area a texture covers, as a fraction from 0.0 to 1.0, so callers can
	/// shade with it directly.
	/// </summary>
	internal static double TextureDensity(TextureStyle tcmp)
	{
		switch (tcmp)
		{
		// None and Nil both mean no fill, so both give 0.0.
		case TextureStyle.TextureNone:
		case TextureStyle.TextureNil:
			return 0.0;
		case TextureStyle.TextureSolid:
			return 1.0;
		// Each percentage style gives its percent divided by 100, for example Texture37Pt5Percent
		// gives 37.5 / 100 = 0.375.
		case TextureStyle.Texture5Percent:
			return 0.05;
		case TextureStyle.Texture10Percent:
			return 0.1;
		case TextureStyle.Texture20Percent:
			return 0.2;
		case TextureStyle.Texture25Percent:
			return 0.25;
		case TextureStyle.Texture30Percent:
			return 0.3;
		case TextureStyle.Texture40Percent:
			return 0.4;
		case TextureStyle.Texture50Percent:
			return 0.5;
		case TextureStyle.Texture60Percent:
			return 0.6;
		case TextureStyle.Texture70Percent:
			return 0.7;
		case TextureStyle.Texture75Percent:
			return 0.75;
		case TextureStyle.Texture80Percent:
			return 0.8;
		case TextureStyle.Texture90Percent:
			return 0.9;
		// Every hatched line and cross pattern, dark or light, shares one fixed density of 0.33
		// rather than a value per pattern.
		case TextureStyle.TextureDarkHorizontal:
		case TextureStyle.TextureDarkVertical:
		case TextureStyle.TextureDarkDiagonalDown:
		case TextureStyle.TextureDarkDiagonalUp:
		case TextureStyle.TextureDarkCross:
		case TextureStyle.TextureDarkDiagonalCross:
		case TextureStyle.TextureHorizontal:
		case TextureStyle.TextureVertical:
		case TextureStyle.TextureDiagonalDown:
		case TextureStyle.TextureDiagonalUp:
		case TextureStyle.TextureCross:
		case TextureStyle.TextureDiagonalCross:
			return 0.33;
		case TextureStyle.Texture2Pt5Percent:
			return 0.025;
		case TextureStyle.Texture7Pt5Percent:
			return 0.075;
		case TextureStyle.Texture12Pt5Percent:
			return 0.125;
		case TextureStyle.Texture15Percent:
			return 0.15;
		case TextureStyle.Texture17Pt5Percent:
			return 0.175;
		case TextureStyle.Texture22Pt5Percent:
			return 0.225;
		case TextureStyle.Texture27Pt5Percent:
			return 0.275;
		case TextureStyle.Texture32Pt5Percent:
			return 0.325;
		case TextureStyle.Texture35Percent:
			return 0.35;
		case TextureStyle.Texture37Pt5Percent:
			return 0.375;
		case TextureStyle.Texture42Pt5Percent:
			return 0.425;
		case TextureStyle.Texture45Percent:
			return 0.45;
		case TextureStyle.Texture47Pt5Percent:
			return 0.475;
		case TextureStyle.Texture52Pt5Percent:
			return 0.525;
		case TextureStyle.Texture55Percent:
			return 0.55;
		case TextureStyle.Texture57Pt5Percent:
			return 0.575;
		case TextureStyle.Texture62Pt5Percent:
			return 0.625;
		case TextureStyle.Texture65Percent:
			return 0.65;
		case TextureStyle.Texture67Pt5Percent:
			return 0.675;
		case TextureStyle.Texture72Pt5Percent:
			return 0.725;
		case TextureStyle.Texture77Pt5Percent:
			return 0.775;
		case TextureStyle.Texture82Pt5Percent:
			return 0.825;
		case TextureStyle.Texture85Percent:
			return 0.85;
		case TextureStyle.Texture87Pt5Percent:
			return 0.875;
		case TextureStyle.Texture92Pt5Percent:
			return 0.925;
		case TextureStyle.Texture95Percent:
			return 0.95;
		case TextureStyle.Texture97Pt5Percent:
			return 0.975;
		// Any value not listed above is treated like TextureSolid and gives full density 1.0.
		default:
			return 1.0;
		}
	}

	/// <summary>
	/// Checks the literals in order and returns the first match, so an earlier check shadows any
	/// later one that tests the same text.
	/// </summary>
	internal static WelriTec.Fields.Shape.TextOrientation ParseTextOrientation(string val)
	{
		// A null input skips every comparison and falls through to Horizontal, the same result as
		// text that matches nothing.
		if (val != null)
		{
			if (val == "")
			{
				return WelriTec.Fields.Shape.TextOrientation.Downward;
			}
			if (val == "")
			{
				return WelriTec.Fields.Shape.TextOrientation.HorizontalRotatedFarEast;
			}
			if (val == "")
			{
				return WelriTec.Fields.Shape.TextOrientation.VerticalFarEast;
			}
		}
		return WelriTec.Fields.Shape.TextOrientation.Horizontal;
	}

	/// <summary>
	/// Unlike several Format methods below, this one never returns null, because values outside the
	/// four cases reach the final return.
	/// </summary>
	internal static string FormatRelativeVerticalPosition(RelativeVerticalPosition anchory)
	{
		switch (anchory)
		{
		case RelativeVerticalPosition.Margin:
			return "";
		case RelativeVerticalPosition.Page:
			return "";
		case RelativeVerticalPosition.Paragraph:
			return "";
		case RelativeVerticalPosition.Line:
			return "";
		}
		return "";
	}

	/// <summary>
	/// A null or unmatched input gives Paragraph.
	/// </summary>
	internal static RelativeVerticalPosition ParseRelativeVerticalPosition(string val)
	{
		if (val != null)
		{
			if (val == "")
			{
				return RelativeVerticalPosition.Line;
			}
			if (val == "")
			{
				return RelativeVerticalPosition.Margin;
			}
			if (val == "")
			{
				return RelativeVerticalPosition.Page;
			}
		}
		return RelativeVerticalPosition.Paragraph;
	}

	/// <summary>
	/// Looks the value up in shapeVerticalAlignmentNames and returns the default argument when the
	/// value has no entry; the cast is needed because the helper's result is cast back to string.
	/// </summary>
	internal static string FormatShapeVerticalAlignment(ShapeVerticalAlignment celly)
	{
		return (string)DictionaryHelper.GetValueOrDefault(DocEnumConverter.shapeVerticalAlignmentNames, celly, "");
	}

	/// <summary>
	/// This is the reverse lookup by name; a missing name, including one absent from
	/// shapeVerticalAlignmentByName, gives ShapeVerticalAlignment.None.
	/// </summary>
	internal static ShapeVerticalAlignment ParseShapeVerticalAlignment(string val)
	{
		return (ShapeVerticalAlignment)DictionaryHelper.GetValueOrDefault(DocEnumConverter.shapeVerticalAlignmentByName, val, ShapeVerticalAlignment.None);
	}

	internal static string FormatBaselineAlignment(BaselineAlignment celx)
	{
		return (string)DictionaryHelper.GetValueOrDefault(DocEnumConverter.baselineAlignmentNames, celx, "");
	}

	/// <summary>
	/// An unknown name gives Baseline, so parsing never fails for this enum.
	/// </summary>
	internal static BaselineAlignment ParseBaselineAlignment(string val)
	{
		return (BaselineAlignment)DictionaryHelper.GetValueOrDefault(DocEnumConverter.baselineAlignmentByName, val, BaselineAlignment.Baseline);
	}

	internal static string FormatRelativeHorizontalPosition(RelativeHorizontalPosition anchorx)
	{
		return (string)DictionaryHelper.GetValueOrDefault(DocEnumConverter.horizontalPositionNames, anchorx, "");
	}

	/// <summary>
	/// An unknown name gives Column as the horizontal anchor.
	/// </summary>
	internal static RelativeHorizontalPosition ParseRelativeHorizontalPosition(string val)
	{
		return (RelativeHorizontalPosition)DictionaryHelper.GetValueOrDefault(DocEnumConverter.horizontalPositionByName, val, RelativeHorizontalPosition.Column);
	}

	internal static string FormatHorizontalPosition(HorizontalPosition hPos)
	{
		switch (hPos)
		{
		case HorizontalPosition.Left:
			return "";
		case HorizontalPosition.Center:
			return "";
		case HorizontalPosition.Right:
			return "";
		case HorizontalPosition.Inside:
			return "";
		case HorizontalPosition.Outside:
			return "";
		// Values outside the five named positions give null, so callers must handle a missing
		// result.
		default:
			return null;
		}
	}

	/// <summary>
	/// Unmatched or null input gives Left, the same value as the explicit Left check.
	/// </summary>
	internal static FrameHorizontalAlign ParseFrameHorizontalAlign(string val)
	{
		if (val != null)
		{
			if (val == "")
			{
				return FrameHorizontalAlign.Center;
			}
			if (val == "")
			{
				return FrameHorizontalAlign.Inside;
			}
			if (val == "")
			{
				return FrameHorizontalAlign.Left;
			}
			if (val == "")
			{
				return FrameHorizontalAlign.Outside;
			}
			if (val == "")
			{
				return FrameHorizontalAlign.Right;
			}
		}
		return FrameHorizontalAlign.Left;
	}

	/// <summary>
	/// Only two values are tested, so null or any other text gives Top.
	/// </summary>
	internal static WelriTec.Fields.Shape.CellVerticalAlignment ParseCellVerticalAlignment(string val)
	{
		if (val != null)
		{
			if (val == "")
			{
				return WelriTec.Fields.Shape.CellVerticalAlignment.Center;
			}
			if (val == "")
			{
				return WelriTec.Fields.Shape.CellVerticalAlignment.Bottom;
			}
		}
		return WelriTec.Fields.Shape.CellVerticalAlignment.Top;
	}

	/// <summary>
	/// Null or unmatched input gives Left.
	/// </summary>
	internal static WelriTec.Fields.Shape.TableAlignment ParseTableAlignment(string val)
	{
		if (val != null)
		{
			if (val == "")
			{
				return WelriTec.Fields.Shape.TableAlignment.Right;
			}
			if (val == "")
			{
				return WelriTec.Fields.Shape.TableAlignment.Center;
			}
		}
		return WelriTec.Fields.Shape.TableAlignment.Left;
	}

	/// <summary>
	/// Checks Right first, sends every value that is not Center to the second branch, and leaves
	/// only Center for the final return.
	/// </summary>
	internal static string FormatTableAlignment(WelriTec.Fields.Shape.TableAlignment jc)
	{
		if (jc == WelriTec.Fields.Shape.TableAlignment.Right)
		{
			return "";
		}
		if (jc != WelriTec.Fields.Shape.TableAlignment.Center)
		{
			return "";
		}
		return "";
	}

	/// <summary>
	/// Values outside the six listed arrow types give null.
	/// </summary>
	internal static string FormatArrowType(ArrowType arrow)
	{
		switch (arrow)
		{
		case ArrowType.None:
			return "";
		case ArrowType.Arrow:
			return "";
		case ArrowType.Stealth:
			return "";
		case ArrowType.Diamond:
			return "";
		case ArrowType.Oval:
			return "";
		case ArrowType.Open:
			return "";
		}
		return null;
	}

	/// <summary>
	/// Values other than Left, Center and Right give null.
	/// </summary>
	internal static string FormatListNumberAlignment(ListNumberAlignment numberPosition)
	{
		switch (numberPosition)
		{
		case ListNumberAlignment.Left:
			return "";
		case ListNumberAlignment.Center:
			return "";
		case ListNumberAlignment.Right:
			return "";
		}
		return null;
	}

	/// <summary>
	/// Both the second and third checks give Right, and null or unmatched input gives Left.
	/// </summary>
	internal static ListNumberAlignment ParseListNumberAlignment(string val)
	{
		if (val != null)
		{
			if (val == "")
			{
				return ListNumberAlignment.Center;
			}
			if (val == "")
			{
				return ListNumberAlignment.Right;
			}
			if (val == "")
			{
				return ListNumberAlignment.Right;
			}
		}
		return ListNumberAlignment.Left;
	}

	/// <summary>
	/// Page number styles outside the five listed give null.
	/// </summary>
	internal static string FormatPageNumberStyle(PageNumberStyle numberStyle)
	{
		switch (numberStyle)
		{
		case PageNumberStyle.Arabic:
			return "";
		case PageNumberStyle.RomanUpper:
			return "";
		case PageNumberStyle.RomanLower:
			return "";
		case PageNumberStyle.LetterUpper:
			return "";
		case PageNumberStyle.LetterLower:
			return "";
		default:
			return null;
		}
	}

	/// <summary>
	/// List patterns outside the five listed give null, in the same way as FormatPageNumberStyle.
	/// </summary>
	internal static string FormatListPatternType(ListPatternType pattern)
	{
		switch (pattern)
		{
		case ListPatternType.Arabic:
			return "";
		case ListPatternType.UpRoman:
			return "";
		case ListPatternType.LowRoman:
			return "";
		case ListPatternType.UpLetter:
			return "";
		case ListPatternType.LowLetter:
			return "";
		default:
			return null;
		}
	}
}
