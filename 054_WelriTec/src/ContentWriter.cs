/*
 * Each method loops while the context reader's jhb returns true, compares each child element's
 * name with fixed keys and converts its text into a bookmark, row format, cell format or indexed
 * label. Row and cell formats are built in new objects and given to their host only when at least
 * one attribute was set, so an element with no recognised children leaves the host's current
 * format in place.
 */
using WelriTec;
using WelriTec.Documents;

internal class ContentWriter
{
	private ContentWriter()
	{
	}

	internal static void WriteBookmarkText(DocumentContext4 context, BookmarkNode bookmark)
	{
		DocumentStreamReader reader = context.wwf();
		while (reader.jhb())
		{
			// When DocumentContext4.wwa returns true for the bookmark's ahfl object, the element
			// counts as handled and skips the name checks.
			if (DocumentContext4.wwa(reader, bookmark.ahfl()))
			{
				continue;
			}
			string text = reader.jgq();
			if (text == null)
			{
				continue;
			}
			if (text == BookmarkStart.b("", 0))
			{
				bookmark.ahfi(CharacterCodes.zwf(reader.jgs()));
			}
			else if (text == BookmarkStart.b("", 0))
			{
				bookmark.ahfi(UnitConverter4.nud(reader.jgs()));
			}
			else if (text == BookmarkStart.b("", 0))
			{
				bookmark.ahfi(reader.jgs());
			}
		}
	}

	internal static void WriteRowFormat(DocumentContext4 context, RowFormatHost host)
	{
		DocumentStreamReader reader = context.wwf();
		WelriTec.Formatting.RowFormat rowFormat = new WelriTec.Formatting.RowFormat();
		while (reader.jhb())
		{
			string text = reader.jgq();
			if (text == null)
			{
				continue;
			}
			if (text == BookmarkStart.b("", 14))
			{
				// The parsed number is divided by 20, so 360 gives a height of 18. This branch
				// makes the height a minimum, and the next branch makes it exact.
				rowFormat.Height = UnitConverter4.nud(reader.jgs()) / 20f;
				rowFormat.HeightType = TableRowHeightType.AtLeast;
			}
			else if (text == BookmarkStart.b("", 14))
			{
				rowFormat.Height = UnitConverter4.nud(reader.jgs()) / 20f;
				rowFormat.HeightType = TableRowHeightType.Exactly;
			}
			else if (text == BookmarkStart.b("", 14))
			{
				// Attribute 4360 is set to false only when the value equals the fixed key. Any
				// other value leaves it unset.
				if (reader.jgs() == BookmarkStart.b("", 14))
				{
					rowFormat.SetAttr(4360, false);
				}
			}
		}
		// A Count of zero means nothing matched, so the host keeps its existing RowFormat.
		if (rowFormat.Count > 0)
		{
			host.RowFormat = rowFormat;
		}
	}

	internal static void WriteCellFormat(DocumentContext4 context, CellFormatHost host)
	{
		DocumentStreamReader reader = context.wwf();
		WelriTec.Formatting.CellFormat cellFormat = new WelriTec.Formatting.CellFormat();
		while (reader.jhb())
		{
			// The host's nrt, nrv and nru objects each get the element first. ApplyCellBorders
			// later reads nru and nrv from the host again.
			if (DocumentContext4.wwa(reader, host.nrt()))
			{
				continue;
			}
			if (DocumentContext4.wwa(reader, host.nrv()))
			{
				continue;
			}
			if (DocumentContext4.wwa(reader, host.nru()))
			{
				continue;
			}
			string text = reader.jgq();
			if (text == null)
			{
				continue;
			}
			if (text == BookmarkStart.b("", 11))
			{
				WelriTec.Fields.Shape.TextOrientation textOrientation = CharacterCodes.zvy(reader.jgs());
				// The orientation is stored only when it differs from the enum's default value.
				if (textOrientation != default(WelriTec.Fields.Shape.TextOrientation))
				{
					cellFormat.SetAttr(3050, CharacterCodes.zvy(reader.jgs()));
				}
			}
			else if (text == BookmarkStart.b("", 11))
			{
				if (reader.jgs() == BookmarkStart.b("", 11))
				{
					cellFormat.SetAttr(3050, WelriTec.Fields.Shape.TextOrientation.Upward);
				}
			}
			else if (text == BookmarkStart.b("", 11))
			{
				cellFormat.SetAttr(3060, CharacterCodes.zwe(reader.jgs()));
			}
			else if (text == BookmarkStart.b("", 11))
			{
				// The conversion gets the text together with attribute 3170's current value, cast
				// to TabInfo.
				cellFormat.SetAttr(3170, UnitConverter4.ntc(reader.jgs(), (TabInfo)cellFormat.dbs(3170)));
			}
			else if (text == BookmarkStart.b("", 11))
			{
				// Attribute 3180 is true only when the value equals the fixed key, and false for
				// any other value.
				cellFormat.SetAttr(3180, reader.jgs() == BookmarkStart.b("", 11));
			}
		}
		// Borders and paddings are written into the same format object before the Count test.
		ApplyCellBorders(cellFormat, host);
		if (cellFormat.Count > 0)
		{
			host.CellFormat = cellFormat;
		}
	}

