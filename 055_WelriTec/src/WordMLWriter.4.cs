/*
 * Serializes a table row's formatting to XML through the shared xmlWriter. Each method emits its
 * element only when its condition holds, and a caller is expected to invoke them inside an already
 * open parent element. Every element and attribute name comes from BookmarkStart.b, keyed by a
 * per-method integer. Lengths held as floats are multiplied by 20 before being written, so 5.5
 * becomes 110.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class WordMLWriter : IDisposable
{
	/// <summary>
	/// Always writes the element, even when TableDescription is null or empty, and puts the
	/// description into a namespaced attribute.
	/// </summary>
	private void WriteTableDescription(Table table)
	{
		int key = 6;
		xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
		xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), table.TableDescription);
		xmlWriter.WriteEndElement();
	}

	private void WriteRowElement(RowFormat format)
	{
		int key = 14;
		// Table-level revision marks are written first. A row-level mark may follow, so one call
		// can emit two author elements.
		if (format.OwnerRow != null && format.OwnerRow.OwnerTable != null)
		{
			Table table = format.OwnerRow.OwnerTable;
			if (table.IsDeleteRevision)
			{
				WriteAuthorElement(BookmarkStart.b("", key));
				// WriteEndElement closes the innermost open element, so this pairs with the
				// element that WriteAuthorElement leaves open.
				xmlWriter.WriteEndElement();
			}
			else if (table.IsInsertRevision)
			{
				WriteAuthorElement(BookmarkStart.b("", key));
				xmlWriter.WriteEndElement();
			}
		}
		// Only rows whose owner is a TableRow can carry a row-level revision. Any other owner ends
		// the method here.
		if (format.OwnerBase == null || !(format.OwnerBase is TableRow))
		{
			return;
		}
		TableRow tableRow = format.OwnerBase as TableRow;
		if (tableRow.IsDeleteRevision)
		{
			WriteAuthorElement(BookmarkStart.b("", key));
			xmlWriter.WriteEndElement();
			// The return keeps a row flagged as both deleted and inserted from getting a second
			// mark; delete takes precedence.
			return;
		}
		if (tableRow.IsInsertRevision)
		{
			WriteAuthorElement(BookmarkStart.b("", key));
			xmlWriter.WriteEndElement();
		}
	}

	private void WriteRowPaddings(RowFormat format)
	{
		int key = 18;
		// The container is written when the paddings differ from the default or key 3 is set.
		// Because WritePaddings skips sides, the container can end up empty.
		if (!format.Paddings.IsDefault || format.HasValue(3))
		{
			xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			WritePaddings(format.Paddings);
			xmlWriter.WriteEndElement();
		}
	}

	private void WritePaddings(Paddings paddings)
	{
		int key = 13;
		// A side is written only when it is non-negative and its own key (2 top, 1 left, 3 bottom,
		// 4 right) is present. Negative values are dropped silently.
		if (paddings.Top >= 0f && paddings.HasKey(2))
		{
			xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), ToRoundedString(paddings.Top * 20f));
			xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
			xmlWriter.WriteEndElement();
		}
		if (paddings.Left >= 0f && paddings.HasKey(1))
		{
			xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), ToRoundedString(paddings.Left * 20f));
			xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
			xmlWriter.WriteEndElement();
		}
		if (paddings.Bottom >= 0f && paddings.HasKey(3))
		{
			xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), ToRoundedString(paddings.Bottom * 20f));
			xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
			xmlWriter.WriteEndElement();
		}
		if (paddings.Right >= 0f && paddings.HasKey(4))
		{
			xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), ToRoundedString(paddings.Right * 20f));
			xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
			xmlWriter.WriteEndElement();
		}
	}

	private void WriteTableLayout(RowFormat format, Table table)
	{
		int key = 3;
		// Runs only when a table is given, lacks a DocxTableFormat, and its preferred width is of
		// type Percentage.
		if (table != null && !table.DocxTableFormat.HasFormat)
		{
			if (table.PreferredTableWidth.ᜃ() == FtsWidth.Percentage)
			{
				table.PreferredTableWidth.ᜂ();
			}
		}
		// Only a fixed layout produces output; every other LayoutType writes nothing.
		if (format.LayoutType == LayoutType.Fixed)
		{
			xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
			xmlWriter.WriteEndElement();
		}
	}

	private void WriteShading(RowFormat format)
	{
		int key = 0;
		// Shading is written only when value 108 or 110 is present, and it is skipped otherwise.
		if (!format.HasValue(108) && !format.HasValue(110))
		{
			return;
		}
		xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
		// Color.Empty has no RGB form, so a fixed value is written instead of ToRgbString.
		if (format.BackColor == System.Drawing.Color.Empty)
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
		}
		else
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), ToRgbString(format.BackColor));
		}
		string text = ToTextureName(format.TextureStyle);
		xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), text);
		xmlWriter.WriteEndElement();
	}

	private void WriteBorders(RowFormat format)
	{
		int key = 6;
		xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
		WriteBorders(format.Borders, 8);
		xmlWriter.WriteEndElement();
	}

	private void WriteRowIndent(RowFormat format)
	{
		int key = 17;
		// float.MinValue marks an unset indent, and nothing is written for it.
		if (format.RowIndent == float.MinValue)
		{
			return;
		}
		xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
		int indent;
		// RowIndent is used when key 107 is set or it is nonzero. Otherwise LeftIndent is used:
		// RowIndent 0 with LeftIndent 12.5 gives 250.
		if (format.HasKey(107) || format.RowIndent != 0f)
		{
			indent = (int)Math.Round((double)(format.RowIndent * 20f));
		}
		else
		{
			indent = (int)Math.Round((double)(format.LeftIndent * 20f));
		}
		xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), indent.ToString());
		xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
		xmlWriter.WriteEndElement();
	}

	private void WriteCellSpacing(RowFormat format)
	{
		int key = 16;
		// A negative spacing suppresses the element; zero is still written.
		if (format.CellSpacing >= 0f)
		{
			xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), ToRoundedString(format.CellSpacing * 20f));
			xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
			xmlWriter.WriteEndElement();
		}
	}
}
