/*
 * Reads table, row and cell formatting from an XmlReader into the document model: paddings, row
 * alignment, floating-table positioning, overlap, shading and layout type. Each reader method
 * takes its values from attributes or child elements of the element the reader is on and writes
 * them into a Paddings, RowFormat or TablePositioning object. The fieldOpen, inRevisionRow and
 * InRevision flags decide whether values go to the live format or to the object returned by
 * FormatRevision.ᜀ(). Small Parse helpers map attribute strings to enum values, and most of them
 * fall back to a default when no string matches.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class sprἱ : IDisposable
{
    /// <summary>
    /// Fills the paddings of a table, row or cell from the child elements of the current element.
    /// The reader must be on one of the two accepted element names. The loop stops on the matching
    /// end tag or at end of file.
    /// </summary>
    private void ReadPaddings(XmlReader reader, IDocumentObject owner)
    {
        // float.MaxValue is the "no value" marker: a side whose result equals it keeps its
        // existing padding.
        float value = float.MaxValue;
        // Resolved before the name check, so the revision flags in effect at this moment choose
        // the target.
        Paddings paddings = this.GetPaddings(owner);
        // Any other element name is rejected with an XmlException before the reader is moved.
        if (reader.LocalName != BookmarkStart.b(".", 1) && reader.LocalName != BookmarkStart.b(".", 1))
        {
            throw new XmlException(BookmarkStart.b(".", 1));
        }
        // Saved so the loop can recognise the closing tag of this element by its local name.
        string elementName = reader.LocalName;
        // A self-closing element has no children and no end tag, so nothing is read and the
        // paddings stay as they are.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // Moves past the start tag into the content before looking for the first child element.
        reader.Read();
        this.SkipToElement(reader);
        // This exits on the first node whose local name equals the outer name, which is normally
        // its end tag. Reaching EOF also stops the loop, so truncated input does not cause an
        // endless loop.
        while (reader.LocalName != elementName && !reader.EOF)
        {
            // Text, whitespace and comments between children are consumed one node at a time.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string name = reader.LocalName;
            if (name == BookmarkStart.b(".", 1))
            {
                // Each recognised child assigns one side, and only when ReadTwipsAttribute returns
                // something other than the sentinel.
                value = this.ReadTwipsAttribute(reader, BookmarkStart.b(".", 1), this.namespaceUris[BookmarkStart.b(".", 1)]);
                if (value != float.MaxValue)
                {
                    paddings.Top = value;
                }
            }
            else if (name == BookmarkStart.b(".", 1))
            {
                value = this.ReadTwipsAttribute(reader, BookmarkStart.b(".", 1), this.namespaceUris[BookmarkStart.b(".", 1)]);
                if (value != float.MaxValue)
                {
                    paddings.Left = value;
                }
            }
            else if (name == BookmarkStart.b(".", 1))
            {
                value = this.ReadTwipsAttribute(reader, BookmarkStart.b(".", 1), this.namespaceUris[BookmarkStart.b(".", 1)]);
                if (value != float.MaxValue)
                {
                    paddings.Bottom = value;
                }
            }
            else if (name == BookmarkStart.b(".", 1))
            {
                value = this.ReadTwipsAttribute(reader, BookmarkStart.b(".", 1), this.namespaceUris[BookmarkStart.b(".", 1)]);
                if (value != float.MaxValue)
                {
                    paddings.Right = value;
                }
            }
            // Called for every element child, recognised or not, so unknown children are passed
            // over instead of being parsed.
            this.SkipElement2(reader);
        }
    }

    /// <summary>
    /// Returns the Paddings to update for a Table, TableRow or TableCell. It returns null for any
    /// other owner, which ReadPaddings then dereferences, so callers must pass one of these three
    /// types.
    /// </summary>
    private Paddings GetPaddings(IDocumentObject owner)
    {
        Paddings paddings = null;
        if (owner is Table)
        {
            // While fieldOpen is set, table paddings go to the revision format, cast to RowFormat,
            // and not to the live TableFormat.
            if (this.fieldOpen)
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
            // Rows use inRevisionRow instead of fieldOpen to choose between the revision and the
            // live RowFormat.
            if (this.inRevisionRow)
            {
                paddings = ((owner as TableRow).RowFormat.FormatRevision.ᜀ() as RowFormat).Paddings;
            }
            else
            {
                paddings = (owner as TableRow).RowFormat.Paddings;
            }
        }
        else
        {
            if (owner is TableCell)
            {
                // Cells use InRevision, and their revision object is cast to CellFormat, not
                // RowFormat.
                if (this.InRevision)
                {
                    paddings = ((owner as TableCell).CellFormat.FormatRevision.ᜀ() as CellFormat).Paddings;
                }
                else { paddings = (owner as TableCell).CellFormat.Paddings; }
            }
        }

        return paddings;
    }

    /// <summary>
    /// Returns Left when the attribute is missing or holds none of the three recognised values, so
    /// the result is never undefined.
    /// </summary>
    private RowAlignment ReadRowAlignment(XmlReader reader)
    {
        RowAlignment alignment = RowAlignment.Left;
        string value = reader.GetAttribute(BookmarkStart.b(".", 6), namespaceUris[BookmarkStart.b(".", 6)]);
        if (value != null)
        {
            if (value == BookmarkStart.b(".", 6))
            {
                alignment = RowAlignment.Left;
            }
            else if (value == BookmarkStart.b(".", 6))
            {
                alignment = RowAlignment.Center;
            }
            else if (value == BookmarkStart.b(".", 6))
            {
                alignment = RowAlignment.Right;
            }
        }
        return alignment;
    }

    /// <summary>
    /// Copies the floating-table attributes of the current element into the Positioning of the live
    /// or revision table format. Each attribute is optional: a missing or empty one leaves its
    /// property unchanged.
    /// </summary>
    private void ReadTablePositioning(XmlReader reader, Table table)
    {
        RowFormat format;
        // Uses the same fieldOpen rule as GetPaddings, so paddings and positioning for one table
        // go to the same format object.
        if (!this.fieldOpen)
        {
            format = table.TableFormat;
        }
        else
        {
            format = table.TableFormat.FormatRevision.ᜀ() as RowFormat;
        }
        RowFormat.TablePositioning positioning = format.Positioning;
        string value = reader.GetAttribute(BookmarkStart.b(".", 11), namespaceUris[BookmarkStart.b(".", 11)]);
        if (!string.IsNullOrEmpty(value))
        {
            // Distances are parsed with the invariant culture and divided by 20, so "1440" becomes
            // 72. A value that is not numeric makes float.Parse throw a FormatException, which
            // ends the read.
            positioning.DistanceFromLeft = float.Parse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 20;
        }
        value = reader.GetAttribute(BookmarkStart.b(".", 11), namespaceUris[BookmarkStart.b(".", 11)]);
        if (!string.IsNullOrEmpty(value))
        {
            positioning.DistanceFromRight = float.Parse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 20;
        }
        value = reader.GetAttribute(BookmarkStart.b(".", 11), namespaceUris[BookmarkStart.b(".", 11)]);
        if (!string.IsNullOrEmpty(value))
        {
            positioning.DistanceFromTop = float.Parse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 20;
        }
        value = reader.GetAttribute(BookmarkStart.b(".", 11), namespaceUris[BookmarkStart.b(".", 11)]);
        if (!string.IsNullOrEmpty(value))
        {
            positioning.DistanceFromBottom = float.Parse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 20;
        }
        // Relations and named positions are handed to the Parse helpers. The numeric offsets
        // further down are scaled by 20 like the distances.
        value = reader.GetAttribute(BookmarkStart.b(".", 11), namespaceUris[BookmarkStart.b(".", 11)]);
        if (!string.IsNullOrEmpty(value))
        {
            this.ParseVertRelation(positioning, value);
        }
        value = reader.GetAttribute(BookmarkStart.b(".", 11), namespaceUris[BookmarkStart.b(".", 11)]);
        if (!string.IsNullOrEmpty(value))
        {
            this.ParseHorizRelation(positioning, value);
        }
        value = reader.GetAttribute(BookmarkStart.b(".", 11), namespaceUris[BookmarkStart.b(".", 11)]);
        if (!string.IsNullOrEmpty(value))
        {
            this.ParseHorizPosition(positioning, value);
        }
        value = reader.GetAttribute(BookmarkStart.b(".", 11), namespaceUris[BookmarkStart.b(".", 11)]);
        if (!string.IsNullOrEmpty(value))
        {
            this.ParseVertPosition(positioning, value);
        }
        value = reader.GetAttribute(BookmarkStart.b(".", 11), namespaceUris[BookmarkStart.b(".", 11)]);
        if (!string.IsNullOrEmpty(value))
        {
            positioning.HorizPositionEx = float.Parse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 20;
        }
        value = reader.GetAttribute(BookmarkStart.b(".", 11), namespaceUris[BookmarkStart.b(".", 11)]);
        if (!string.IsNullOrEmpty(value))
        {
            positioning.VertPositionEx = float.Parse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 20;
        }
    }

    /// <summary>
    /// Turns off overlap only for tables already marked WrapTextAround. The read goes to the same
    /// live or revision format as ReadTablePositioning.
    /// </summary>
    private void ReadTableOverlap(XmlReader reader, Table table)
    {
        RowFormat format;
        if (!this.fieldOpen)
        {
            format = table.TableFormat;
        }
        else
        {
            format = (table.TableFormat.FormatRevision.ᜀ() as RowFormat);
        }

        // For non-wrapping tables the attribute is ignored completely.
        if (format.WrapTextAround)
        {
            string value = reader.GetAttribute(BookmarkStart.b(".", 2), namespaceUris[BookmarkStart.b(".", 2)]);
            if (!string.IsNullOrEmpty(value))
            {
                // Only this one value changes TableOverlap, and only to false. Any other value
                // leaves the current setting.
                if (value == BookmarkStart.b(".", 2))
                {
                    format.Positioning.TableOverlap = false;
                }
            }
        }
    }

    /// <summary>
    /// Two strings select Page or Paragraph, and every other string falls back to Margin.
    /// </summary>
    private void ParseVertRelation(RowFormat.TablePositioning positioning, string value)
    {
        if (value == BookmarkStart.b(".", 4))
        {
            positioning.VertRelationTo = VerticalRelation.Page;
        }
        else if (value == BookmarkStart.b(".", 4))
        {
            positioning.VertRelationTo = VerticalRelation.Paragraph;
        }
        else
        {
            positioning.VertRelationTo = VerticalRelation.Margin;
        }
    }

    /// <summary>
    /// Unrecognised strings fall back to Column, not to None.
    /// </summary>
    private void ParseHorizRelation(RowFormat.TablePositioning positioning, string value)
    {
        if (value == BookmarkStart.b(".", 11))
        {
            positioning.HorizRelationTo = HorizontalRelation.Page;
        }
        else if (value == BookmarkStart.b(".", 11))
        {
            positioning.HorizRelationTo = HorizontalRelation.Margin;
        }
        else
        {
            positioning.HorizRelationTo = HorizontalRelation.Column;
        }
    }

    private void ParseHorizPosition(RowFormat.TablePositioning positioning, string value)
    {
        // The value is lowercased before matching here, unlike ParseVertPosition, which compares
        // the string exactly as given.
        string position = value.ToLower();
        if (position == BookmarkStart.b(".", 6))
        {
            positioning.HorizPositionAbs = HorizontalPosition.Inside;
        }
        else if (position == BookmarkStart.b(".", 6))
        {
            positioning.HorizPositionAbs = HorizontalPosition.Outside;
        }
        else if (position == BookmarkStart.b(".", 6))
        {
            positioning.HorizPositionAbs = HorizontalPosition.Center;
        }
        else if (position == BookmarkStart.b(".", 6))
        {
            positioning.HorizPositionAbs = HorizontalPosition.Right;
        }
        else if (position == BookmarkStart.b(".", 6))
        {
            positioning.HorizPositionAbs = HorizontalPosition.Left;
        }
        else
        {
            // Anything unmatched clears the named position to None.
            positioning.HorizPositionAbs = HorizontalPosition.None;
        }
    }

    /// <summary>
    /// Case-sensitive match on five strings. Anything else gives VerticalPosition.None.
    /// </summary>
    private void ParseVertPosition(RowFormat.TablePositioning positioning, string value)
    {
        if (value == BookmarkStart.b(".", 8))
        {
            positioning.VertPositionAbs = VerticalPosition.Inside;
        }
        else if (value == BookmarkStart.b(".", 8))
        {
            positioning.VertPositionAbs = VerticalPosition.Outside;
        }
        else if (value == BookmarkStart.b(".", 8))
        {
            positioning.VertPositionAbs = VerticalPosition.Center;
        }
        else if (value == BookmarkStart.b(".", 8))
        {
            positioning.VertPositionAbs = VerticalPosition.Bottom;
        }
        else if (value == BookmarkStart.b(".", 8))
        {
            positioning.VertPositionAbs = VerticalPosition.Top;
        }
        else
        {
            positioning.VertPositionAbs = VerticalPosition.None;
        }
    }

    /// <summary>
    /// Texture and colour are separate optional attributes. A missing one leaves the matching
    /// property of the format untouched.
    /// </summary>
    private void ReadShading(XmlReader reader, RowFormat format)
    {
        string color = reader.GetAttribute(BookmarkStart.b(".", 2), namespaceUris[BookmarkStart.b(".", 2)]);
        string texture = reader.GetAttribute(BookmarkStart.b(".", 2), namespaceUris[BookmarkStart.b(".", 2)]);
        if (texture != null)
        {
            format.TextureStyle = this.ParseTextureStyle(texture);
        }
        if (color != null)
        {
            // One particular colour string clears BackColor to Color.Empty, and all other strings
            // go through ParseColor.
            if (color == BookmarkStart.b(".", 2))
            {
                format.BackColor = System.Drawing.Color.Empty;
            }
            else
            {
                format.BackColor = this.ParseColor(color);
            }
        }
    }

    /// <summary>
    /// Sets LayoutType only for recognised values. A missing or unknown attribute keeps the current
    /// layout.
    /// </summary>
    private void ReadLayout(XmlReader reader, RowFormat format)
    {
        string value = reader.GetAttribute(BookmarkStart.b(".", 9), namespaceUris[BookmarkStart.b(".", 9)]);
        if (value != null)
        {
            // Two different strings both map to AutoFit.
            if (value == BookmarkStart.b(".", 9) || value == BookmarkStart.b(".", 9))
            {
                format.LayoutType = LayoutType.AutoFit;
            }
            else if (value == BookmarkStart.b(".", 9))
            {
                format.LayoutType = LayoutType.Fixed;
            }
        }
    }
}
