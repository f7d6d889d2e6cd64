/*
 * Builds one markup element that describes a table cell's formatting. WriteCellFormat starts a
 * fresh ShapeSettings2 and passes the cell's own attributes through WriteAttributes. If a revision
 * owner turned up, it passes that owner's attributes through as well. WriteAttributes fills the
 * shared settings with borders, paddings, text layout, label, shading and a running count in
 * position. It then resolves layout, borders and paddings, falling back to row, table and
 * table-style values. WriteCellFormat finally writes the element from those settings, so the
 * private helpers depend on the settings field that WriteCellFormat just reset.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using WelriTec.Fields;
using System.Drawing;

internal class TableCellFormatWriter
{
	private readonly DocumentContext2 context;
	/// <summary>
	/// Per-cell accumulator that the helpers read and write. It is replaced at the start of each
	/// WriteCellFormat call, so a helper called on its own would work on the previous cell's
	/// settings or on null.
	/// </summary>
	private ShapeSettings2 settings;

	internal TableCellFormatWriter(DocumentContext2 context)
	{
		this.context = context;
	}

	internal void WriteCellFormat(WelriTec.TableCell cell)
	{
		MarkupWriter2 writer = this.context.GetWriter();
		// A new instance keeps borders, label and position from carrying over between cells.
		this.settings = new ShapeSettings2();
		this.WriteAttributes(cell, (WelriTec.Formatting.WordAttrCollection)cell.CellFormat);
		// owner is set only when key 10010 appeared. The second pass writes into the same
		// settings, so any key it also carries overwrites the first pass, and borders, layout and
		// paddings are resolved again.
		if (this.settings.owner != null)
		{
			this.WriteAttributes(cell, this.settings.owner.Attributes());
		}
		writer.WriteStartElement(StringDecoder.Decode(EncodedStrings.Value, 2));
		Color color = cell.CellFormat.BackColor;
		// The back color is written only when its Name differs from the reference name.
		if (color.Name != StringDecoder.Decode(EncodedStrings.Value, 2))
		{
			writer.WriteStringValue(StringDecoder.Decode(EncodedStrings.Value, 2), this.FormatColor(cell.CellFormat.BackColor));
		}
		writer.WriteStringValue(StringDecoder.Decode(EncodedStrings.Value, 2), this.settings.layout);
		this.settings.properties.Apply(writer);
		// Simplified output leaves out the orientation label.
		if (!this.context.GetOptions().IsSimplified())
		{
			writer.WriteStringValue(StringDecoder.Decode(EncodedStrings.Value, 2), this.settings.label);
		}
		// Property 3180 is optional and null writes nothing. When present it must be a bool, which
		// picks one of two attribute texts.
		object value = cell.CellFormat.GetPropertyValue(3180);
		if (value != null)
		{
			string name = StringDecoder.Decode(EncodedStrings.Value, 2);
			string text = (bool)value ? StringDecoder.Decode(EncodedStrings.Value, 2) : StringDecoder.Decode(EncodedStrings.Value, 2);
			writer.WriteStringValue(name, text);
		}
		writer.WriteEndElement(StringDecoder.Decode(EncodedStrings.Value, 2));
	}

	private string FormatColor(Color color)
	{
		// Masking with 16777215 (0xFFFFFF) drops the alpha byte and keeps RGB. For example, ARGB
		// 0xFF123456 becomes 0x123456, which is 1193046, before it is formatted and prefixed.
		return StringDecoder.Decode(EncodedStrings.Value, 14) + (color.ToArgb() & 16777215).ToString(StringDecoder.Decode(EncodedStrings.Value, 14));
	}

	private void WriteAttributes(WelriTec.TableCell cell, WelriTec.Formatting.WordAttrCollection attributes)
	{
		// These defaults apply when no key supplies a value. hasVerticalAlignment records whether
		// 3060 was actually seen, so the default Bottom is not mistaken for an explicit choice.
		WelriTec.Documents.VerticalAlignment verticalAlignment = WelriTec.Documents.VerticalAlignment.Bottom;
		WelriTec.Fields.Shape.TextOrientation textOrientation = WelriTec.Fields.Shape.TextOrientation.Horizontal;
		bool hasVerticalAlignment = false;
		for (int i = 0; i < attributes.Count; i++)
		{
			int key = attributes.GetKey(i);
			object value = attributes.GetValue(i);
			// Null values are skipped before position is touched, so they never count.
			if (value == null)
			{
				continue;
			}
			// position is raised for every non-null attribute and lowered again for keys that add
			// no output of their own. Keys 1 and 2, key 3050 without a label, and unrecognised
			// keys are lowered. Keys 3060, 3170 and 10010 keep the increment. For example, {1:
			// borders, 3060: Top, 500: x} leaves position raised by 1.
			this.settings.position++;
			// The range split only narrows the comparisons. Any key that matches no branch reaches
			// the shared decrement at the end of the loop.
			if (key <= 3050)
			{
				if (key == 1)
				{
					WelriTec.Documents.Borders borders = value as WelriTec.Documents.Borders;
					// A side is copied only when it is neither default nor equal to its defined
					// value. Sides left null are filled later by WriteBorders.
					if (!borders.Top.IsDefault && !borders.Top.EqualsDefined)
					{
						this.settings.properties.Top.Border = borders.Top;
					}
					if (!borders.Bottom.IsDefault && !borders.Bottom.EqualsDefined)
					{
						this.settings.properties.Bottom.Border = borders.Bottom;
					}
					if (!borders.Left.IsDefault && !borders.Left.EqualsDefined)
					{
						this.settings.properties.Left.Border = borders.Left;
					}
					if (!borders.Right.IsDefault && !borders.Right.EqualsDefined)
					{
						this.settings.properties.Right.Border = borders.Right;
					}
					this.settings.position--;
					continue;
				}
				if (key == 2)
				{
					WelriTec.Formatting.Paddings paddings = value as WelriTec.Formatting.Paddings;
					// WritePaddings runs at the end of this method and assigns all four sides
					// again, so these values are superseded.
					this.settings.properties.Top.Padding = UnitConverter3.ConvertPoints(paddings.Top);
					this.settings.properties.Bottom.Padding = UnitConverter3.ConvertPoints(paddings.Bottom);
					this.settings.properties.Left.Padding = UnitConverter3.ConvertPoints(paddings.Left);
					this.settings.properties.Right.Padding = UnitConverter3.ConvertPoints(paddings.Right);
					this.settings.position--;
					continue;
				}
				if (key == 3050)
				{
					textOrientation = (WelriTec.Fields.Shape.TextOrientation)value;
					// An orientation with no text form yields a null label, which is then left
					// uncounted.
					this.settings.label = DocEnumConverter.FormatTextOrientation((WelriTec.Fields.Shape.TextOrientation)value);
					if (this.settings.label == null)
					{
						this.settings.position--;
					}
					continue;
				}
			}
			else
			{
				if (key == 3060)
				{
					hasVerticalAlignment = true;
					verticalAlignment = (WelriTec.Documents.VerticalAlignment)value;
					continue;
				}
				if (key == 3170)
				{
					this.settings.key = UnitConverter3.ConvertShading((ShadingInfo)value);
					continue;
				}
				if (key == 10010)
				{
					this.settings.owner = (FormatRevision2)value;
					continue;
				}
			}
			this.settings.position--;
		}
		// These run after the loop because they need every value the loop has collected. Borders
		// must follow the loop so explicit cell sides take priority over fallbacks.
		this.WriteTextLayout(cell, verticalAlignment, textOrientation, hasVerticalAlignment);
		this.WriteBorders(cell);
		this.WritePaddings(cell, (WelriTec.Formatting.CellFormat)attributes);
	}

	private void WriteTextLayout(WelriTec.TableCell cell, WelriTec.Documents.VerticalAlignment verticalAlignment, WelriTec.Fields.Shape.TextOrientation textOrientation, bool hasVerticalAlignment)
	{
		Paragraph firstParagraph = cell.GetFirstParagraph();
		// Layout is only computed when the cell has a first paragraph, because it uses that
		// paragraph's horizontal alignment.
		if (firstParagraph != null)
		{
			this.settings.layout = DocEnumConverter.FormatTextLayout(verticalAlignment, textOrientation, firstParagraph.Format.HorizontalAlignment, hasVerticalAlignment);
		}
		// After this step layout counts toward position exactly when it has text. An explicit 3060
		// that produced no layout is uncounted, and a layout that exists without 3060 is counted.
		if (!StringHelper.HasText(this.settings.layout) && hasVerticalAlignment)
		{
			this.settings.position--;
		}
		else if (StringHelper.HasText(this.settings.layout) && !hasVerticalAlignment)
		{
			this.settings.position++;
		}
	}

	private void WritePaddings(WelriTec.TableCell cell, WelriTec.Formatting.CellFormat cellFormat)
	{
		WelriTec.Formatting.RowFormat rowFormat = cell.OwnerRow.RowFormat;
		// Each side takes the cell padding when its own key is set, otherwise the row padding.
		float top = cellFormat.HasKey(3070) ? cellFormat.Paddings.Top : rowFormat.Paddings.Top;
		float bottom = cellFormat.HasKey(3080) ? cellFormat.Paddings.Bottom : rowFormat.Paddings.Bottom;
		float left = cellFormat.HasKey(3090) ? cellFormat.Paddings.Left : rowFormat.Paddings.Left;
		float right = cellFormat.HasKey(3100) ? cellFormat.Paddings.Right : rowFormat.Paddings.Right;
		// When the horizontal paddings would fill the cell, both are dropped. For example, width
		// 10 with left 6 and right 5 gives 11, which is at least 10, so left and right become 0
		// while top and bottom stay.
		if (cellFormat.CellWidth <= left + right)
		{
			left = right = 0f;
		}
		this.settings.properties.Top.Padding = UnitConverter3.ConvertPoints(top);
		this.settings.properties.Bottom.Padding = UnitConverter3.ConvertPoints(bottom);
		this.settings.properties.Left.Padding = UnitConverter3.ConvertPoints(left);
		this.settings.properties.Right.Padding = UnitConverter3.ConvertPoints(right);
	}

	private void WriteBorders(WelriTec.TableCell cell)
	{
		// Each source below fills only sides that are still null. The priority is explicit cell
		// borders, then row, then table, then table style.
		var properties = this.settings.properties;
		WelriTec.Formatting.RowFormat rowFormat = cell.OwnerRow.RowFormat;
		if (!rowFormat.Borders.IsDefault && properties.Top.Border == null && cell.OwnerRow != null)
		{
			properties.Top.Border = rowFormat.Borders.Top;
		}
		if (!rowFormat.Borders.IsDefault && properties.Bottom.Border == null && cell.OwnerRow != null)
		{
			properties.Bottom.Border = rowFormat.Borders.Bottom;
		}
		if (!rowFormat.Borders.IsDefault && properties.Left.Border == null && cell.OwnerRow != null)
		{
			// Only the first cell (index 0) uses the row's outer left border, and interior cells
			// use the shared vertical border. The right side works the same way against LastCell.
			properties.Left.Border = (cell.GetIndex() != 0) ? rowFormat.Borders.Vertical : rowFormat.Borders.Left;
		}
		if (!rowFormat.Borders.IsDefault && properties.Right.Border == null && cell.OwnerRow != null)
		{
			properties.Right.Border = (cell != cell.OwnerRow.LastCell) ? rowFormat.Borders.Vertical : rowFormat.Borders.Right;
		}

		WelriTec.Formatting.RowFormat tableFormat = cell.OwnerRow.OwnerTable.TableFormat;
		// Interior edges take Horizontal or Vertical, and outer edges take Top, Bottom, Left or
		// Right. Each pair of checks is mutually exclusive by position, so at most one of them
		// applies per side.
		if (!tableFormat.Borders.IsDefault && properties.Top.Border == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow != cell.OwnerRow.OwnerTable.FirstRow)
		{
			properties.Top.Border = tableFormat.Borders.Horizontal;
		}
		if (!tableFormat.Borders.IsDefault && properties.Bottom.Border == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow != cell.OwnerRow.OwnerTable.LastRow)
		{
			properties.Bottom.Border = tableFormat.Borders.Horizontal;
		}
		if (!tableFormat.Borders.IsDefault && properties.Left.Border == null && cell.OwnerRow.OwnerTable != null && cell != cell.OwnerRow.Cells[0])
		{
			properties.Left.Border = tableFormat.Borders.Vertical;
		}
		if (!tableFormat.Borders.IsDefault && properties.Right.Border == null && cell.OwnerRow.OwnerTable != null && cell != cell.OwnerRow.Cells[cell.OwnerRow.Cells.Count - 1])
		{
			properties.Right.Border = tableFormat.Borders.Vertical;
		}
		if (!tableFormat.Borders.IsDefault && properties.Top.Border == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow == cell.OwnerRow.OwnerTable.FirstRow)
		{
			properties.Top.Border = tableFormat.Borders.Top;
		}
		if (!tableFormat.Borders.IsDefault && properties.Bottom.Border == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow == cell.OwnerRow.OwnerTable.LastRow)
		{
			properties.Bottom.Border = tableFormat.Borders.Bottom;
		}
		if (!tableFormat.Borders.IsDefault && properties.Left.Border == null && cell.OwnerRow.OwnerTable != null && cell == cell.OwnerRow.Cells[0])
		{
			properties.Left.Border = tableFormat.Borders.Left;
		}
		if (!tableFormat.Borders.IsDefault && properties.Right.Border == null && cell.OwnerRow.OwnerTable != null && cell == cell.OwnerRow.Cells[cell.OwnerRow.Cells.Count - 1])
		{
			properties.Right.Border = tableFormat.Borders.Right;
		}

		// The style is consulted only when the table's own borders are default or none and the
		// cell's borders are default. It then fills the remaining null sides with the same
		// interior and outer rules.
		if ((tableFormat.Borders.IsDefault || tableFormat.Borders.NoBorder) && cell.CellFormat.Borders.IsDefault && cell.OwnerRow.OwnerTable.TableStyle != null)
		{
			WelriTec.Formatting.RowFormat styleFormat = cell.OwnerRow.OwnerTable.TableStyle.GetRowFormat();
			if (properties.Top.Border == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow != cell.OwnerRow.OwnerTable.FirstRow)
			{
				properties.Top.Border = styleFormat.Borders.Horizontal;
			}
			if (properties.Bottom.Border == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow != cell.OwnerRow.OwnerTable.LastRow)
			{
				properties.Bottom.Border = styleFormat.Borders.Horizontal;
			}
			if (properties.Left.Border == null && cell.OwnerRow.OwnerTable != null && cell != cell.OwnerRow.Cells[0])
			{
				properties.Left.Border = styleFormat.Borders.Vertical;
			}
			if (properties.Right.Border == null && cell.OwnerRow.OwnerTable != null && cell != cell.OwnerRow.Cells[cell.OwnerRow.Cells.Count - 1])
			{
				properties.Right.Border = styleFormat.Borders.Vertical;
			}
			if (properties.Top.Border == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow == cell.OwnerRow.OwnerTable.FirstRow)
			{
				properties.Top.Border = styleFormat.Borders.Top;
			}
			if (properties.Bottom.Border == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow == cell.OwnerRow.OwnerTable.LastRow)
			{
				properties.Bottom.Border = styleFormat.Borders.Bottom;
			}
			if (properties.Left.Border == null && cell.OwnerRow.OwnerTable != null && cell == cell.OwnerRow.Cells[0])
			{
				properties.Left.Border = styleFormat.Borders.Left;
			}
			if (properties.Right.Border == null && cell.OwnerRow.OwnerTable != null && cell == cell.OwnerRow.Cells[cell.OwnerRow.Cells.Count - 1])
			{
				properties.Right.Border = styleFormat.Borders.Right;
			}
		}
		properties.Apply(true, false);
	}
}
