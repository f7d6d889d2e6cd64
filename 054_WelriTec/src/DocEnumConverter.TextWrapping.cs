using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using System.Collections.Generic;

internal partial class DocEnumConverter
{
	internal static void ApplyTextWrappingStyle(TextWrappingStyle style, ShapeDefinition shape)
	{
		int key = 11;
		switch (style)
		{
		case TextWrappingStyle.Through:
			shape.captionText = BookmarkStart.b("", key);
			shape.groupName = BookmarkStart.b("", key);
			shape.shapeKey = BookmarkStart.b("", key);
			break;
		case TextWrappingStyle.Square:
			shape.captionText = BookmarkStart.b("", key);
			shape.groupName = BookmarkStart.b("", key);
			break;
		case TextWrappingStyle.InFrontOfText:
			shape.captionText = BookmarkStart.b("", key);
			shape.shapeId = BookmarkStart.b("", key);
			break;
		case TextWrappingStyle.TopAndBottom:
			shape.captionText = BookmarkStart.b("", key);
			break;
		case TextWrappingStyle.Tight:
			shape.captionText = BookmarkStart.b("", key);
			shape.groupName = BookmarkStart.b("", key);
			shape.shapeKey = BookmarkStart.b("", key);
			break;
		case TextWrappingStyle.Behind:
			shape.captionText = BookmarkStart.b("", key);
			shape.shapeId = BookmarkStart.b("", key);
			break;
		case TextWrappingStyle.Inline:
			break;
		default:
			break;
		}
	}

	internal static TextWrappingStyle ParseTextWrappingStyle(string typeName, string sideValue, string modeValue, string layerValue)
	{
		int key = 15;
		string text;
		int index;
		if ((text = typeName) == null)
		{
			return TextWrappingStyle.TopAndBottom;
		}
		if (LookupTables.ahyk == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
			dictionary.Add(BookmarkStart.b("", key), 0);
			dictionary.Add(BookmarkStart.b("", key), 1);
			dictionary.Add(BookmarkStart.b("", key), 2);
			dictionary.Add(BookmarkStart.b("", key), 3);
			dictionary.Add(BookmarkStart.b("", key), 4);
			dictionary.Add(BookmarkStart.b("", key), 5);
			dictionary.Add(BookmarkStart.b("", key), 6);
			LookupTables.ahyk = dictionary;
		}
		if (!LookupTables.ahyk.TryGetValue(text, out index))
		{
			return TextWrappingStyle.TopAndBottom;
		}
		switch (index)
		{
		case 0:
		case 1:
		case 2:
		case 3:
		case 4:
			if (sideValue != BookmarkStart.b("", key))
			{
				return TextWrappingStyle.Square;
			}
			if (modeValue != BookmarkStart.b("", key))
			{
				return TextWrappingStyle.Through;
			}
			return TextWrappingStyle.Tight;
		case 5:
			return TextWrappingStyle.TopAndBottom;
		case 6:
			if (layerValue != BookmarkStart.b("", key))
			{
				return TextWrappingStyle.InFrontOfText;
			}
			return TextWrappingStyle.Behind;
		default:
			return TextWrappingStyle.TopAndBottom;
		}
	}

	internal static TextWrappingType ParseTextWrappingType(string value)
	{
		int key = 6;
		string text;
		if ((text = value) == null)
		{
			return TextWrappingType.Both;
		}
		if (text == BookmarkStart.b("", key))
		{
			return TextWrappingType.Left;
		}
		if (text == BookmarkStart.b("", key))
		{
			return TextWrappingType.Right;
		}
		if (text == BookmarkStart.b("", key))
		{
			return TextWrappingType.Largest;
		}
		return TextWrappingType.Both;
	}

	internal static string BorderStyleToName(BorderStyle style)
	{
		int key = 1;
		switch (style)
		{
		case BorderStyle.None:
			return BookmarkStart.b("", key);
		case BorderStyle.Dot:
			return BookmarkStart.b("", key);
		case BorderStyle.DashLargeGap:
		case BorderStyle.DotDash:
		case BorderStyle.DotDotDash:
		case BorderStyle.DashSmallGap:
			return BookmarkStart.b("", key);
		case BorderStyle.Double:
		case BorderStyle.ThinThickSmallGap:
		case BorderStyle.ThickThinSmallGap:
		case BorderStyle.ThinThickThinSmallGap:
		case BorderStyle.ThinThickMediumGap:
		case BorderStyle.ThickThinMediumGap:
		case BorderStyle.ThinThickThinMediumGap:
		case BorderStyle.ThinThickLargeGap:
		case BorderStyle.ThickThinLargeGap:
		case BorderStyle.ThinThickThinLargeGap:
		case BorderStyle.DoubleWave:
			return BookmarkStart.b("", key);
		case BorderStyle.Emboss3D:
			return BookmarkStart.b("", key);
		case BorderStyle.Engrave3D:
			return BookmarkStart.b("", key);
		case BorderStyle.Outset:
			return BookmarkStart.b("", key);
		case BorderStyle.Inset:
			return BookmarkStart.b("", key);
		case BorderStyle.Single:
		case BorderStyle.Thick:
		case BorderStyle.Hairline:
		case BorderStyle.Triple:
		case BorderStyle.Wave:
		case BorderStyle.DashDotStroker:
		default:
			return BookmarkStart.b("", key);
		}
	}

