/*
 * Reads table, row and cell formatting from an XmlReader into the document model: cell paddings,
 * row alignment, floating-table positioning, table overlap, background and layout type. Each
 * reader method takes the reader positioned on an element, reads its attributes or walks its
 * children, and writes into a Paddings, RowFormat or TablePositioning target. When the importer's
 * IsInTable flag is set (for rows IsInField, for cells IsInHyperlink), the target is the object
 * returned by FormatRevision.abui() rather than the live format. A missing attribute mostly leaves
 * the existing value untouched, while the Set* helpers fall back to a default for any unrecognized
 * text.
 */
using System;
using System.Xml;
using WelriTec.Interface;
using System.Drawing;
using System.Globalization;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Formatting;

internal partial class WordXmlImporter : IDisposable
{
	/// <summary>
	/// Walks the children of a paddings element and copies up to four side values into the owner's
	/// Paddings. The owner must be a Table, TableRow or TableCell; for any other owner
	/// GetPaddingsFor returns null and no side can be stored.
	/// </summary>
	void ReadPaddingsElement(XmlReader reader, IDocumentObject owner)
	{
		// float.MaxValue serves as the "no value" marker: a side is assigned only when the read
		// returns something else.
		float value = float.MaxValue;
		Paddings paddings = this.GetPaddingsFor(owner);
		// The reader must sit on one of the two accepted element names; any other element aborts
		// the import with an XmlException.
		if (reader.LocalName != BookmarkStart.b("", 10) && reader.LocalName != BookmarkStart.b("", 10))
		{
			throw new XmlException(BookmarkStart.b("", 10));
		}
		// Remembering the name lets the loop stop when the reader comes back to the element's end
		// tag.
		string elementName = reader.LocalName;
		// An empty element has no children and no end tag, so nothing is read and the paddings
		// keep their current values.
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		this.SkipToElement(reader);
		while (reader.LocalName != elementName && !reader.EOF)
		{
			// Whitespace, comments and end tags of children are stepped over one node at a time.
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == BookmarkStart.b("", 10))
			{
				value = this.ReadFloatAttribute(reader, BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
				if (value != float.MaxValue)
				{
					paddings.Top = value;
				}
			}
			else if (localName == BookmarkStart.b("", 10))
			{
				value = this.ReadFloatAttribute(reader, BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
				if (value != float.MaxValue)
				{
					paddings.Left = value;
				}
			}
			else if (localName == BookmarkStart.b("", 10))
			{
				value = this.ReadFloatAttribute(reader, BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
				if (value != float.MaxValue)
				{
					paddings.Bottom = value;
				}
			}
			else if (localName == BookmarkStart.b("", 10))
			{
				value = this.ReadFloatAttribute(reader, BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
				if (value != float.MaxValue)
				{
					paddings.Right = value;
				}
			}
			// Moves the reader past the current child, whether or not it matched, so the loop
			// always advances and cannot spin on the same element.
			this.ReadNestedElement(reader);
		}
	}

	/// <summary>
	/// Picks the Paddings object that belongs to the owner's format, switching to the revision
	/// format when the relevant importer flag is set.
	/// </summary>
	Paddings GetPaddingsFor(IDocumentObject owner)
	{
		if (owner is Table)
		{
			if (this.IsInTable)
			{
				return (((owner as Table).TableFormat.FormatRevision.abui() as RowFormat).Paddings);
			}
			return ((owner as Table).TableFormat.Paddings);
		}
		if (owner is TableRow)
		{
			if (this.IsInField)
			{
				return ((owner as TableRow).RowFormat.FormatRevision.abui() as RowFormat).Paddings;
			}
			return ((owner as TableRow).RowFormat.Paddings);
		}
		if (owner is TableCell)
		{
			if (this.IsInHyperlink)
			{
				return ((owner as TableCell).CellFormat.FormatRevision.abui() as CellFormat).Paddings;
			}
			return ((owner as TableCell).CellFormat.Paddings);
		}
		// Any owner other than the three table types gets null.
		return null;
	}

	/// <summary>
	/// Maps the alignment attribute to a RowAlignment; a missing attribute or an unrecognized value
	/// both yield Left.
	/// </summary>
	RowAlignment ReadRowAlignment(XmlReader reader)
	{
		RowAlignment result = RowAlignment.Left;
		string text = reader.GetAttribute(BookmarkStart.b("", 17), attributeNames[BookmarkStart.b("", 17)]);
		string text2;
		if ((text2 = text) != null)
		{
			if (text2 == BookmarkStart.b("", 17))
			{
				result = RowAlignment.Left;
			}
			else if (text2 == BookmarkStart.b("", 17))
			{
				result = RowAlignment.Center;
			}
			else if (text2 == BookmarkStart.b("", 17))
			{
				result = RowAlignment.Right;
			}
		}
		return result;
	}

	/// <summary>
	/// Copies the optional positioning attributes of a floating table into its TablePositioning,
	/// taken from the revision format while IsInTable is set. Each attribute is independent: one
	/// that is absent or empty leaves its property as it was.
	/// </summary>
	void ReadTablePositioning(XmlReader reader, Table table)
	{
		RowFormat.TablePositioning tablePositioning;
		if (this.IsInTable)
		{
			tablePositioning = (table.TableFormat.FormatRevision.abui() as RowFormat).Positioning;
		}
		else
		{
			tablePositioning = table.TableFormat.Positioning;
		}
		string attribute3 = reader.GetAttribute(BookmarkStart.b("", 7), attributeNames[BookmarkStart.b("", 7)]);
		if (!string.IsNullOrEmpty(attribute3))
		{
			// Distances and offsets are stored as the raw number divided by 20, so "360" becomes
			// 18. float.Parse uses the invariant culture and throws FormatException on text that
			// is not a number.
			tablePositioning.DistanceFromLeft = float.Parse(attribute3, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
		}
		string text = reader.GetAttribute(BookmarkStart.b("", 7), attributeNames[BookmarkStart.b("", 7)]);
		if (!string.IsNullOrEmpty(text))
		{
			tablePositioning.DistanceFromRight = float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
		}
		string attribute = reader.GetAttribute(BookmarkStart.b("", 7), attributeNames[BookmarkStart.b("", 7)]);
		if (!string.IsNullOrEmpty(attribute))
		{
			tablePositioning.DistanceFromTop = float.Parse(attribute, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
		}
		string attribute2 = reader.GetAttribute(BookmarkStart.b("", 7), attributeNames[BookmarkStart.b("", 7)]);
		if (!string.IsNullOrEmpty(attribute2))
		{
			tablePositioning.DistanceFromBottom = float.Parse(attribute2, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
		}
		string attribute4 = reader.GetAttribute(BookmarkStart.b("", 7), attributeNames[BookmarkStart.b("", 7)]);
		if (!string.IsNullOrEmpty(attribute4))
		{
			// The four relation and position attributes are text keywords, so they go to the Set*
			// helpers instead of being parsed as numbers.
			this.SetVertRelation(tablePositioning, attribute4);
		}
		string attribute5 = reader.GetAttribute(BookmarkStart.b("", 7), attributeNames[BookmarkStart.b("", 7)]);
		if (!string.IsNullOrEmpty(attribute5))
		{
			this.SetHorizRelation(tablePositioning, attribute5);
		}
		string attribute6 = reader.GetAttribute(BookmarkStart.b("", 7), attributeNames[BookmarkStart.b("", 7)]);
		if (!string.IsNullOrEmpty(attribute6))
		{
			this.SetHorizPosition(tablePositioning, attribute6);
		}
		string attribute7 = reader.GetAttribute(BookmarkStart.b("", 7), attributeNames[BookmarkStart.b("", 7)]);
		if (!string.IsNullOrEmpty(attribute7))
		{
			this.SetVertPosition(tablePositioning, attribute7);
		}
		string attribute8 = reader.GetAttribute(BookmarkStart.b("", 7), attributeNames[BookmarkStart.b("", 7)]);
		if (!string.IsNullOrEmpty(attribute8))
		{
			tablePositioning.HorizPositionEx = float.Parse(attribute8, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
		}
		string attribute9 = reader.GetAttribute(BookmarkStart.b("", 7), attributeNames[BookmarkStart.b("", 7)]);
		if (!string.IsNullOrEmpty(attribute9))
		{
			tablePositioning.VertPositionEx = float.Parse(attribute9, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
		}
	}

	/// <summary>
	/// Changes the table only when it already wraps text around; in that case one particular
	/// attribute value turns TableOverlap off, and anything else leaves it unchanged.
	/// </summary>
	void ReadTableFormat(XmlReader reader, Table table)
	{
		RowFormat format;
		if (this.IsInTable)
		{
			format = (table.TableFormat.FormatRevision.abui() as RowFormat);
		}
		else
		{
			format = table.TableFormat;
		}
		if (format.WrapTextAround)
		{
			string value = reader.GetAttribute(BookmarkStart.b("", 11), attributeNames[BookmarkStart.b("", 11)]);
			if (!string.IsNullOrEmpty(value) && value == BookmarkStart.b("", 11))
			{
				format.Positioning.TableOverlap = false;
			}
		}
	}

	/// <summary>
	/// The first keyword gives Page and the second gives Paragraph; null or any other text gives
	/// Margin.
	/// </summary>
	void SetVertRelation(RowFormat.TablePositioning positioning, string value)
	{
		string text;
		if ((text = value) != null)
		{
			if (text != BookmarkStart.b("", 2))
			{
				if (text == BookmarkStart.b("", 2))
				{
					positioning.VertRelationTo = VerticalRelation.Paragraph;
					return;
				}
			}
			else
			{
				positioning.VertRelationTo = VerticalRelation.Page;
				return;
			}
		}
		positioning.VertRelationTo = VerticalRelation.Margin;
	}

	/// <summary>
	/// The first keyword gives Page and the second gives Margin; null or any other text gives
	/// Column.
	/// </summary>
	void SetHorizRelation(RowFormat.TablePositioning positioning, string value)
	{
		string text;
		if ((text = value) != null)
		{
			if (text != BookmarkStart.b("", 13))
			{
				if (text == BookmarkStart.b("", 13))
				{
					positioning.HorizRelationTo = HorizontalRelation.Margin;
					return;
				}
			}
			else
			{
				positioning.HorizRelationTo = HorizontalRelation.Page;
				return;
			}
		}
		positioning.HorizRelationTo = HorizontalRelation.Column;
	}

	/// <summary>
	/// ToLower runs before any comparison, so value must not be null, and matching is against the
	/// lower-cased text. ReadTablePositioning only passes non-empty strings. Unmatched text gives
	/// None.
	/// </summary>
	void SetHorizPosition(RowFormat.TablePositioning positioning, string value)
	{
		string text;
		if ((text = value.ToLower()) != null)
		{
			if (text == BookmarkStart.b("", 13))
			{
				positioning.HorizPositionAbs = HorizontalPosition.Inside;
				return;
			}
			if (text == BookmarkStart.b("", 13))
			{
				positioning.HorizPositionAbs = HorizontalPosition.Outside;
				return;
			}
			if (text == BookmarkStart.b("", 13))
			{
				positioning.HorizPositionAbs = HorizontalPosition.Center;
				return;
			}
			if (text == BookmarkStart.b("", 13))
			{
				positioning.HorizPositionAbs = HorizontalPosition.Right;
				return;
			}
			if (text == BookmarkStart.b("", 13))
			{
				positioning.HorizPositionAbs = HorizontalPosition.Left;
				return;
			}
		}
		positioning.HorizPositionAbs = HorizontalPosition.None;
	}

	/// <summary>
	/// Unlike SetHorizPosition, this compares the text exactly as given, so a keyword in different
	/// letter case falls through to None.
	/// </summary>
	void SetVertPosition(RowFormat.TablePositioning positioning, string value)
	{
		string text;
		if ((text = value) != null)
		{
			if (text == BookmarkStart.b("", 12))
			{
				positioning.VertPositionAbs = VerticalPosition.Inside;
				return;
			}
			if (text == BookmarkStart.b("", 12))
			{
				positioning.VertPositionAbs = VerticalPosition.Outside;
				return;
			}
			if (text == BookmarkStart.b("", 12))
			{
				positioning.VertPositionAbs = VerticalPosition.Center;
				return;
			}
			if (text == BookmarkStart.b("", 12))
			{
				positioning.VertPositionAbs = VerticalPosition.Bottom;
				return;
			}
			if (text == BookmarkStart.b("", 12))
			{
				positioning.VertPositionAbs = VerticalPosition.Top;
				return;
			}
		}
		positioning.VertPositionAbs = VerticalPosition.None;
	}

	/// <summary>
	/// The texture is applied first, then the colour. One reserved colour value clears the
	/// background to Color.Empty; any other value goes through ParseColor. An attribute that is
	/// missing leaves its property unchanged.
	/// </summary>
	void ReadRowBackground(XmlReader reader, RowFormat format)
	{
		string attribute = reader.GetAttribute(BookmarkStart.b("", 6), attributeNames[BookmarkStart.b("", 6)]);
		string attribute2 = reader.GetAttribute(BookmarkStart.b("", 6), attributeNames[BookmarkStart.b("", 6)]);
		if (attribute2 != null)
		{
			format.TextureStyle = this.ParseTextureStyle(attribute2);
		}
		if (attribute != null)
		{
			if (attribute == BookmarkStart.b("", 6))
			{
				format.BackColor = System.Drawing.Color.Empty;
				return;
			}
			format.BackColor = this.ParseColor(attribute);
		}
	}

	/// <summary>
	/// Two of the keywords select AutoFit and a third selects Fixed; a missing attribute or any
	/// other value keeps the current LayoutType.
	/// </summary>
	void ReadLayoutType(XmlReader reader, RowFormat format)
	{
		string text = reader.GetAttribute(BookmarkStart.b("", 14), attributeNames[BookmarkStart.b("", 14)]);
		if (text == BookmarkStart.b("", 14) || text == BookmarkStart.b("", 14))
		{
			format.LayoutType = LayoutType.AutoFit;
		}
		else if (text == BookmarkStart.b("", 14))
		{
			format.LayoutType = LayoutType.Fixed;
		}
	}
}
