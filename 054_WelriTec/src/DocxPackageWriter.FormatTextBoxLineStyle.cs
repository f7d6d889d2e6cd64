using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Fields.OMath;

internal partial class DocxPackageWriter : IDisposable {

#if WELRITEC_DOCXPACKAGEWRITER_36_2_COPY // repeats of the built .36.3 (line/wrap style names, WriteTextWrapping, WriteBorders/WriteBorder); only FormatBorderStyle below is built
	private string FormatTextBoxLineStyle(TextBoxLineStyle lineStyle)
	{
		switch (lineStyle)
		{
			case TextBoxLineStyle.Double:
				return BookmarkStart.b("", 2);
			case TextBoxLineStyle.ThickThin:
				return BookmarkStart.b("", 2);
			case TextBoxLineStyle.ThinThick:
				return BookmarkStart.b("", 2);
			case TextBoxLineStyle.Triple:
				return BookmarkStart.b("", 2);
			default:
				return BookmarkStart.b("", 2);
		}
	}

	private string FormatShapeLineStyle(ShapeLineStyle lineStyle)
	{
		switch (lineStyle)
		{
			case ShapeLineStyle.Double:
				return BookmarkStart.b("", 0);
			case ShapeLineStyle.ThickThin:
				return BookmarkStart.b("", 0);
			case ShapeLineStyle.ThinThick:
				return BookmarkStart.b("", 0);
			case ShapeLineStyle.Triple:
				return BookmarkStart.b("", 0);
			default:
				return BookmarkStart.b("", 0);
		}
	}

	private string WriteTextBoxLineStyle(TextBoxLineStyle lineStyle)
	{
		switch (lineStyle)
		{
			case TextBoxLineStyle.Double:
				return BookmarkStart.b("", 15);
			case TextBoxLineStyle.ThickThin:
				return BookmarkStart.b("", 15);
			case TextBoxLineStyle.ThinThick:
				return BookmarkStart.b("", 15);
			case TextBoxLineStyle.Triple:
				return BookmarkStart.b("", 15);
			default:
				return BookmarkStart.b("", 15);
		}
	}

	private string FormatPositionMode(ArrowKind mode)
	{
		switch (mode)
		{
			case ArrowKind.Center:
				return BookmarkStart.b("", 3);
			case ArrowKind.Distribute:
				return BookmarkStart.b("", 3);
			case ArrowKind.Left:
				return BookmarkStart.b("", 3);
			default:
				return BookmarkStart.b("", 3);
		}
	}

	private string FormatLineDashing(LineDashing dashing)
	{
		switch (dashing)
		{
			case LineDashing.Dash:
				return BookmarkStart.b("", 19);
			case LineDashing.Dot:
				return BookmarkStart.b("", 19);
			case LineDashing.DashDot:
				return BookmarkStart.b("", 19);
			case LineDashing.DashDotDot:
				return BookmarkStart.b("", 19);
			case LineDashing.DotGEL:
				return BookmarkStart.b("", 19);
			case LineDashing.DashGEL:
				return BookmarkStart.b("", 19);
			case LineDashing.LongDashGEL:
				return BookmarkStart.b("", 19);
			case LineDashing.DashDotGEL:
				return BookmarkStart.b("", 19);
			case LineDashing.LongDashDotGEL:
				return BookmarkStart.b("", 19);
			case LineDashing.LongDashDotDotGEL:
				return BookmarkStart.b("", 19);
			default:
				return BookmarkStart.b("", 19);
		}
	}

	private void WriteTextWrapping(TextWrappingStyle wrappingStyle, TextWrappingType wrappingType)
	{
		if (wrappingStyle == TextWrappingStyle.InFrontOfText || wrappingStyle == TextWrappingStyle.Behind)
			return;
		writer.aexu(BookmarkStart.b("", 0), namespaceMap[BookmarkStart.b("", 0)]);
		writer.aext(BookmarkStart.b("", 0), FormatTextWrappingStyle(wrappingStyle));
		if (wrappingType != TextWrappingType.Both)
			writer.aext(BookmarkStart.b("", 0), FormatTextWrappingSide(wrappingType));
		writer.aexs();
	}

