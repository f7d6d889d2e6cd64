internal partial class sprố : System.IDisposable
{
    /// <summary>
    /// Writes one element carrying a single attribute, set through the prefix, local-name and
    /// namespace overload, whose value is the table's TableDescription; nothing is checked first,
    /// so the element is written on every call.
    /// </summary>
    private void WriteTableDescription(WelriTec.Table A_0)
    {
        int stringKey = 14;

        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), A_0.TableDescription);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes up to two revision marks: one for the owning table, then one for the row itself. Each
    /// WriteElementWithAuthor call is closed at once by WriteEndElement, so that helper must leave
    /// exactly one element open.
    /// </summary>
    private void WriteRowRevision(WelriTec.Formatting.RowFormat A_0)
    {
        int stringKey = 15;

        // The table mark is written only when the row format is attached to a row, and that row to
        // a table; a detached format skips straight to the row check.
        if (A_0.OwnerRow != null && A_0.OwnerRow.OwnerTable != null)
        {
            WelriTec.Table table = A_0.OwnerRow.OwnerTable;
            // The delete flag is tested before the insert flag, so a table carrying both writes
            // only the delete mark.
            if (table.IsDeleteRevision)
            {
                WriteElementWithAuthor(WelriTec.BookmarkStart.b("", stringKey));
                xmlWriter.WriteEndElement();
            }
            else if (table.IsInsertRevision)
            {
                WriteElementWithAuthor(WelriTec.BookmarkStart.b("", stringKey));
                xmlWriter.WriteEndElement();
            }
        }

        // OwnerBase is cast separately from OwnerRow, so the row mark depends on what OwnerBase
        // holds; a non-row owner gives null and no row mark.
        WelriTec.TableRow row = A_0.OwnerBase as WelriTec.TableRow;
        if (row != null)
        {
            // The early return after a delete mark means a row flagged both deleted and inserted
            // gets only the delete mark, as with the table.
            if (row.IsDeleteRevision)
            {
                WriteElementWithAuthor(WelriTec.BookmarkStart.b("", stringKey));
                xmlWriter.WriteEndElement();
                return;
            }
            if (row.IsInsertRevision)
            {
                WriteElementWithAuthor(WelriTec.BookmarkStart.b("", stringKey));
                xmlWriter.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// The wrapper element is written when the paddings differ from their defaults, or when format
    /// key 3 is set even though the values are default; otherwise no padding output appears at all.
    /// </summary>
    private void WriteRowPaddings(WelriTec.Formatting.RowFormat A_0)
    {
        int stringKey = 1;

        // An empty wrapper is possible: if this passes but every side fails its own test in
        // WritePaddingValues, only the open and close tags are written.
        if (!A_0.Paddings.IsDefault || A_0.HasValue(3))
        {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            WritePaddingValues(A_0.Paddings);
            xmlWriter.WriteEndElement();
        }
    }

    /// <summary>
    /// Emits one child per side in the order Top, Left, Bottom, Right. Each side needs both a
    /// non-negative value and its own key (2, 1, 3, 4 respectively), so a negative value suppresses
    /// the side and zero is still written.
    /// </summary>
    private void WritePaddingValues(WelriTec.Formatting.Paddings A_0)
    {
        int stringKey = 15;

        // Values are scaled by 20 before formatting; for example, a Top of 5.5 passes 110 to
        // FormatWholeNumber.
        if (A_0.Top >= 0f && A_0.HasKey(2))
        {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), FormatWholeNumber(A_0.Top * 20f));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            xmlWriter.WriteEndElement();
        }

        if (A_0.Left >= 0f && A_0.HasKey(1))
        {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), FormatWholeNumber(A_0.Left * 20f));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            xmlWriter.WriteEndElement();
        }

        if (A_0.Bottom >= 0f && A_0.HasKey(3))
        {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), FormatWholeNumber(A_0.Bottom * 20f));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            xmlWriter.WriteEndElement();
        }

        if (A_0.Right >= 0f && A_0.HasKey(4))
        {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), FormatWholeNumber(A_0.Right * 20f));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            xmlWriter.WriteEndElement();
        }
    }

    /// <summary>
    /// Shading is written only when format key 108 or 110 is present; the element then always
    /// carries both a colour attribute and a texture attribute.
    /// </summary>
    private void WriteShading(WelriTec.Formatting.RowFormat A_0)
    {
        int stringKey = 5;

        if (A_0.HasValue(108) || A_0.HasValue(110))
        {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            // An empty BackColor writes a fixed string in place of a hex colour, because
            // ColorToHexString is given only non-empty colours.
            if (A_0.BackColor == System.Drawing.Color.Empty)
            {
                xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            }
            else
            {
                xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), ColorToHexString(A_0.BackColor));
            }
            string textureName = GetTextureName(A_0.TextureStyle);
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), textureName);
            xmlWriter.WriteEndElement();
        }
    }

    /// <summary>
    /// The wrapper element is always written, even when no border is set; the content comes from
    /// the WriteBorders overload, which takes the border collection and the value 8.
    /// </summary>
    private void WriteBorders(WelriTec.Formatting.RowFormat A_0)
    {
        int stringKey = 14;

        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
        WriteBorders(A_0.Borders, 8);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// A RowIndent of float.MinValue acts as "not set" and writes nothing. Any other value produces
    /// one element whose value is rounded to an integer after scaling by 20.
    /// </summary>
    private void WriteRowIndent(WelriTec.Formatting.RowFormat A_0)
    {
        int stringKey = 9;

        if (A_0.RowIndent == float.MinValue)
        {
            return;
        }

        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
        int indent;
        // When key 107 is absent and RowIndent is zero, LeftIndent is used instead; for example, a
        // LeftIndent of 3.6 gives Math.Round(72) = 72. A RowIndent of zero with key 107 set writes
        // 0.
        if (!A_0.HasKey(107) && A_0.RowIndent == 0f)
        {
            indent = (int)System.Math.Round(A_0.LeftIndent * 20f);
        }
        else
        {
            indent = (int)System.Math.Round(A_0.RowIndent * 20f);
        }
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), indent.ToString());
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Cell spacing is written for zero and positive values only; a negative value writes no
    /// element, and 2.5 would pass 50 to FormatWholeNumber.
    /// </summary>
    private void WriteCellSpacing(WelriTec.Formatting.RowFormat A_0)
    {
        int stringKey = 13;

        if (A_0.CellSpacing >= 0f)
        {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), FormatWholeNumber(A_0.CellSpacing * 20f));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            xmlWriter.WriteEndElement();
        }
    }

    /// <summary>
    /// A_1 may be null, which skips only the width step. The layout element is written only for
    /// Fixed, so any other LayoutType leaves no output.
    /// </summary>
    private void WriteTableLayout(WelriTec.Formatting.RowFormat A_0, WelriTec.Table A_1)
    {
        int stringKey = 13;

        // For a table without DocxTableFormat formatting whose preferred width reports Percentage,
        // ᜂ() is called on that width before any layout is written, and its result is not used.
        if (A_1 != null && !A_1.DocxTableFormat.HasFormat && A_1.PreferredTableWidth.ᜃ() == WelriTec.FtsWidth.Percentage)
        {
            A_1.PreferredTableWidth.ᜂ();
        }

        if (A_0.LayoutType == WelriTec.LayoutType.Fixed)
        {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            xmlWriter.WriteEndElement();
        }
    }
}
