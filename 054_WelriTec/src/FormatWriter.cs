/*
 * Reads key/value pairs from the reader returned by context.wxa() and turns them into run options,
 * row and cell formatting, and cell widths. Each Write method loops while reader.jhw() returns
 * true, skips null keys from jhl(), and matches each key against BookmarkStart.b strings, reading
 * the value with jhn(). WriteCellFormat then applies borders and paddings from the container
 * before attaching the format.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;

internal class FormatWriter
{
	private FormatWriter()
	{
	}

	internal static void WriteRun(DocumentContext8 context, FormatOptions options)
	{
		StreamDocumentReader reader = context.wxa();
		while (reader.jhw())
		{
			// When wwv returns true for this reader and options.ahgh(), the pass moves on without
			// reading a key.
			if (DocumentContext8.wwv(reader, options.ahgh()))
			{
				continue;
			}
			string text = reader.jhl();
			if (text == null)
			{
				continue;
			}
			if (text == BookmarkStart.b("", 16))
			{
				// Each branch hands options.ahge a different value: a table alignment, a twips
				// measurement, or the raw string.
				options.ahge(DocEnumConverter2.ParseTableAlignment(reader.jhn()));
			}
			else if (text == BookmarkStart.b("ﬁゐщѫ", 16))
			{
				options.ahge(DocumentFormatHelper.ParseMeasurementToTwips(reader.jhn()));
			}
			else if (text == BookmarkStart.b("ﬁゐ", 16))
			{
				options.ahge(reader.jhn());
			}
		}
	}

	internal static void WriteRowFormat(DocumentContext8 context, RowFormatContainer container)
	{
		StreamDocumentReader reader = context.wxa();
		RowFormat rowFormat = new RowFormat();
		while (reader.jhw())
		{
			string text = reader.jhl();
			if (text == null)
			{
				continue;
			}
			if (text == BookmarkStart.b("ﬁゐщѫ", 8))
			{
				// The parsed value is divided by 20, so 360 gives a Height of 18; this key sets
				// AtLeast, the next sets Exactly.
				rowFormat.Height = DocumentFormatHelper.ParseMeasurementToTwips(reader.jhn()) / 20f;
				rowFormat.HeightType = TableRowHeightType.AtLeast;
			}
			else if (text == BookmarkStart.b("ﬁゐ", 8))
			{
				rowFormat.Height = DocumentFormatHelper.ParseMeasurementToTwips(reader.jhn()) / 20f;
				rowFormat.HeightType = TableRowHeightType.Exactly;
			}
			else if (text == BookmarkStart.b("", 8))
			{
				// Attribute 4360 is set to false only on a matching value; any other value leaves
				// it unset.
				if (reader.jhn() == BookmarkStart.b("", 8))
				{
					rowFormat.SetAttr(4360, false);
				}
			}
		}
		// A RowFormat with no attributes is not attached, so input with no matching keys leaves
		// container.RowFormat unchanged.
		if (rowFormat.Count > 0)
		{
			container.RowFormat = rowFormat;
		}
	}

	internal static void WriteCellFormat(DocumentContext8 context, CellFormatContainer container)
	{
		StreamDocumentReader reader = context.wxa();
		CellFormat cellFormat = new CellFormat();
		while (reader.jhw())
		{
			// The wwv checks run in the order Options, Extras, Details; the first to return true
			// ends the pass.
			if (DocumentContext8.wwv(reader, container.Options))
			{
				continue;
			}
			if (DocumentContext8.wwv(reader, container.Extras))
			{
				continue;
			}
			if (DocumentContext8.wwv(reader, container.Details))
			{
				continue;
			}
			string text = reader.jhl();
			if (text == null)
			{
				continue;
			}
			if (text == BookmarkStart.b("", 2))
			{
				TextOrientation orientation = DocEnumConverter2.zwt(reader.jhn());
				// A Horizontal orientation is never stored, so attribute 3050 stays unset in that
				// case.
				if (orientation != TextOrientation.Horizontal)
				{
					cellFormat.SetAttr(3050, DocEnumConverter2.zwt(reader.jhn()));
				}
			}
			else if (text == BookmarkStart.b("", 2))
			{
				if (reader.jhn() == BookmarkStart.b("㭇㶥丰呦䁗店匘囙嵚庍", 2))
				{
					cellFormat.SetAttr(3050, TextOrientation.Upward);
				}
			}
			else if (text == BookmarkStart.b("", 2))
			{
				cellFormat.SetAttr(3060, DocEnumConverter2.zwz(reader.jhn()));
			}
			else if (text == BookmarkStart.b("ﬁゐщѫ", 2))
			{
				// The current 3170 value from dcj is passed in, so EnsureShadingInfo receives any
				// existing shading along with the new value.
				cellFormat.SetAttr(3170, DocumentFormatHelper.EnsureShadingInfo(reader.jhn(), (ColorBorder)cellFormat.dcj(3170)));
			}
			else if (text == BookmarkStart.b("ﬁゐ", 2))
			{
				cellFormat.SetAttr(3180, reader.jhn() == BookmarkStart.b("ﬁゐ", 2));
			}
		}
		// Borders and paddings are applied before the Count test decides whether cellFormat is
		// attached.
		ApplyBordersAndPaddings(cellFormat, container);
		if (cellFormat.Count > 0)
		{
			container.CellFormat = cellFormat;
		}
	}

	private static void ApplyBordersAndPaddings(CellFormat cellFormat, CellFormatContainer container)
	{
		CellBorderInfo borders = container.Details;
		BorderSpacing spacing = container.Extras;
		if (borders.wut() != null)
		{
			ApplyBorder(cellFormat.Borders.Top, BorderInfo.ToBorderFormat(borders.wut()));
		}
		// A side's padding is set only when its spacing is non-zero, and any such side turns off
		// SamePaddingsAsTable; with Top 5 and the rest 0, only Paddings.Top becomes 5.
		if (spacing.Top != 0.0)
		{
			cellFormat.SamePaddingsAsTable = false;
			cellFormat.Paddings.Top = (float)spacing.Top;
		}
		if (borders.wuu() != null)
		{
			ApplyBorder(cellFormat.Borders.Bottom, BorderInfo.ToBorderFormat(borders.wuu()));
		}
		if (spacing.Bottom != 0.0)
		{
			cellFormat.SamePaddingsAsTable = false;
			cellFormat.Paddings.Bottom = (float)spacing.Bottom;
		}
		if (borders.wuw() != null)
		{
			ApplyBorder(cellFormat.Borders.Left, BorderInfo.ToBorderFormat(borders.wuw()));
		}
		if (spacing.Left != 0.0)
		{
			cellFormat.SamePaddingsAsTable = false;
			cellFormat.Paddings.Left = (float)spacing.Left;
		}
		if (borders.wuv() != null)
		{
			ApplyBorder(cellFormat.Borders.Right, BorderInfo.ToBorderFormat(borders.wuv()));
		}
		if (spacing.Right != 0.0)
		{
			cellFormat.SamePaddingsAsTable = false;
			cellFormat.Paddings.Right = (float)spacing.Right;
		}
	}

	/// <summary>
	/// Copies six properties from format onto border, narrowing the width and spacing values to
	/// float.
	/// </summary>
	private static void ApplyBorder(Border border, BorderFormat2 format)
	{
		border.BorderType = format.acvz();
		border.LineWidth = (float)format.acwb();
		border.Space = (float)format.acwl();
		border.Color = format.acwj();
		border.Shadow = format.acwn();
		border.ShadeTheme = format.acwq();
	}

	internal static void WriteWidth(DocumentContext8 context, CellSpec spec)
	{
		StreamDocumentReader reader = context.wxa();
		while (reader.jhw())
		{
			string text = reader.jhl();
			if (text == null)
			{
				continue;
			}
			if (text == BookmarkStart.b("", 13))
			{
				// fij receives a value parsed to twips here, and the raw string under the second
				// key.
				spec.fij(DocumentFormatHelper.ParseMeasurementToTwips(reader.jhn()));
			}
			else if (text == BookmarkStart.b("\ufb01\u3d10щѫ", 13))
			{
				spec.fij(reader.jhn());
			}
		}
	}
}