	private string FormatTextWrappingStyle(TextWrappingStyle wrappingStyle)
	{
		switch (wrappingStyle)
		{
			case TextWrappingStyle.Inline:
				return BookmarkStart.b("", 4);
			case TextWrappingStyle.TopAndBottom:
				return BookmarkStart.b("", 4);
			case TextWrappingStyle.Square:
				return BookmarkStart.b("", 4);
			case TextWrappingStyle.InFrontOfText:
				return BookmarkStart.b("", 4);
			case TextWrappingStyle.Tight:
				return BookmarkStart.b("", 4);
			case TextWrappingStyle.Through:
				return BookmarkStart.b("", 4);
			default:
				return BookmarkStart.b("", 4);
		}
	}

	private string FormatTextWrappingSide(TextWrappingType wrappingType)
	{
		switch (wrappingType)
		{
			case TextWrappingType.Left:
				return BookmarkStart.b("", 11);
			case TextWrappingType.Right:
				return BookmarkStart.b("", 11);
			case TextWrappingType.Largest:
				return BookmarkStart.b("", 11);
			default:
				return BookmarkStart.b("", 11);
		}
	}

	private string FormatTextWrappingType(TextWrappingType wrappingType)
	{
		switch (wrappingType)
		{
			case TextWrappingType.Both:
				return BookmarkStart.b("", 14);
			case TextWrappingType.Left:
				return BookmarkStart.b("", 14);
			case TextWrappingType.Right:
				return BookmarkStart.b("", 14);
			case TextWrappingType.Largest:
				return BookmarkStart.b("", 14);
			default:
				return BookmarkStart.b("", 14);
		}
	}

	private void WriteBorders(Borders borders)
	{
		if (borders.Top.BorderType != BorderStyle.None)
			WriteBorder(borders.Top, BookmarkStart.b("", 16));
		if (borders.Bottom.BorderType != BorderStyle.None)
			WriteBorder(borders.Bottom, BookmarkStart.b("", 16));
		if (borders.Right.BorderType != BorderStyle.None)
			WriteBorder(borders.Right, BookmarkStart.b("", 16));
		if (borders.Left.BorderType != BorderStyle.None)
			WriteBorder(borders.Left, BookmarkStart.b("", 16));
	}

	private void WriteBorder(WelriTec.Formatting.Border border, string elementName)
	{
		writer.aexu(elementName, namespaceMap[BookmarkStart.b("", 8)]);
		writer.aext(BookmarkStart.b("", 8), FormatBorderStyle(border.BorderType, false));
		writer.aext(BookmarkStart.b("", 8), border.LineWidth.ToString());
		if (border.Shadow)
			writer.aext(BookmarkStart.b("", 8), border.Shadow.ToString());
		writer.aexs();
	}
#endif

	private string FormatBorderStyle(WelriTec.Documents.BorderStyle borderStyle, bool alternate) {
		switch (borderStyle)
		{
			case WelriTec.Documents.BorderStyle.None:
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.Single:
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.Thick:
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.Double:
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.Hairline:
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.Dot:
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.DashLargeGap:
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.DotDash:
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.DotDotDash:
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.Triple:
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.ThinThickSmallGap:
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.ThickThinSmallGap:
				if (alternate)
					return BookmarkStart.b("", 12);
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.ThinThickThinSmallGap:
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.ThinThickMediumGap:
				if (alternate)
					return BookmarkStart.b("", 12);
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.ThickThinMediumGap:
				if (alternate)
					return BookmarkStart.b("", 12);
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.ThinThickThinMediumGap:
				if (alternate)
					return BookmarkStart.b("", 12);
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.ThinThickLargeGap:
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.ThickThinLargeGap:
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.ThinThickThinLargeGap:
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.Wave:
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.DoubleWave:
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.DashSmallGap:
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.DashDotStroker:
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.Emboss3D:
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.Engrave3D:
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.Cleared:
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.Outset:
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.Inset:
				return BookmarkStart.b("", 12);
			case WelriTec.Documents.BorderStyle.TwistedLines1:
				return BookmarkStart.b("", 12);
			default:
				return BookmarkStart.b("", 12);
		}
	}
}