	/// <summary>
	/// Maps the host's Header, Footer, Body and Sidebar borders onto the cell's Top, Bottom, Left
	/// and Right borders and skips any that are null. Each nonzero margin is copied into the
	/// matching padding.
	/// </summary>
	private static void ApplyCellBorders(WelriTec.Formatting.CellFormat format, CellFormatHost host)
	{
		StyleSet borders = host.nru();
		BorderOffsets margins = host.nrv();
		if (borders.Header != null)
		{
			ApplyBorder(format.Borders.Top, BorderFormat2.ToElement(borders.Header));
		}
		if (margins.Top != 0.0)
		{
			// A nonzero margin turns SamePaddingsAsTable off before that side's padding is set. A
			// zero margin leaves the flag and the padding unchanged.
			format.SamePaddingsAsTable = false;
			format.Paddings.Top = (float)margins.Top;
		}
		if (borders.Footer != null)
		{
			ApplyBorder(format.Borders.Bottom, BorderFormat2.ToElement(borders.Footer));
		}
		if (margins.Bottom != 0.0)
		{
			format.SamePaddingsAsTable = false;
			format.Paddings.Bottom = (float)margins.Bottom;
		}
		if (borders.Body != null)
		{
			ApplyBorder(format.Borders.Left, BorderFormat2.ToElement(borders.Body));
		}
		if (margins.Left != 0.0)
		{
			format.SamePaddingsAsTable = false;
			format.Paddings.Left = (float)margins.Left;
		}
		if (borders.Sidebar != null)
		{
			ApplyBorder(format.Borders.Right, BorderFormat2.ToElement(borders.Sidebar));
		}
		if (margins.Right != 0.0)
		{
			format.SamePaddingsAsTable = false;
			format.Paddings.Right = (float)margins.Right;
		}
	}

	/// <summary>
	/// Copies line style, width in points, distance from text, color, shadow and StyleLabel from
	/// the source border to the target, narrowing doubles to float.
	/// </summary>
	private static void ApplyBorder(WelriTec.Formatting.Border border, Border2 data)
	{
		border.BorderType = data.LineStyle;
		border.LineWidth = (float)data.GetLineWidthPoints();
		border.Space = (float)data.DistanceFromText;
		border.Color = data.LineColor;
		border.Shadow = data.Shadow;
		border.ShadeTheme = data.StyleLabel;
	}

	/// <summary>
	/// Sets Index from one element and Label from another and ignores other names. If an element
	/// repeats, the later value overwrites the earlier one.
	/// </summary>
	internal static void WriteBookmarkValue(DocumentContext4 context, IndexedLabel label)
	{
		DocumentStreamReader reader = context.wwf();
		while (reader.jhb())
		{
			string text = reader.jgq();
			if (text == null)
			{
				continue;
			}
			if (text == BookmarkStart.b("", 11))
			{
				label.Index = UnitConverter4.nud(reader.jgs());
			}
			else if (text == BookmarkStart.b("", 11))
			{
				label.Label = reader.jgs();
			}
		}
	}
}
