// ShapeValueParser: turns the RTF reader's {\sp{\sn ..}{\sv ..}} shape property values into the code's drawing enums.
// RTF writes these as the Office drawing property numbers of the public RTF / [MS-ODRAW] specs (posh, posv, posrelh, posrelv as
// the RTF writer RtfRenderer.cs writes them), and the code's enums carry the same numbers, so each value maps by number.
// Properties for which the code has no enum (connection sites, arrow width/length, text wrap) keep the number itself.
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Shape;

internal static class ShapeValueParser
{
	private static int ParseNumber(string value)
	{
		return int.Parse(value);
	}

	internal static ShapeHorizontalAlignment ParseHorizontalAlignment(string value)
	{
		return (ShapeHorizontalAlignment)ParseNumber(value);
	}

	internal static HorizontalOrigin ParseHorizontalOrigin(string value)
	{
		return (HorizontalOrigin)ParseNumber(value);
	}

	internal static ShapeVerticalAlignment ParseVerticalAlignment(string value)
	{
		return (ShapeVerticalAlignment)ParseNumber(value);
	}

	internal static VerticalOrigin ParseVerticalOrigin(string value)
	{
		return (VerticalOrigin)ParseNumber(value);
	}

	internal static ArrowType ParseArrowhead(string value)
	{
		return (ArrowType)ParseNumber(value);
	}

	internal static ConnectorType ParseConnectorStyle(string value)
	{
		return (ConnectorType)ParseNumber(value);
	}

	internal static int ParseConnectionSiteType(string value)
	{
		return ParseNumber(value);
	}

	internal static int ParseArrowWidth(string value)
	{
		return ParseNumber(value);
	}

	internal static int ParseArrowLength(string value)
	{
		return ParseNumber(value);
	}

	internal static int ParseWrapText(string value)
	{
		return ParseNumber(value);
	}

	internal static BWMode ParseBlackWhiteMode(string value)
	{
		return (BWMode)ParseNumber(value);
	}

	internal static FillType ParseFillType(string value)
	{
		return (FillType)ParseNumber(value);
	}
}
