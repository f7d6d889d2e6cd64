// Written from its callers (RowFormatProperties and RowFormatRevisionWriter, the WordML row and
// table properties WordMlWriter writes): the floating table's horizontal anchor as the origin EnumStringMaps names, the
// table look's flags and their short hex text, and the template argument of the row writer (its callers pass the default).
using System.Globalization;
using WelriTec;
using WelriTec.Documents;

internal static class PositionConverter
{
	// TablePositioning.HorizRelationTo (Column, Margin, Page) as the horizontal origin of the same name.
	internal static HorizontalOrigin ToHorizontalOrigin(HorizontalRelation value)
	{
		switch (value)
		{
		case HorizontalRelation.Margin:
			return HorizontalOrigin.Margin;
		case HorizontalRelation.Page:
			return HorizontalOrigin.Page;
		default:
			return HorizontalOrigin.Column;
		}
	}
}

internal static class TableLookFormatter
{
	// The look flags as the file keeps them: the two band bits inverted (TableStyleOptionsHelper.ToStyleFlags,
	// StyleFlags.2 ToNativeValue; DocxReader.ReadTableElement reads them back with ^ 1536).
	internal static int ToLookFlags(WelriTec.Documents.Convertors.TableStyleOptions options)
	{
		return (int)options ^ 0x600;
	}

	// A short hex number (ST_ShortHexNumber, four hex digits), as the look value is read back (NumberStyles.HexNumber).
	internal static string FormatShortHex(int value)
	{
		return value.ToString("X4", CultureInfo.InvariantCulture);
	}
}

// The row writer's template argument: WriteRowFormat passes its default (no table caption/description written).
internal enum TemplateInfo
{
}
