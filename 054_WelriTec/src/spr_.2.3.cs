/*
 * Reads padding and floating-table positioning from XML into the formats of tables, rows and
 * cells. The padding readers walk the child elements of the current element until they reach its
 * closing tag. They store each side only when GetTwipsAttribute returns something other than
 * float.MaxValue. Positioning attributes hold twips and are divided by 20 to give points; relation
 * and position keywords are turned into enum values by the Apply helpers. When a revision flag is
 * set, values go to the format obtained through FormatRevision.ᜀ() instead of the live format.
 */
using System;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using Spire.License;

internal partial class sprἭ : IDisposable
{
	/// <summary>
	/// Fills the given Paddings from the child elements of the current element, one child per side,
	/// and leaves sides with no readable value unchanged.
	/// </summary>
	private void ReadPaddings(XmlReader reader, Paddings paddings)
	{
		// float.MaxValue means no value was read, so a side with a missing attribute keeps its
		// earlier padding.
		float value = float.MaxValue;
		// The reader must sit on one of the expected padding element names; anything else raises
		// XmlException before the reader moves.
		if (reader.LocalName != BookmarkStart.b("", 1) && reader.LocalName != BookmarkStart.b("", 1))
		{
			throw new XmlException(BookmarkStart.b("", 1));
		}
		// The element name is kept so the loop can stop at the matching closing tag.
		string elementName = reader.LocalName;
		// A self-closing element has no children, so nothing is changed and the reader is not
		// advanced.
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		this.SkipWhitespace(reader);
		// Stops at the closing tag, which has the same local name, or at end of input so a cut-off
		// document cannot loop forever.
		while (reader.LocalName != elementName && !reader.EOF)
		{
			// Whitespace, comments and closing tags of the children are stepped over one node at a
			// time.
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == BookmarkStart.b("", 1))
			{
				value = this.GetTwipsAttribute(reader, BookmarkStart.b("", 1), this.attributeNames[BookmarkStart.b("", 1)]);
				if (value != float.MaxValue)
				{
					paddings.Top = value;
				}
			}
			else if (localName == BookmarkStart.b("", 1))
			{
				value = this.GetTwipsAttribute(reader, BookmarkStart.b("", 1), this.attributeNames[BookmarkStart.b("", 1)]);
				if (value != float.MaxValue)
				{
					paddings.Left = value;
				}
			}
			else if (localName == BookmarkStart.b("", 1))
			{
				value = this.GetTwipsAttribute(reader, BookmarkStart.b("", 1), this.attributeNames[BookmarkStart.b("", 1)]);
				if (value != float.MaxValue)
				{
					paddings.Bottom = value;
				}
			}
			else if (localName == BookmarkStart.b("", 1))
			{
				value = this.GetTwipsAttribute(reader, BookmarkStart.b("", 1), this.attributeNames[BookmarkStart.b("", 1)]);
				if (value != float.MaxValue)
				{
					paddings.Right = value;
				}
			}
			// Moves on with a single Read after each child element, whether it was recognised or
			// not.
			reader.Read();
		}
	}

	/// <summary>
	/// Does the same side-by-side reading as ReadPaddings, but writes into the padding object of a
	/// table, row or cell found by GetPaddings.
	/// </summary>
	private void ReadObjectPaddings(XmlReader reader, IDocumentObject owner)
	{
		float value = float.MaxValue;
		// The target is resolved once, before reading, so every side goes to the same Paddings
		// instance.
		Paddings paddings = this.GetPaddings(owner);
		if (reader.LocalName != BookmarkStart.b("", 18) && reader.LocalName != BookmarkStart.b("", 18))
		{
			throw new XmlException(BookmarkStart.b("", 18));
		}
		string elementName = reader.LocalName;
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		this.SkipWhitespace(reader);
		while (reader.LocalName != elementName && !reader.EOF)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == BookmarkStart.b("", 18))
			{
				value = this.GetTwipsAttribute(reader, BookmarkStart.b("", 18), this.attributeNames[BookmarkStart.b("", 18)]);
				if (value != float.MaxValue)
				{
					paddings.Top = value;
				}
			}
			else if (localName == BookmarkStart.b("", 18))
			{
				value = this.GetTwipsAttribute(reader, BookmarkStart.b("", 18), this.attributeNames[BookmarkStart.b("", 18)]);
				if (value != float.MaxValue)
				{
					paddings.Left = value;
				}
			}
			else if (localName == BookmarkStart.b("", 18))
			{
				value = this.GetTwipsAttribute(reader, BookmarkStart.b("", 18), this.attributeNames[BookmarkStart.b("", 18)]);
				if (value != float.MaxValue)
				{
					paddings.Bottom = value;
				}
			}
			else if (localName == BookmarkStart.b("", 18))
			{
				value = this.GetTwipsAttribute(reader, BookmarkStart.b("", 18), this.attributeNames[BookmarkStart.b("", 18)]);
				if (value != float.MaxValue)
				{
					paddings.Right = value;
				}
			}
			// Uses SkipToEndElement2 to move on after each child, not the single Read that
			// ReadPaddings uses.
			this.SkipToEndElement2(reader);
		}
	}

	/// <summary>
	/// Picks the Paddings of the owner by its runtime type and returns null for any other kind of
	/// document object.
	/// </summary>
	private Paddings GetPaddings(IDocumentObject owner)
	{
		Paddings paddings = null;
		if (owner is Table)
		{
			// With formatRevisionEnabled the padding is taken from the format returned by
			// FormatRevision.ᜀ(), cast to RowFormat; rows and cells use their own flags in the
			// same way.
			if (this.formatRevisionEnabled)
			{
				paddings = ((owner as Table).TableFormat.FormatRevision.ᜀ() as RowFormat).Paddings;
			}
			else
			{
				paddings = (owner as Table).TableFormat.Paddings;
			}
		}
		else if (owner is TableRow)
		{
			if (this.rowRevisionEnabled)
			{
				paddings = ((owner as TableRow).RowFormat.FormatRevision.ᜀ() as RowFormat).Paddings;
			}
			else
			{
				paddings = (owner as TableRow).RowFormat.Paddings;
			}
		}
		else if (owner is TableCell)
		{
			if (this.cellRevisionEnabled)
			{
				paddings = ((owner as TableCell).CellFormat.FormatRevision.ᜀ() as CellFormat).Paddings;
			}
			else
			{
				paddings = (owner as TableCell).CellFormat.Paddings;
			}
		}
		return paddings;
	}

	/// <summary>
	/// Maps an alignment attribute to RowAlignment; a missing attribute or an unknown keyword gives
	/// Left.
	/// </summary>
	private RowAlignment ReadRowAlignment(XmlReader reader)
	{
		RowAlignment result = RowAlignment.Left;
		string attribute = reader.GetAttribute(BookmarkStart.b("", 10), this.attributeNames[BookmarkStart.b("", 10)]);
		if (attribute == null)
		{
			return result;
		}
		if (attribute == BookmarkStart.b("", 10))
		{
			result = RowAlignment.Left;
		}
		else if (attribute == BookmarkStart.b("", 10))
		{
			result = RowAlignment.Center;
		}
		else if (attribute == BookmarkStart.b("", 10))
		{
			result = RowAlignment.Right;
		}
		return result;
	}

	/// <summary>
	/// Copies the floating-position attributes of the current element into the table's
	/// RowFormat.Positioning, leaving each property unchanged when its attribute is absent or
	/// empty.
	/// </summary>
	private void ReadTablePositioning(XmlReader reader, Table table)
	{
		RowFormat rowFormat;
		// The same revision choice as in GetPaddings decides which RowFormat receives the values.
		if (this.formatRevisionEnabled)
		{
			rowFormat = table.TableFormat.FormatRevision.ᜀ() as RowFormat;
		}
		else
		{
			rowFormat = table.TableFormat;
		}
		RowFormat.TablePositioning positioning = rowFormat.Positioning;
		string attribute = reader.GetAttribute(BookmarkStart.b("", 3), this.attributeNames[BookmarkStart.b("", 3)]);
		if (!string.IsNullOrEmpty(attribute))
		{
			// Twips are turned into points by dividing by 20, so "1440" becomes 72. Parsing uses
			// the invariant culture, so a decimal point is read the same way on every machine.
			positioning.DistanceFromLeft = float.Parse(attribute, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
		}
		attribute = reader.GetAttribute(BookmarkStart.b("", 3), this.attributeNames[BookmarkStart.b("", 3)]);
		if (!string.IsNullOrEmpty(attribute))
		{
			positioning.DistanceFromRight = float.Parse(attribute, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
		}
		attribute = reader.GetAttribute(BookmarkStart.b("", 3), this.attributeNames[BookmarkStart.b("", 3)]);
		if (!string.IsNullOrEmpty(attribute))
		{
			positioning.DistanceFromTop = float.Parse(attribute, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
		}
		attribute = reader.GetAttribute(BookmarkStart.b("", 3), this.attributeNames[BookmarkStart.b("", 3)]);
		if (!string.IsNullOrEmpty(attribute))
		{
			positioning.DistanceFromBottom = float.Parse(attribute, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
		}
		attribute = reader.GetAttribute(BookmarkStart.b("", 3), this.attributeNames[BookmarkStart.b("", 3)]);
		if (!string.IsNullOrEmpty(attribute))
		{
			// Keyword attributes are passed to helpers that fall back to a default enum value for
			// any text they do not recognise.
			this.ApplyVerticalRelation(positioning, attribute);
		}
		attribute = reader.GetAttribute(BookmarkStart.b("", 3), this.attributeNames[BookmarkStart.b("", 3)]);
		if (!string.IsNullOrEmpty(attribute))
		{
			this.ApplyHorizontalRelation(positioning, attribute);
		}
		attribute = reader.GetAttribute(BookmarkStart.b("", 3), this.attributeNames[BookmarkStart.b("", 3)]);
		if (!string.IsNullOrEmpty(attribute))
		{
			this.ApplyHorizontalPosition(positioning, attribute);
		}
		attribute = reader.GetAttribute(BookmarkStart.b("", 3), this.attributeNames[BookmarkStart.b("", 3)]);
		if (!string.IsNullOrEmpty(attribute))
		{
			this.SetVerticalPosition(positioning, attribute);
		}
		attribute = reader.GetAttribute(BookmarkStart.b("", 3), this.attributeNames[BookmarkStart.b("", 3)]);
		if (!string.IsNullOrEmpty(attribute))
		{
			// The explicit horizontal and vertical offsets are set after the keyword positions and
			// use the same twips-to-points conversion.
			positioning.HorizPositionEx = float.Parse(attribute, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
		}
		attribute = reader.GetAttribute(BookmarkStart.b("", 3), this.attributeNames[BookmarkStart.b("", 3)]);
		if (!string.IsNullOrEmpty(attribute))
		{
			positioning.VertPositionEx = float.Parse(attribute, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
		}
	}

	/// <summary>
	/// Reads the overlap attribute, but only for a table whose RowFormat has WrapTextAround set;
	/// otherwise the attribute is ignored.
	/// </summary>
	private void ReadTableOverlap(XmlReader reader, Table table)
	{
		RowFormat rowFormat;
		if (!this.formatRevisionEnabled)
		{
			rowFormat = table.TableFormat;
		}
		else
		{
			rowFormat = table.TableFormat.FormatRevision.ᜀ() as RowFormat;
		}
		if (!rowFormat.WrapTextAround)
		{
			return;
		}
		string attribute = reader.GetAttribute(BookmarkStart.b("", 16), this.attributeNames[BookmarkStart.b("", 16)]);
		if (string.IsNullOrEmpty(attribute))
		{
			return;
		}
		// Only one keyword changes anything, setting TableOverlap to false; any other value leaves
		// the current setting unchanged.
		if (attribute == BookmarkStart.b("", 16))
		{
			rowFormat.Positioning.TableOverlap = false;
		}
	}

	/// <summary>
	/// A null value or an unknown keyword leaves the table relative to the margin; only the two
	/// matched keywords choose Page or Paragraph.
	/// </summary>
	private void ApplyVerticalRelation(RowFormat.TablePositioning positioning, string value)
	{
		if (value == null)
		{
			positioning.VertRelationTo = VerticalRelation.Margin;
			return;
		}
		if (value == BookmarkStart.b("", 0))
		{
			positioning.VertRelationTo = VerticalRelation.Page;
			return;
		}
		if (value == BookmarkStart.b("", 0))
		{
			positioning.VertRelationTo = VerticalRelation.Paragraph;
			return;
		}
		positioning.VertRelationTo = VerticalRelation.Margin;
	}

	/// <summary>
	/// The default here is Column; only the two matched keywords choose Page or Margin.
	/// </summary>
	private void ApplyHorizontalRelation(RowFormat.TablePositioning positioning, string value)
	{
		if (value == null)
		{
			positioning.HorizRelationTo = HorizontalRelation.Column;
			return;
		}
		if (value == BookmarkStart.b("", 15))
		{
			positioning.HorizRelationTo = HorizontalRelation.Page;
			return;
		}
		if (value == BookmarkStart.b("", 15))
		{
			positioning.HorizRelationTo = HorizontalRelation.Margin;
			return;
		}
		positioning.HorizRelationTo = HorizontalRelation.Column;
	}

	/// <summary>
	/// The value must not be null, because ToLower is called on it first; the lowercase form makes
	/// the keyword match case-insensitive.
	/// </summary>
	private void ApplyHorizontalPosition(RowFormat.TablePositioning positioning, string value)
	{
		string lowered = value.ToLower();
		if (lowered == null)
		{
			positioning.HorizPositionAbs = HorizontalPosition.None;
			return;
		}
		if (lowered == BookmarkStart.b("", 19))
		{
			positioning.HorizPositionAbs = HorizontalPosition.Inside;
			return;
		}
		if (lowered == BookmarkStart.b("", 19))
		{
			positioning.HorizPositionAbs = HorizontalPosition.Outside;
			return;
		}
		if (lowered == BookmarkStart.b("", 19))
		{
			positioning.HorizPositionAbs = HorizontalPosition.Center;
			return;
		}
		if (lowered == BookmarkStart.b("", 19))
		{
			positioning.HorizPositionAbs = HorizontalPosition.Right;
			return;
		}
		if (lowered == BookmarkStart.b("", 19))
		{
			positioning.HorizPositionAbs = HorizontalPosition.Left;
			return;
		}
		// Any keyword not listed above leaves the horizontal position as None.
		positioning.HorizPositionAbs = HorizontalPosition.None;
	}
}
