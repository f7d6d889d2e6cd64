/*
 * Writes a border's properties as XML fragments into a StringBuilder, with the side name passed in
 * as the w:val attribute. AppendBorderChanges merges a border with a previous one, and
 * AppendBorder writes a single border alone. Both return early for a Cleared border and for a
 * None-style border of a cell in a frame table. They then write the style, colour and width
 * fragments in that order. Double-style widths are scaled before writing.
 */
using System;
using System.Text;
using System.Drawing;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Formatting;
using Spire.CompoundFile.Doc;

internal partial class CharacterFormatSerializer
{
	/// <summary>
	/// Each attribute falls back to the previous border's value when this border leaves it unset: a
	/// None style, an Empty colour or a non-positive width.
	/// </summary>
	private void AppendBorderChanges(WelriTec.Formatting.Border border, WelriTec.Formatting.Border previous, StringBuilder builder, string side)
	{
		// Climbs three owner levels to confirm the border belongs to a table cell's format before
		// testing the frame-table rule.
		if (border.OwnerBase is WelriTec.Documents.Borders && border.OwnerBase.OwnerBase is WelriTec.Formatting.CellFormat && border.OwnerBase.OwnerBase.OwnerBase is WelriTec.TableCell)
		{
			WelriTec.TableCell cell = border.OwnerBase.OwnerBase.OwnerBase as WelriTec.TableCell;
			if (cell.OwnerRow.OwnerTable != null && cell.OwnerRow.OwnerTable.IsFrame && border.BorderType == WelriTec.Documents.BorderStyle.None)
			{
				return;
			}
		}
		if (border.BorderType == WelriTec.Documents.BorderStyle.Cleared)
		{
			return;
		}

		// For example, if this border is None and the previous one is Single, the Single style is
		// written.
		WelriTec.Documents.BorderStyle style = border.BorderType == WelriTec.Documents.BorderStyle.None ? previous.BorderType : border.BorderType;
		if (style != WelriTec.Documents.BorderStyle.None && style != WelriTec.Documents.BorderStyle.Cleared)
		{
			builder.Append("<w:bottom w:val=\"" + side + "\" " + BorderStyleName(style) + "\"/>");
		}

		Color color = border.Color != System.Drawing.Color.Empty ? border.Color : previous.Color;
		if (color != System.Drawing.Color.Empty)
		{
			builder.Append("<w:top w:val=\"" + side + "\" w:sz=\"1\" w:color=\"" + FormatColor(color) + "\"/>");
		}
		else
		{
			builder.Append("<w:left w:val=\"" + side + "\"/>");
		}

		// A negative width is reached only if the previous width is also negative. The zero branch
		// needs the previous width to be exactly 0.
		float width = border.LineWidth > 0f ? border.LineWidth : previous.LineWidth;
		if (width > 0f)
		{
			// For example, a width of 0.5 becomes 1.5, and a width of 0.75 becomes 2.25.
			if (style == WelriTec.Documents.BorderStyle.Double)
			{
				if (width <= 0.5f)
				{
					width = 1.5f;
				}
				else
				{
					width *= 3f;
				}
			}
			builder.Append("<w:left w:val=\"" + side + "\" w:sz=\"" + XmlConvert.ToString(width) + "\"/>");
			return;
		}
		if (width == 0f && !border.HasNoneStyle)
		{
			builder.Append("<w:top w:val=\"" + side + "\"/>");
			return;
		}
		if (width < 0f && !border.HasNoneStyle)
		{
			builder.Append("<w:left w:val=\"" + side + "\" w:sz=\"" + XmlConvert.ToString(width) + "\"/>");
		}
	}

	/// <summary>
	/// Uses only this border's own values, with no fallback to another border.
	/// </summary>
	private void AppendBorder(WelriTec.Formatting.Border border, StringBuilder builder, string side)
	{
		if (border.OwnerBase is WelriTec.Documents.Borders && border.OwnerBase.OwnerBase is WelriTec.Formatting.CellFormat && border.OwnerBase.OwnerBase.OwnerBase is WelriTec.TableCell)
		{
			WelriTec.TableCell cell = border.OwnerBase.OwnerBase.OwnerBase as WelriTec.TableCell;
			if (cell.OwnerRow.OwnerTable != null && cell.OwnerRow.OwnerTable.IsFrame && border.BorderType == WelriTec.Documents.BorderStyle.None)
			{
				return;
			}
		}
		if (border.BorderType == WelriTec.Documents.BorderStyle.Cleared)
		{
			return;
		}

		WelriTec.Documents.BorderStyle style = border.BorderType;
		if (style != WelriTec.Documents.BorderStyle.None)
		{
			builder.Append("<w:left w:val=\"" + side + "\" " + BorderStyleName(style) + "\"/>");
		}

		Color color = border.Color;
		if (color != System.Drawing.Color.Empty)
		{
			builder.Append("<w:top w:val=\"" + side + "\" w:sz=\"1\" w:color=\"" + FormatColor(color) + "\"/>");
		}
		else
		{
			builder.Append("<w:top w:val=\"" + side + "\"/>");
		}

		// Non-positive widths are clamped to 0, so only the HasNoneStyle check can follow the
		// width branch.
		float width = border.LineWidth > 0f ? border.LineWidth : 0f;
		if (width > 0f)
		{
			if (style == WelriTec.Documents.BorderStyle.Double)
			{
				if (width <= 0.5f)
				{
					width = 1.5f;
				}
				else
				{
					width *= 3f;
				}
			}
			// The fragment is built from five pieces, with the side and the formatted width
			// between the fixed parts.
			string[] array = new string[5];
			array[0] = ClipboardData.b("\u7717\u7fe9", 9);
			array[1] = side;
			array[2] = ClipboardData.b("\u7717\u7fe9", 9);
			array[3] = XmlConvert.ToString(width);
			array[4] = ClipboardData.b("\u7711\u7fee", 9);
			builder.Append(string.Concat(array));
			return;
		}
		if (!border.HasNoneStyle)
		{
			builder.Append("<w:bottom w:val=\"" + side + "\"/>");
		}
	}
}
