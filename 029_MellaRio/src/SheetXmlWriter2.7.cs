/*
 * Serializes spreadsheet cell records, row entries, formulas, text, string lists, rotation, flag
 * and style data as nested XML elements through an XmlTextWriter. WriteRowCells drives the cell
 * path and hands each cell's formula to WriteFormulaCell, while WriteStyleElement writes either a
 * label through WriteTextElement or a rotation block through WriteTextRotation followed by sheet
 * data. Each method closes every element it opens, so the caller's element nesting is unchanged
 * when a method returns.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;
using System.Xml;

internal partial class SheetXmlWriter2
{
	/// <summary>
	/// Writes one element per cell record, holding optional text, the formula, the cell kind and
	/// the values for that kind, then an optional nested formatting block; the end at 91 closes the
	/// per-cell element.
	/// </summary>
	private void WriteRowCells(XmlTextWriter writer, BorderSet2 cells)
	{
		for (int index = 0; index < cells.Count; index++)
		{
			CellRecord cell = cells[index];
			writer.WriteStartElement(RecordTableEnumerator.b("", 11));
			// The text child is written only when ariu() returns false.
			if (!cell.ariu())
			{
				writer.WriteElementString(RecordTableEnumerator.b("", 11), cell.arit());
			}
			this.WriteFormulaCell(writer, cell.aris());
			string kind = CellTokenMapper.ToDisplayName(cell.ariw());
			WriteQualifiedElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), kind);
			// Indexed is not Reference, so an Indexed cell writes arix here and then still goes
			// through the else branch below; a Reference cell writes only ariz and skips every
			// numeric value and flag.
			if (cell.ariw() == CellKind7.Indexed)
			{
				WriteQualifiedElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), CellTokenMapper.ToInvariantString(cell.arix()));
			}
			if (cell.ariw() == CellKind7.Reference)
			{
				WriteQualifiedElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), CellTokenMapper.ToInvariantString(cell.ariz()));
			}
			else
			{
				// A zero value counts as absent and is left out: arja of 0 writes nothing, while
				// 1.5 writes its invariant string.
				if (cell.arja() != 0d)
				{
					WriteQualifiedElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), CellTokenMapper.ToInvariantString(cell.arja()));
				}
				if (cell.ariy() != 0d)
				{
					WriteQualifiedElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), CellTokenMapper.ToInvariantString(cell.ariy()));
				}
				// ariv is written only for kinds other than Text and Empty, and only when it is
				// nonzero.
				if (cell.ariw() != CellKind7.Text && cell.ariw() != CellKind7.Empty && cell.ariv() != 0d)
				{
					WriteQualifiedElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), CellTokenMapper.ToInvariantString(cell.ariv()));
				}
				if (cell.arjb())
				{
					WriteQualifiedElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
				}
				if (cell.arjc())
				{
					WriteQualifiedElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
				}
			}
			// A null arje() skips the whole nested formatting element.
			AttributeSet data = cell.arje();
			if (data != null)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", 11));
				if (!data.IsPrimary() || data.IsDirty())
				{
					this.WriteMarginElement(writer, data, 2);
				}
				// Non-empty text takes precedence; the element node is written only when there is
				// no text and either able() is non-null or abkw() is nonzero.
				if (data.GetText() != null && data.GetText().Length > 0)
				{
					this.WriteField(writer, data);
				}
				else if (data.able() != null || data.abkw() != 0)
				{
					FontFormat font = data.ResolveContent();
					// If ResolveContent yields null but abkw() is nonzero, BuildContent supplies
					// the value passed to WriteElementNode.
					if (font == null && data.abkw() != 0)
					{
						font = data.BuildContent();
					}
					this.WriteElementNode(writer, font, false, data.abkw(), data);
				}
				if (data.abme())
				{
					writer.WriteStartElement(RecordTableEnumerator.b("", 11));
					string value = this.GetStringValue(data);
					writer.WriteAttributeString(RecordTableEnumerator.b("", 11), value);
					if (data.IsDefault)
					{
						writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
					}
					writer.WriteEndElement();
				}
				bool written = this.WriteExtensionLink(writer, data.GetSubscription());
				// An empty element stands in when WriteExtensionLink reports that it wrote nothing
				// and abkw() is nonzero.
				if (!written && data.abkw() != 0)
				{
					writer.WriteElementString(RecordTableEnumerator.b("", 11), null);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
	private void WriteRowElements(XmlTextWriter writer, Canvas2 canvas)
	{
		// Nothing is written when yrw() is null or yru() has no entries.
		if (canvas.yrw() == null)
		{
			return;
		}
		int count = canvas.yru().Count;
		if (count == 0)
		{
			return;
		}
		for (int index = 0; index < count; index++)
		{
			CellEntry5 entry = canvas.yru().pje(index);
			bool sameFormat = this.AreEquivalentValues(canvas.ResolveContent(), entry.rva());
			// Entries whose rux() is false and whose format matches the canvas's resolved content
			// are skipped. Only entries flagged by rux() or differing from the canvas format
			// produce output.
			if (!entry.rux() && sameFormat)
			{
				continue;
			}
			writer.WriteStartElement(RecordTableEnumerator.b("", 11));
			int code = entry.ruy();
			// The code is remapped through codeTable when it has a non-null entry, so code 3
			// stored as 7 writes "7". The cast requires the stored value to be a boxed int, or it
			// throws InvalidCastException.
			if (this.codeTable != null)
			{
				object mapped = this.codeTable[code];
				if (mapped != null)
				{
					code = (int)mapped;
				}
			}
			WriteAttributeElement(writer, RecordTableEnumerator.b("", 11), CellTokenMapper.ToInvariantString(code));
			// Flagged entries get a fixed attribute element instead of their format node.
			if (entry.rux())
			{
				WriteAttributeElement(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
			}
			else
			{
				this.WriteElementNode(writer, entry.rva(), false, 0, null);
			}
			writer.WriteEndElement();
		}
	}
	private void WriteFormulaCell(XmlTextWriter writer, SheetCell cell)
	{
		// Null or empty text writes nothing.
		if (cell.TextValue() == null || cell.TextValue().Length == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 7));
		// Text without a leading '=' is written through EncodeName. Otherwise the '=' is stripped,
		// so "=A1+1" writes "A1+1".
		if (cell.TextValue()[0] != '=')
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 7));
			writer.WriteString(CellTokenMapper.EncodeName(cell.TextValue()));
			writer.WriteEndElement();
		}
		else
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 7));
			writer.WriteStartElement(RecordTableEnumerator.b("", 7));
			writer.WriteString(cell.TextValue().Substring(1));
			writer.WriteEndElement();
			// arkb is used only in the '=' branch, where it is written as text three elements deep
			// beside two fixed attributes.
			if (cell.arkb != null)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", 7));
				writer.WriteStartElement(RecordTableEnumerator.b("", 7));
				writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
				writer.WriteEndElement();
				writer.WriteStartElement(RecordTableEnumerator.b("", 7));
				writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
				writer.WriteStartElement(RecordTableEnumerator.b("", 7));
				writer.WriteString(cell.arkb);
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}
	private void WriteTextElement(XmlTextWriter writer, string text)
	{
		// The text is normalized first, then written inside two nested elements.
		text = CellTokenMapper.NormalizeFormula(text);
		writer.WriteStartElement(RecordTableEnumerator.b("", 17));
		writer.WriteStartElement(RecordTableEnumerator.b("", 17));
		writer.WriteString(text);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}
	private void WriteStringList(XmlTextWriter writer, string text, string[] items)
	{
		text = CellTokenMapper.NormalizeFormula(text);
		writer.WriteStartElement(RecordTableEnumerator.b("", 10));
		writer.WriteStartElement(RecordTableEnumerator.b("", 10));
		writer.WriteString(text);
		writer.WriteEndElement();
		// A null or empty array writes only the text part. Otherwise a count attribute is followed
		// by one element per item with its zero-based index, so {"a","b"} gives count 2 and
		// indices 0 and 1.
		if (items != null && items.Length != 0)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 10));
			writer.WriteStartElement(RecordTableEnumerator.b("", 10));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 10), CellTokenMapper.ToInvariantString(items.Length));
			writer.WriteEndElement();
			for (int index = 0; index < items.Length; index++)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", 10));
				writer.WriteAttributeString(RecordTableEnumerator.b("", 10), CellTokenMapper.ToInvariantString(index));
				writer.WriteElementString(RecordTableEnumerator.b("", 10), items[index]);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}
	private void WriteTextRotation(XmlTextWriter writer, Alignment7 alignment, bool skipAngle, int angle)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 19));
		if (!skipAngle)
		{
			// The angle is scaled by -60000, so 30 becomes -1800000 and -45 becomes 2700000. The
			// value 255 writes a fixed attribute value instead, and skipAngle suppresses both.
			if (angle != 255)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 19), CellTokenMapper.ToInvariantString(angle * -60000));
			}
			else
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
			}
		}
		// Alignment None leaves out the second attribute.
		if (alignment != Alignment7.None)
		{
			string text = CellTokenMapper.OperatorToText(alignment);
			writer.WriteAttributeString(RecordTableEnumerator.b("", 19), text);
		}
		writer.WriteEndElement();
	}
	private static void WriteFlagAttribute(XmlTextWriter writer, Alignment7 alignment, BorderStyle6 style)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 0));
		// General alignment leaves out its attribute, Double style adds a fixed one, and an empty
		// child element is always written.
		if (alignment != Alignment7.General)
		{
			string text = CellTokenMapper.FormatOperator(alignment);
			writer.WriteAttributeString(RecordTableEnumerator.b("", 0), text);
		}
		if (style == BorderStyle6.Double)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
		}
		writer.WriteElementString(RecordTableEnumerator.b("", 0), null);
		writer.WriteEndElement();
	}
	private void WriteStyleElement(XmlTextWriter writer, TextBoxFormat format)
	{
		string label = format.ExportLabel();
		// Nothing is written when both ExportLabel and BuildLabel return null; the result of
		// BuildLabel is used only for this check.
		if (label == null && format.BuildLabel() == null)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 4));
		if (label != null)
		{
			this.WriteTextElement(writer, label);
		}
		else
		{
			// Without an exported label, the rotation from the line style and angle, an empty
			// element and the sheet data are written, with the descriptor built from
			// this.styleContext.
			writer.WriteStartElement(RecordTableEnumerator.b("", 4));
			this.WriteTextRotation(writer, format.GetLineStyle(), false, format.GetAngle());
			writer.WriteElementString(RecordTableEnumerator.b("", 4), null);
			ElementDescriptor descriptor = ElementDescriptor.Create(format, this.styleContext);
			WriteSheetData(writer, descriptor);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}
}
