/*
 * Reads the child elements of a table-row properties element into a RowFormat. Each child's local
 * name is mapped to an index through a shared, lazily built dictionary. A switch on that index
 * applies the value: widths before and after the grid, grid counts, page-break and header flags,
 * cell spacing, alignment, or a cell-layout step. Null or unknown names are skipped. Row height
 * comes from attributes, and the rule defaults to AtLeast when only a height is present.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.Collections.Generic;

internal class TableRowReader
{
	private TableRowReader()
	{
	}

	internal static void ApplyRowProperties(RowFormat format, DocumentBuilder builder)
	{
		AttributeReader reader = builder.GetReader();
		string text = reader.GetLocalName();
		// The parent's local name is captured before the loop and passed to ReadNextChild, so
		// iteration is tied to that element.
		while (reader.ReadNextChild(text))
		{
			string name = reader.GetLocalName();
			if (name == null)
			{
				reader.Skip();
				continue;
			}
			// The table is built on first use and stored in LookupTables, so later calls reuse it;
			// keys use the default case-sensitive string comparison.
			if (LookupTables.RowElementIndex == null)
			{
				LookupTables.RowElementIndex = new Dictionary<string, int>(12)
				{
					{
						"auto",
						0
					},
					{
						"center",
						1
					},
					{
						"end",
						2
					},
					{
						"start",
						3
					},
					{
						"baseline",
						4
					},
					{
						"bottom",
						5
					},
					{
						"top",
						6
					},
					{
						"highKashida",
						7
					},
					{
						"lowKashida",
						8
					},
					{
						"mediumKashida",
						9
					},
					{
						"numTab",
						10
					},
					{
						"thaiDistribute",
						11
					}
				};
			}
			int index;
			// Skipping moves the reader past the content of a child it has no mapping for.
			if (!LookupTables.RowElementIndex.TryGetValue(name, out index))
			{
				reader.Skip();
				continue;
			}
			switch (index)
			{
			case 0:
				reader.ReadElement();
				break;
			case 1:
				reader.Skip();
				break;
			case 2:
				ApplyWidth(format.GridBeforeWidth, reader.ReadPreferredWidth());
				break;
			case 3:
				ApplyWidth(format.GridAfterWidth, reader.ReadPreferredWidth());
				break;
			case 4:
				format.GridBefore = reader.ReadInt();
				break;
			case 5:
				format.GridAfter = reader.ReadInt();
				break;
			case 6:
				// The flag is stored inverted: reading true clears IsBreakAcrossPages.
				format.IsBreakAcrossPages = !reader.ReadBool();
				break;
			case 7:
				ReadHeight(format, reader);
				break;
			case 8:
				format.IsHeader = reader.ReadBool();
				break;
			case 9:
				format.CellSpacingEx = reader.ReadSpacing();
				break;
			case 10:
				format.HorizontalAlignment = TableFormatMappings.ParseRowAlignment(reader.ReadString());
				break;
			case 11:
				CellLayoutApplier.Apply(builder, format);
				break;
			default:
				reader.Skip();
				break;
			}
		}
	}

	private static void ApplyWidth(PreferredWidth2 target, PreferredWidth source)
	{
		// Only Percentage and Twip are mapped; any other width type leaves Auto, and the numeric
		// value is copied unchanged.
		ImageKind kind = ImageKind.Auto;
		switch (source.Type)
		{
		case WidthType.Percentage:
			kind = ImageKind.Percent;
			break;
		case WidthType.Twip:
			kind = ImageKind.Twip;
			break;
		}
		target.SetWidthType(kind);
		target.SetWidthValue(source.Value);
	}

	private static void ReadHeight(RowFormat format, AttributeReader reader)
	{
		bool heightTypeSet = false;
		bool heightSet = false;
		while (reader.MoveToNextAttribute())
		{
			string text = reader.GetLocalName();
			if (text == null)
			{
				continue;
			}
			// An empty local name is treated the same as hRule.
			if (text == "hRule" || text == "")
			{
				format.HeightType = TableFormatMappings.ParseRowHeightType(reader.GetValue());
				heightTypeSet = true;
			}
			else if (text == "height")
			{
				format.Height = reader.ReadHeight();
				heightSet = true;
			}
		}
		// Example: a height attribute with no hRule sets AtLeast; when hRule is present, its
		// parsed type stands whatever the attribute order.
		if (heightSet && !heightTypeSet)
		{
			format.HeightType = TableRowHeightType.AtLeast;
		}
	}
}
