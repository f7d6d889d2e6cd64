/*
 * Writes table and row property elements (shading, borders, indent, cell spacing, preferred width,
 * bidi and justification) from a RowFormat or Table to the shared xmlWriter. Each method opens and
 * closes its own element, so it leaves the writer at the same nesting depth, and several write
 * nothing when their value is unset. Indent and cell spacing are converted from points to
 * twentieths of a point (dxa) by multiplying by 20.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter : IDisposable {
#region methods
	private void WriteRowShading(RowFormat format) {
		// Shading is written only when property key 108 or 110 is present; otherwise no shd
		// element appears.
		if (!format.HasValue(108) && !format.HasValue(110))
		{
			return;
		}
		xmlWriter.WriteStartElement("w", "shd");
		// Color.Empty means no chosen background, so the fill becomes "auto" instead of a hex
		// value.
		if (format.BackColor == Color.Empty)
		{
			xmlWriter.WriteAttributeString("w", "fill", "auto");
		}
		else
		{
			xmlWriter.WriteAttributeString("w", "fill", ColorToHex(format.BackColor));
		}
		string texture = GetTextureStyleName(format.TextureStyle);
		xmlWriter.WriteAttributeString("w", "val", null, texture);
		xmlWriter.WriteEndElement();
	}
	private void WriteRowBorders(RowFormat format) {
		xmlWriter.WriteStartElement("w", "tcBorders");
		WriteBorders(format.Borders, 8);
		xmlWriter.WriteEndElement();
	}
	private void WriteRowIndent(RowFormat format) {
		// float.MinValue marks an unset indent, which produces no tblInd element.
		if (format.RowIndent == float.MinValue)
		{
			return;
		}
		xmlWriter.WriteStartElement("w", "tblInd");
		int indent;
		// With key 107 absent and RowIndent zero, LeftIndent is used instead; for example,
		// LeftIndent 1.5 gives 1.5 * 20 = 30 dxa.
		if (!format.HasKey(107) && format.RowIndent == 0f)
		{
			indent = (int)Math.Round((double)(format.LeftIndent * 20f));
		}
		else
		{
			indent = (int)Math.Round((double)(format.RowIndent * 20f));
		}
		xmlWriter.WriteAttributeString("w", "val", indent.ToString());
		xmlWriter.WriteAttributeString("w", "type", "dxa");
		xmlWriter.WriteEndElement();
	}
	private void WriteCellSpacing(RowFormat format) {
		// A negative spacing counts as unset and writes nothing; zero is still written.
		if (format.CellSpacing >= 0f)
		{
			xmlWriter.WriteStartElement("w", "tblCellSpacing");
			xmlWriter.WriteAttributeString("w", "w", FloatToRoundedString(format.CellSpacing * 20f));
			xmlWriter.WriteAttributeString("w", "type", "dxa");
			xmlWriter.WriteEndElement();
		}
	}
	private void WriteTableWidth(Table table) {
		xmlWriter.WriteStartElement("w", "tblW");
		FtsWidth ftsWidth = table.PreferredTableWidth.biy();
		switch (ftsWidth)
		{
			case FtsWidth.Percentage:
				// The pct type counts in fiftieths of a percent, so 50 percent becomes 2500.
				xmlWriter.WriteAttributeString("w", "w", FloatToRoundedString(table.PreferredTableWidth.biw() * 50f));
				xmlWriter.WriteAttributeString("w", "type", "pct");
				break;
			case FtsWidth.Point:
				xmlWriter.WriteAttributeString("w", "w", FloatToRoundedString(table.PreferredTableWidth.biw()));
				xmlWriter.WriteAttributeString("w", "type", "dxa");
				break;
			// An FtsWidth value not listed here leaves tblW with no attributes.
			case FtsWidth.None:
			case FtsWidth.Auto:
				xmlWriter.WriteAttributeString("w", "w", "0");
				xmlWriter.WriteAttributeString("w", "type", "auto");
				break;
		}
		xmlWriter.WriteEndElement();
	}
	private void WriteRowAlignment(RowFormat format) {
		// In a right-to-left table, jc is mirrored: Right writes "left", Center stays, and Left or
		// any other value writes "right".
		if (format.Bidi)
		{
			xmlWriter.WriteStartElement("w", "bidiVisual");
			xmlWriter.WriteEndElement();
			xmlWriter.WriteStartElement("w", "jc");
			RowAlignment rowAlignment = format.HorizontalAlignment;
			switch (rowAlignment)
			{
				case RowAlignment.Center:
					xmlWriter.WriteAttributeString("w", "val", null, "center");
					break;
				case RowAlignment.Right:
					xmlWriter.WriteAttributeString("w", "val", null, "left");
					break;
				default:
					xmlWriter.WriteAttributeString("w", "val", null, "right");
					break;
			}
			xmlWriter.WriteEndElement();
			return;
		}
		xmlWriter.WriteStartElement("w", "jc");
		RowAlignment rowAlignment2 = format.HorizontalAlignment;
		switch (rowAlignment2)
		{
			case RowAlignment.Center:
				xmlWriter.WriteAttributeString("w", "val", null, "center");
				break;
			case RowAlignment.Right:
				xmlWriter.WriteAttributeString("w", "val", null, "right");
				break;
			default:
				xmlWriter.WriteAttributeString("w", "val", null, "left");
				break;
		}
		xmlWriter.WriteEndElement();
	}
#endregion
}