	internal static BorderStyle ParseBorderStyle(string value)
	{
		int key = 15;
		string text;
		int index;
		if ((text = value) == null)
		{
			return BorderStyle.Single;
		}
		if (LookupTables.ahyl == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
			dictionary.Add(BookmarkStart.b("", key), 0);
			dictionary.Add(BookmarkStart.b("", key), 1);
			dictionary.Add(BookmarkStart.b("", key), 2);
			dictionary.Add(BookmarkStart.b("", key), 3);
			dictionary.Add(BookmarkStart.b("", key), 4);
			dictionary.Add(BookmarkStart.b("", key), 5);
			dictionary.Add(BookmarkStart.b("", key), 6);
			dictionary.Add(BookmarkStart.b("", key), 7);
			dictionary.Add(BookmarkStart.b("", key), 8);
			LookupTables.ahyl = dictionary;
		}
		if (!LookupTables.ahyl.TryGetValue(text, out index))
		{
			return BorderStyle.Single;
		}
		switch (index)
		{
		case 0:
			return BorderStyle.Dot;
		case 1:
			return BorderStyle.DashLargeGap;
		case 2:
			return BorderStyle.Double;
		case 3:
			return BorderStyle.Emboss3D;
		case 4:
			return BorderStyle.Engrave3D;
		case 5:
			return BorderStyle.Outset;
		case 6:
			return BorderStyle.Inset;
		case 7:
			return BorderStyle.None;
		default:
			return BorderStyle.Single;
		}
	}

	internal static double TextureStyleToDensity(TextureStyle style)
	{
		switch (style)
		{
		case TextureStyle.TextureNone:
			return 0.0;
		case TextureStyle.TextureSolid:
			return 1.0;
		case TextureStyle.Texture2Pt5Percent:
			return 0.025;
		case TextureStyle.Texture5Percent:
			return 0.05;
		case TextureStyle.Texture7Pt5Percent:
			return 0.075;
		case TextureStyle.Texture10Percent:
			return 0.1;
		case TextureStyle.Texture12Pt5Percent:
			return 0.125;
		case TextureStyle.Texture15Percent:
			return 0.15;
		case TextureStyle.Texture17Pt5Percent:
			return 0.175;
		case TextureStyle.Texture20Percent:
			return 0.2;
		case TextureStyle.Texture22Pt5Percent:
			return 0.225;
		case TextureStyle.Texture25Percent:
			return 0.25;
		case TextureStyle.Texture27Pt5Percent:
			return 0.275;
		case TextureStyle.Texture30Percent:
			return 0.3;
		case TextureStyle.Texture32Pt5Percent:
			return 0.325;
		case TextureStyle.Texture35Percent:
			return 0.35;
		case TextureStyle.Texture37Pt5Percent:
			return 0.375;
		case TextureStyle.Texture40Percent:
			return 0.4;
		case TextureStyle.Texture42Pt5Percent:
			return 0.425;
		case TextureStyle.Texture45Percent:
			return 0.45;
		case TextureStyle.Texture47Pt5Percent:
			return 0.475;
		case TextureStyle.Texture50Percent:
			return 0.5;
		case TextureStyle.Texture52Pt5Percent:
			return 0.525;
		case TextureStyle.Texture55Percent:
			return 0.55;
		case TextureStyle.Texture57Pt5Percent:
			return 0.575;
		case TextureStyle.Texture60Percent:
			return 0.6;
		case TextureStyle.Texture62Pt5Percent:
			return 0.625;
		case TextureStyle.Texture65Percent:
			return 0.65;
		case TextureStyle.Texture67Pt5Percent:
			return 0.675;
		case TextureStyle.Texture70Percent:
			return 0.7;
		case TextureStyle.Texture72Pt5Percent:
			return 0.725;
		case TextureStyle.Texture75Percent:
			return 0.75;
		case TextureStyle.Texture77Pt5Percent:
			return 0.775;
		case TextureStyle.Texture80Percent:
			return 0.8;
		case TextureStyle.Texture82Pt5Percent:
			return 0.825;
		case TextureStyle.Texture85Percent:
			return 0.85;
		case TextureStyle.Texture87Pt5Percent:
			return 0.875;
		case TextureStyle.Texture90Percent:
			return 0.9;
		case TextureStyle.Texture92Pt5Percent:
			return 0.925;
		case TextureStyle.Texture95Percent:
			return 0.95;
		case TextureStyle.Texture97Pt5Percent:
			return 0.975;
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
		default:
			if (style == TextureStyle.TextureNil)
			{
				return 0.0;
			}
			return 1.0;
		}
	}

