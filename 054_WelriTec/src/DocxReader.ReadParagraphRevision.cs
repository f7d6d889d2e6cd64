/*
 * Reads revision-tracked paragraph and border markup from an XmlReader into the document model.
 * ReadParagraphRevision attaches an empty revision format to a paragraph format, and to the owning
 * paragraph's or style's list format, then fills it by reading the nested properties.
 * ApplyRevisionMarks tags an item with the innermost pending insertion or deletion from
 * revisionStack. ReadBorders picks which Borders object to fill from the owner's type and the
 * reader's revision flags, and ReadBorderSides dispatches each child element to one border side.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// Maps "right" to LeftToRight and "center" to RightToLeft; null and every other value fall
    /// through to LeftToRight.
    /// </summary>
    private ReadingOrder ParseOnOff(string value)
    {
        string text = value;
        if (text != null)
        {
            // The loop runs at most once: it either returns for "right" or breaks to the "center"
            // check.
            while (true)
            {
                if (text != "right")
                {
                    break;
                }
                return ReadingOrder.LeftToRight;
            }
            if (text == "center")
            {
                return ReadingOrder.RightToLeft;
            }
        }
        return ReadingOrder.LeftToRight;
    }

    private void ReadParagraphRevision(XmlReader reader, ParagraphFormat format)
    {
        // The live format is flagged as changed before any parsing, so it counts as revised even
        // when the element is empty.
        format.IsChangedFormat = true;
        ParagraphFormat revisionFormat = new ParagraphFormat(this.document);
        string author = reader.GetAttribute("", this.namespaceUris[""]);
        // Author and date are read once and shared by the paragraph revision and the list revision
        // below, so both carry the same stamp.
        DateTime date = ValueConverter.aden(reader.GetAttribute("", this.namespaceUris[""]));
        FormatRevision2 revision = new FormatRevision2(revisionFormat, author, date);
        format.FormatRevision = revision;
        ListFormat listFormat = null;
        // Only a Paragraph or ParagraphStyle owner gets a list-format revision; for any other
        // owner listFormat stays null and no list revision is created.
        if (format.OwnerBase is Paragraph)
        {
            Paragraph paragraph = format.OwnerBase as Paragraph;
            listFormat = new ListFormat(paragraph);
            paragraph.ListFormat.IsChangedFormat = true;
            paragraph.ListFormat.FormatRevision = new FormatRevision2(listFormat, author, date);
        }
        else if (format.OwnerBase is ParagraphStyle)
        {
            ParagraphStyle style = format.OwnerBase as ParagraphStyle;
            listFormat = new ListFormat(this.document, style);
            style.ListFormat.IsChangedFormat = true;
            style.ListFormat.FormatRevision = new FormatRevision2(listFormat, author, date);
        }
        // The owner is set before the nested properties are read, so reads that inspect the
        // revision format's owner already see it.
        revisionFormat.SetOwner(format.OwnerBase);
        // A self-closing element leaves the revision attached but with no properties read into it.
        if (reader.IsEmptyElement)
        {
            return;
        }
        this.SkipWhitespace(reader);
        // Nested properties go into revisionFormat, not into the live format.
        this.ReadParagraphFormat(reader, revisionFormat);
    }

    /// <summary>
    /// Only the top of revisionStack counts: inside nested revisions the innermost one wins. A null
    /// or empty stack, or a type other than deletion or insertion, leaves the item unmarked.
    /// </summary>
    private void ApplyRevisionMarks(ParagraphBase item)
    {
        if (this.revisionStack == null || this.revisionStack.Count <= 0)
        {
            return;
        }
        if (this.revisionStack.Peek().RevisionType == WelriTec.Formatting.Revisions.EditRevisionType.Deletion)
        {
            item.CharacterFormat.IsDeleteRevision = true;
            item.CharacterFormat.DeleteRevision = this.revisionStack.Peek();
            return;
        }
        if (this.revisionStack.Peek().RevisionType == WelriTec.Formatting.Revisions.EditRevisionType.Insertion)
        {
            item.CharacterFormat.IsInsertRevision = true;
            item.CharacterFormat.InsertRevision = this.revisionStack.Peek();
        }
    }

    /// <summary>
    /// Tables and paragraphs switch to the revision's borders based on formatRevisionEnabled and
    /// IsChangedFormat. Rows switch if either the row or the format flag is set, cells on
    /// cellRevisionEnabled, and sections on inHeaderFooter.
    /// </summary>
    private void ReadBorders(XmlReader reader, IDocumentObject owner)
    {
        Borders borders = null;
        if (owner is Table)
        {
            Table table = owner as Table;
            if (!this.formatRevisionEnabled)
            {
                borders = table.TableFormat.Borders;
            }
            else
            {
                borders = (table.TableFormat.FormatRevision.GetAttributes() as RowFormat).Borders;
            }
        }
        else if (owner is TableRow)
        {
            TableRow row = owner as TableRow;
            if (this.rowRevisionEnabled || this.formatRevisionEnabled)
            {
                borders = (row.RowFormat.FormatRevision.GetAttributes() as RowFormat).Borders;
            }
            else
            {
                borders = row.RowFormat.Borders;
            }
        }
        else if (owner is TableCell)
        {
            TableCell cell = owner as TableCell;
            if (!this.cellRevisionEnabled)
            {
                borders = cell.CellFormat.Borders;
            }
            else
            {
                borders = (cell.CellFormat.FormatRevision.GetAttributes() as CellFormat).Borders;
            }
        }
        else if (owner is Section)
        {
            Section section = owner as Section;
            if (!this.inHeaderFooter)
            {
                borders = section.PageSetup.Borders;
            }
            else
            {
                borders = (section.SectPr.FormatRevision.GetAttributes() as SectionProperties).GetPageBorders();
            }
        }
        else if (owner is Paragraph)
        {
            Paragraph paragraph = owner as Paragraph;
            if (!paragraph.Format.IsChangedFormat)
            {
                borders = paragraph.Format.Borders;
            }
            else
            {
                borders = (paragraph.Format.FormatRevision.GetAttributes() as ParagraphFormat).Borders;
            }
        }
        // An owner of any other type leaves borders null, so the element is not passed to the
        // three-argument overload.
        if (borders != null)
        {
            this.ReadBorders(reader, borders, owner);
        }
    }

    /// <summary>
    /// The start element's local name is kept so the loop can stop at the matching closing node.
    /// Names are tested in order and the first match wins; unmatched child elements are passed
    /// over.
    /// </summary>
    private void ReadBorderSides(XmlReader reader, Borders borders)
    {
        if (borders == null)
        {
            throw new ArgumentException("");
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string localName = reader.LocalName;
        reader.Read();
        this.SkipWhitespace(reader);
        // Each pass moves forward one node and skips whitespace. The loop ends at the closing tag
        // or at end of input.
        while (reader.LocalName != localName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == "")
                {
                    this.ReadBorder(reader, borders.Top);
                }
                else if (name == "")
                {
                    this.ReadBorder(reader, borders.Left);
                }
                else if (name == "")
                {
                    this.ReadBorder(reader, borders.Bottom);
                }
                else if (name == "")
                {
                    this.ReadBorder(reader, borders.Right);
                }
                else if (name == "" || name == "")
                {
                    this.ReadBorder(reader, borders.Horizontal);
                }
                else if (name == "" || name == "")
                {
                    this.ReadBorder(reader, borders.Vertical);
                }
                else if (name == "")
                {
                    this.ReadBorder(reader, borders.DiagonalDown);
                }
                else if (name == "")
                {
                    this.ReadBorder(reader, borders.DiagonalUp);
                }
            }
            reader.Read();
            this.SkipWhitespace(reader);
        }
    }
}
