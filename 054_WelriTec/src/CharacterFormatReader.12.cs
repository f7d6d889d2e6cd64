/*
 * Reads table, row and cell formatting from an XmlReader: padding child elements, row alignment,
 * table positioning attributes and the overlap attribute, turning keyword values into WelriTec
 * enum members. Every element and attribute name comes from BookmarkStart.b, and its namespace is
 * looked up in the shared namespaceUris dictionary, so each name used needs an entry there. The
 * shared flags inRevision, hasContent and cellRevisionEnabled decide whether values go to a
 * format's live properties or to the object returned by FormatRevision.abwg(). Positions are
 * parsed with the invariant culture and divided by 20, while padding values come from
 * ReadTwipsAttribute, whose float.MaxValue result means no value was read.
 */
using System.Xml;
using WelriTec;

internal partial class CharacterFormatReader : System.IDisposable
{
    /// <summary>
    /// Fills the given Paddings from the Top, Left, Bottom and Right child elements of the current
    /// container element, changing only the sides that have a readable value.
    /// </summary>
    private void ReadPaddings(XmlReader reader, WelriTec.Formatting.Paddings paddings)
    {
        // float.MaxValue is the "no value" sentinel that ReadTwipsAttribute's result is compared
        // against before a side is assigned.
        float value = float.MaxValue;
        // The reader must already be positioned on the container element; any other node name
        // raises XmlException before anything is read.
        if (reader.LocalName != BookmarkStart.b("Left", 15) && reader.LocalName != BookmarkStart.b("Paddings", 15))
        {
            throw new XmlException(BookmarkStart.b("Unexpected node", 15));
        }

        // The container's name is kept so the loop below can stop on the matching end tag.
        string elementName = reader.LocalName;
        // An empty container has no children, so returning here leaves every padding unchanged.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // Steps into the container's content before scanning children.
        reader.Read();
        SkipWhitespace(reader);
        // Ends on the first node with the container's local name, normally its end tag; the EOF
        // check stops the loop on truncated input.
        while (reader.LocalName != elementName && !reader.EOF)
        {
            // Whitespace, text and end tags of children are stepped over one node at a time.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string name = reader.LocalName;
            if (name == BookmarkStart.b("Top", 15))
            {
                // A float.MaxValue result leaves the existing Top padding untouched, so a side
                // with no value keeps its prior setting.
                if ((value = ReadTwipsAttribute(reader, BookmarkStart.b("Top", 15), namespaceUris[BookmarkStart.b("Top", 15)])) != float.MaxValue)
                {
                    paddings.Top = value;
                }
            }
            else if (name == BookmarkStart.b("Left", 15))
            {
                if ((value = ReadTwipsAttribute(reader, BookmarkStart.b("Left", 15), namespaceUris[BookmarkStart.b("Left", 15)])) != float.MaxValue)
                {
                    paddings.Left = value;
                }
            }
            else if (name == BookmarkStart.b("Bottom", 15))
            {
                if ((value = ReadTwipsAttribute(reader, BookmarkStart.b("Bottom", 15), namespaceUris[BookmarkStart.b("Bottom", 15)])) != float.MaxValue)
                {
                    paddings.Bottom = value;
                }
            }
            else if (name == BookmarkStart.b("Right", 15))
            {
                if ((value = ReadTwipsAttribute(reader, BookmarkStart.b("Right", 15), namespaceUris[BookmarkStart.b("Right", 15)])) != float.MaxValue)
                {
                    paddings.Right = value;
                }
            }

            // Advances by a single node, so descendants of a side element are also visited by this
            // loop and ignored unless their names match a side.
            reader.Read();
        }
    }