	internal static WelriTec.Fields.Shape.TextOrientation ParseTextOrientation(string value)
	{
		int key = 3;
		string text;
		if ((text = value) == null)
		{
			return WelriTec.Fields.Shape.TextOrientation.Horizontal;
		}
		if (text == BookmarkStart.b("", key))
		{
			return WelriTec.Fields.Shape.TextOrientation.Downward;
		}
		if (text == BookmarkStart.b("", key))
		{
			return WelriTec.Fields.Shape.TextOrientation.HorizontalRotatedFarEast;
		}
		if (text == BookmarkStart.b("", key))
		{
			return WelriTec.Fields.Shape.TextOrientation.VerticalFarEast;
		}
		return WelriTec.Fields.Shape.TextOrientation.Horizontal;
	}

	internal static string RelativeVerticalPositionToName(RelativeVerticalPosition position)
	{
		int key = 7;
		switch (position)
		{
		case RelativeVerticalPosition.Margin:
			return BookmarkStart.b("", key);
		case RelativeVerticalPosition.Page:
			return BookmarkStart.b("", key);
		case RelativeVerticalPosition.Line:
			return BookmarkStart.b("", key);
		case RelativeVerticalPosition.Paragraph:
		default:
			return BookmarkStart.b("", key);
		}
	}

	internal static RelativeVerticalPosition ParseRelativeVerticalPosition(string value)
	{
		int key = 9;
		string text;
		if ((text = value) == null)
		{
			return RelativeVerticalPosition.Paragraph;
		}
		if (text == BookmarkStart.b("", key))
		{
			return RelativeVerticalPosition.Line;
		}
		if (text == BookmarkStart.b("", key))
		{
			return RelativeVerticalPosition.Margin;
		}
		if (text == BookmarkStart.b("", key))
		{
			return RelativeVerticalPosition.Page;
		}
		return RelativeVerticalPosition.Paragraph;
	}

	internal static string ShapeVerticalAlignmentToName(ShapeVerticalAlignment alignment)
	{
		int key = 13;
		return CollectionUtil.uhi(LookupTable16, alignment, BookmarkStart.b("", key)) as string;
	}

	internal static ShapeVerticalAlignment ParseShapeVerticalAlignment(string value)
	{
		return (ShapeVerticalAlignment)CollectionUtil.uhi(LookupTable15, value, ShapeVerticalAlignment.Top);
	}

#if WELRITEC_UNCALLED_ENUM_NAMES // PositionKindToName/ParsePositionKind: called by no file; JustificationKind declared nowhere
	internal static string PositionKindToName(JustificationKind kind)
	{
		return CollectionUtil.uhi(LookupTable18, kind, "") as string;
	}

	internal static JustificationKind ParsePositionKind(string value)
	{
		return (JustificationKind)CollectionUtil.uhi(LookupTable17, value, (JustificationKind)2);
	}
#endif

	internal static string RelativeHorizontalPositionToName(RelativeHorizontalPosition position)
	{
		int key = 5;
		return CollectionUtil.uhi(LookupTable22, position, BookmarkStart.b("", key)) as string;
	}

	internal static RelativeHorizontalPosition ParseRelativeHorizontalPosition(string value)
	{
		return (RelativeHorizontalPosition)CollectionUtil.uhi(LookupTable21, value, RelativeHorizontalPosition.Column);
	}

	internal static string HorizontalPositionToName(HorizontalPosition position)
	{
		int key = 3;
		switch (position)
		{
		case HorizontalPosition.Left:
			return BookmarkStart.b("", key);
		case HorizontalPosition.Center:
			return BookmarkStart.b("", key);
		case HorizontalPosition.Right:
			return BookmarkStart.b("", key);
		case HorizontalPosition.Inside:
			return BookmarkStart.b("", key);
		case HorizontalPosition.Outside:
			return BookmarkStart.b("", key);
		default:
			return null;
		}
	}
}