    /// <summary>
    /// Same scan as ReadPaddings, but the target Paddings is chosen by GetPaddings from the object
    /// type and the revision flags.
    /// </summary>
    private void ReadObjectPaddings(XmlReader reader, WelriTec.Interface.IDocumentObject documentObject)
    {
        float value = float.MaxValue;
        // Fetched before the name check, so the revision-or-live choice depends on the flags as
        // they stand when this method is entered.
        WelriTec.Formatting.Paddings paddings = GetPaddings(documentObject);
        if (reader.LocalName != BookmarkStart.b("Left", 1) && reader.LocalName != BookmarkStart.b("Paddings", 1))
        {
            throw new XmlException(BookmarkStart.b("Unexpected node", 1));
        }

        string elementName = reader.LocalName;
        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string name = reader.LocalName;
            if (name == BookmarkStart.b("Top", 1))
            {
                if ((value = ReadTwipsAttribute(reader, BookmarkStart.b("Top", 1), namespaceUris[BookmarkStart.b("Top", 1)])) != float.MaxValue)
                {
                    paddings.Top = value;
                }
            }
            else if (name == BookmarkStart.b("Left", 1))
            {
                if ((value = ReadTwipsAttribute(reader, BookmarkStart.b("Left", 1), namespaceUris[BookmarkStart.b("Left", 1)])) != float.MaxValue)
                {
                    paddings.Left = value;
                }
            }
            else if (name == BookmarkStart.b("Bottom", 1))
            {
                if ((value = ReadTwipsAttribute(reader, BookmarkStart.b("Bottom", 1), namespaceUris[BookmarkStart.b("Bottom", 1)])) != float.MaxValue)
                {
                    paddings.Bottom = value;
                }
            }
            else if (name == BookmarkStart.b("Right", 1))
            {
                if ((value = ReadTwipsAttribute(reader, BookmarkStart.b("Right", 1), namespaceUris[BookmarkStart.b("Right", 1)])) != float.MaxValue)
                {
                    paddings.Right = value;
                }
            }

            // Unlike ReadPaddings, moves past each visited child with SkipElement rather than a
            // single Read.
            SkipElement(reader);
        }
    }

    /// <summary>
    /// Picks the Paddings of a Table, TableRow or TableCell, using the revision copy from
    /// FormatRevision.abwg() when that type's flag is set.
    /// </summary>
    private WelriTec.Formatting.Paddings GetPaddings(WelriTec.Interface.IDocumentObject documentObject)
    {
        WelriTec.Formatting.Paddings paddings = null;
        if (documentObject is WelriTec.Table)
        {
            // Tables follow inRevision; the revision object is cast to RowFormat.
            if (inRevision)
            {
                paddings = ((documentObject as WelriTec.Table).TableFormat.FormatRevision.abwg() as WelriTec.Formatting.RowFormat).Paddings;
            }
            else
            {
                paddings = (documentObject as WelriTec.Table).TableFormat.Paddings;
            }
        }
        else if (documentObject is WelriTec.TableRow)
        {
            // Rows follow hasContent rather than inRevision when choosing the revision copy.
            if (hasContent)
            {
                paddings = ((documentObject as WelriTec.TableRow).RowFormat.FormatRevision.abwg() as WelriTec.Formatting.RowFormat).Paddings;
            }
            else
            {
                paddings = (documentObject as WelriTec.TableRow).RowFormat.Paddings;
            }
        }
        else if (documentObject is WelriTec.TableCell)
        {
            // Cells follow cellRevisionEnabled, and their revision object is cast to CellFormat.
            if (cellRevisionEnabled)
            {
                paddings = ((documentObject as WelriTec.TableCell).CellFormat.FormatRevision.abwg() as WelriTec.Formatting.CellFormat).Paddings;
            }
            else
            {
                paddings = (documentObject as WelriTec.TableCell).CellFormat.Paddings;
            }
        }

        // Null for any other kind of document object.
        return paddings;
    }

    /// <summary>
    /// Maps the Value attribute of the current element to a RowAlignment, with Left for every case
    /// it does not recognise.
    /// </summary>
    private WelriTec.Documents.RowAlignment ReadRowAlignment(XmlReader reader)
    {
        string value = null;
        WelriTec.Documents.RowAlignment alignment = WelriTec.Documents.RowAlignment.Left;
        // Only the attribute is read; the reader's position is not changed.
        string attribute = reader.GetAttribute(BookmarkStart.b("Value", 0), namespaceUris[BookmarkStart.b("Value", 0)]);
        if ((value = attribute) == null)
        {
            // A missing attribute gives Left.
            return alignment;
        }

        if ((value == BookmarkStart.b("left", 0)))
        {
            return WelriTec.Documents.RowAlignment.Left;
        }

        if ((value == BookmarkStart.b("right", 0)))
        {
            return WelriTec.Documents.RowAlignment.Right;
        }

        if ((value == BookmarkStart.b("center", 0)))
        {
            return WelriTec.Documents.RowAlignment.Center;
        }

        // Any other value, including a differently cased keyword, also gives Left.
        return alignment;
    }

    /// <summary>
    /// Copies the positioning attributes of the current element onto the table's format, either the
    /// live TableFormat or its revision copy.
    /// </summary>
    private void ReadTablePositioning(XmlReader reader, WelriTec.Table table)
    {
        WelriTec.Formatting.RowFormat format = null;
        // With inRevision set, values go to the RowFormat from FormatRevision.abwg() rather than
        // the live TableFormat.
        if (inRevision)
        {
            format = table.TableFormat.FormatRevision.abwg() as WelriTec.Formatting.RowFormat;
        }
        else
        {
            format = table.TableFormat;
        }

        WelriTec.Formatting.RowFormat.TablePositioning positioning = format.Positioning;
        // Each attribute is optional; a missing or empty one leaves the matching property as it
        // was.
        string value = reader.GetAttribute(BookmarkStart.b("LeftFromText", 8), namespaceUris[BookmarkStart.b("LeftFromText", 8)]);
        if (!string.IsNullOrEmpty(value))
        {
            // The number is divided by 20, so "1440" becomes 72 and "90" becomes 4.5; text that is
            // not a number makes float.Parse throw FormatException.
            positioning.DistanceFromLeft = float.Parse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 20f;
        }

        value = reader.GetAttribute(BookmarkStart.b("RightFromText", 8), namespaceUris[BookmarkStart.b("RightFromText", 8)]);
        if (!string.IsNullOrEmpty(value))
        {
            positioning.DistanceFromRight = float.Parse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 20f;
        }

        value = reader.GetAttribute(BookmarkStart.b("TopFromText", 8), namespaceUris[BookmarkStart.b("TopFromText", 8)]);
        if (!string.IsNullOrEmpty(value))
        {
            positioning.DistanceFromTop = float.Parse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 20f;
        }

        value = reader.GetAttribute(BookmarkStart.b("BottomFromText", 8), namespaceUris[BookmarkStart.b("BottomFromText", 8)]);
        if (!string.IsNullOrEmpty(value))
        {
            positioning.DistanceFromBottom = float.Parse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 20f;
        }

        // The vertical and horizontal anchors are keywords, handed to helpers that set the
        // relation enums.
        value = reader.GetAttribute(BookmarkStart.b("VertAnchor", 8), namespaceUris[BookmarkStart.b("VertAnchor", 8)]);
        if (!string.IsNullOrEmpty(value))
        {
            ApplyVerticalRelation(positioning, value);
        }

        value = reader.GetAttribute(BookmarkStart.b("HorizAnchor", 8), namespaceUris[BookmarkStart.b("HorizAnchor", 8)]);
        if (!string.IsNullOrEmpty(value))
        {
            ApplyHorizontalRelation(positioning, value);
        }

        // The X and Y spec keywords set the named positions; the numeric TblpX and TblpY below are
        // read after them.
        value = reader.GetAttribute(BookmarkStart.b("TblpXSpec", 8), namespaceUris[BookmarkStart.b("TblpXSpec", 8)]);
        if (!string.IsNullOrEmpty(value))
        {
            ApplyHorizontalPosition(positioning, value);
        }

        value = reader.GetAttribute(BookmarkStart.b("TblpYSpec", 8), namespaceUris[BookmarkStart.b("TblpYSpec", 8)]);
        if (!string.IsNullOrEmpty(value))
        {
            SetVertPositionFromName(positioning, value);
        }

        value = reader.GetAttribute(BookmarkStart.b("TblpX", 8), namespaceUris[BookmarkStart.b("TblpX", 8)]);
        if (!string.IsNullOrEmpty(value))
        {
            // Scaled by 20 like the distances, so "2880" gives 144.
            positioning.HorizPositionEx = float.Parse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 20f;
        }

        value = reader.GetAttribute(BookmarkStart.b("TblpY", 8), namespaceUris[BookmarkStart.b("TblpY", 8)]);
        if (!string.IsNullOrEmpty(value))
        {
            positioning.VertPositionEx = float.Parse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 20f;
        }
    }

    /// <summary>
    /// Reads the Overlap attribute into the table's positioning, on the live format or its revision
    /// copy as chosen by inRevision.
    /// </summary>
    private void ReadTableWrapping(XmlReader reader, WelriTec.Table table)
    {
        WelriTec.Formatting.RowFormat format = null;
        if (inRevision)
        {
            format = table.TableFormat.FormatRevision.abwg() as WelriTec.Formatting.RowFormat;
        }
        else
        {
            format = table.TableFormat;
        }

        // Nothing happens unless WrapTextAround is already true, so whatever sets that flag has to
        // run before this method.
        if (format.WrapTextAround)
        {
            string value = reader.GetAttribute(BookmarkStart.b("Overlap", 16), namespaceUris[BookmarkStart.b("Overlap", 16)]);
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            // Only "never" changes the setting, turning TableOverlap off; any other value leaves
            // TableOverlap as it was.
            if (value == BookmarkStart.b("never", 16))
            {
                format.Positioning.TableOverlap = false;
            }
        }
    }

    /// <summary>
    /// Sets VertRelationTo from an anchor keyword; the match is case-sensitive.
    /// </summary>
    private void ApplyVerticalRelation(WelriTec.Formatting.RowFormat.TablePositioning positioning, string relation)
    {
        if (relation != null)
        {
            if ((relation == BookmarkStart.b("page", 10)))
            {
                positioning.VertRelationTo = WelriTec.VerticalRelation.Page;
                return;
            }

            if ((relation == BookmarkStart.b("text", 10)))
            {
                positioning.VertRelationTo = WelriTec.VerticalRelation.Paragraph;
                return;
            }
        }

        // Null or any keyword other than the two above falls back to Margin.
        positioning.VertRelationTo = WelriTec.VerticalRelation.Margin;
    }

    /// <summary>
    /// Sets HorizRelationTo from an anchor keyword, matched case-sensitively.
    /// </summary>
    private void ApplyHorizontalRelation(WelriTec.Formatting.RowFormat.TablePositioning positioning, string relation)
    {
        if (relation != null)
        {
            if ((relation == BookmarkStart.b("margin", 16)))
            {
                positioning.HorizRelationTo = WelriTec.HorizontalRelation.Margin;
                return;
            }

            if ((relation == BookmarkStart.b("page", 16)))
            {
                positioning.HorizRelationTo = WelriTec.HorizontalRelation.Page;
                return;
            }
        }

        // Null or any unmatched keyword falls back to Column.
        positioning.HorizRelationTo = WelriTec.HorizontalRelation.Column;
    }

    /// <summary>
    /// Sets HorizPositionAbs from a keyword; position must not be null because ToLower is called on
    /// it at once.
    /// </summary>
    private void ApplyHorizontalPosition(WelriTec.Formatting.RowFormat.TablePositioning positioning, string position)
    {
        // Lower-casing makes this match case-insensitive, so "Center" and "center" both give
        // Center, unlike the relation helpers; ToLower uses the current culture.
        string value = position.ToLower();
        if ((value == BookmarkStart.b("inside", 12)))
        {
            positioning.HorizPositionAbs = WelriTec.HorizontalPosition.Inside;
            return;
        }

        if ((value == BookmarkStart.b("outside", 12)))
        {
            positioning.HorizPositionAbs = WelriTec.HorizontalPosition.Outside;
            return;
        }

        if ((value == BookmarkStart.b("center", 12)))
        {
            positioning.HorizPositionAbs = WelriTec.HorizontalPosition.Center;
            return;
        }

        if ((value == BookmarkStart.b("right", 12)))
        {
            positioning.HorizPositionAbs = WelriTec.HorizontalPosition.Right;
            return;
        }

        if ((value == BookmarkStart.b("left", 12)))
        {
            positioning.HorizPositionAbs = WelriTec.HorizontalPosition.Left;
            return;
        }

        // Any keyword not listed gives None rather than keeping the previous position.
        positioning.HorizPositionAbs = WelriTec.HorizontalPosition.None;
    }
}
