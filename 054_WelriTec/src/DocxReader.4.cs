/*
 * Reads table and hyperlink markup from an XmlReader into the document model. The table style and
 * grid readers write values onto a Table's format, using the revision copy of the format from
 * ParaRevise while a field is open or a revision row is being read. CreateTable and RemoveChild
 * send inserts and removals to whichever container owns the content, and keep the current field's
 * range in step. ReadHyperlinkField builds a hyperlink field, pushes it on the field stack and
 * adds a separator mark; when the reader is on the matching element, it reads the nested items and
 * closes the field with an end mark and a pop. The reading loops share one reader position: each
 * loop step calls Read and then SkipToElement before it tests the next node.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxReader : IDisposable
{
    private void ReadTableStyle(XmlReader reader, Table newTable)
    {
        string styleId = reader.GetAttribute(Name, namespaceUris[NS_W]);
        // A missing or empty style id leaves the table unchanged.
        if (string.IsNullOrEmpty(styleId))
            return;

        // While a field is open, the id is stored only on the revision copy of the row format, and
        // no style is applied.
        if (fieldOpen)
        {
            (newTable.TableFormat.FormatRevision.ParaRevise() as RowFormat).SetAttr(4006, styleId);
            return;
        }

        // The style is applied only when the id maps through StyleIds() to a name that exists as a
        // table style. Attribute 4006 is set in every case that gets this far, so an unknown id is
        // still kept.
        if (StyleIds().ContainsKey(styleId)
            && document.Styles.FindByName(StyleIds()[styleId], StyleType.TableStyle) != null)
        {
            newTable.ApplyStyle(StyleIds()[styleId]);
        }
        newTable.TableFormat.SetAttr(4006, styleId);
    }

    /// <summary>
    /// Picks the format that attribute writes should go to. Any object other than a Table or
    /// TableRow gives null, so callers must check the result.
    /// </summary>
    private RowFormat GetRowFormat(IDocumentObject format)
    {
        RowFormat result = null;
        if (format is Table)
        {
            Table table = format as Table;
            if (!fieldOpen)
                result = table.TableFormat;
            else
                result = table.TableFormat.FormatRevision.ParaRevise() as RowFormat;
        }
        else if (format is TableRow)
        {
            TableRow row = format as TableRow;
            if (inRevisionRow || fieldOpen)
                result = row.RowFormat.FormatRevision.ParaRevise() as RowFormat;
            else
                result = row.RowFormat;
        }
        return result;
    }

    /// <summary>
    /// Grid entries are running totals. For example, a grid of [0] with widths 100 and 200 becomes
    /// [0, 100, 300], and col gets 100 and 200. The grid must be non-empty, because the last entry
    /// is read before each add.
    /// </summary>
    private void ReadTableGrid(XmlReader reader, Table newTable, bool inTr)
    {
        if (reader.LocalName != Name)
            throw new XmlException(Name);

        string tagName = reader.LocalName;
        List<float> grid = inTr ? newTable.TrackTableGrid : newTable.TableGrid;
        // The column width list in attribute 5103 is filled only from the main grid, not from the
        // tracked one.
        ArrayList col = (ArrayList)newTable.TableFormat.GetAttr(5103);
        reader.Read();
        SkipToElement(reader);

        // The loop stops at the first end element, or at any node whose local name equals the
        // start element's name.
        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != tagName)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName == NS_W)
                {
                    string wunit = reader.GetAttribute(Name, namespaceUris[NS_W]);
                    if (!string.IsNullOrEmpty(wunit))
                    {
                        float last = grid[grid.Count - 1];
                        int w = ParseGridWidth(wunit);
                        grid.Add(w + last);
                        if (!inTr)
                            col.Add(w);
                    }
                }
                else if (localName == NS_R)
                {
                    // Adding a 0 seed gives the tracked grid a last entry, so the recursive call
                    // adds its totals starting from zero.
                    newTable.TrackTableGrid.Add(0f);
                    ReadTableGrid(reader, newTable, true);
                }
            }
            reader.Read();
            SkipToElement(reader);
        }
    }

    private ITable CreateTable(IDocumentObject get)
    {
        ITable newTable = null;
        if (get is HeaderFooter)
            newTable = (get as HeaderFooter).AddTable();
        else if (get is Footnote)
            newTable = (get as Footnote).TextBody.AddTable();
        else if (get is Comment)
            newTable = (get as Comment).Body.AddTable();
        else if (get is StructureDocumentTag)
            newTable = (get as StructureDocumentTag).SDTContent.AddTable();
        else
            newTable = document.LastSection.AddTable();

        // Only the first table created while the current field's range is not yet flagged goes
        // into that range, because the flag is set here.
        if (CurrentField() != null && !CurrentField().IsFieldRange)
        {
            CurrentField().IsFieldRange = true;
            AddToFieldRange(newTable as Table);
        }
        return newTable;
    }

    private void RemoveChild(IDocumentObject owner, IDocumentObject child)
    {
        // Each condition tests both the owner type and whether it contains the child. If an owner
        // of a matching type lacks the child, the later branches are still tried, ending with the
        // last section's body.
        if (owner is HeaderFooter && (owner as HeaderFooter).Items.Contains(child))
            (owner as HeaderFooter).Items.Remove(child);
        else if (owner is Footnote && (owner as Footnote).TextBody.Items.Contains(child))
            (owner as Footnote).TextBody.Items.Remove(child);
        else if (owner is Comment && (owner as Comment).Body.Items.Contains(child))
            (owner as Comment).Body.Items.Remove(child);
        else if (owner is StructureDocumentTag && (owner as StructureDocumentTag).SDTContent.Items.Contains(child))
            (owner as StructureDocumentTag).SDTContent.Items.Remove(child);
        else if (document.LastSection.Body.Items.Contains(child))
            document.LastSection.Body.Items.Remove(child);

        // The child is also taken out of the current field's range, so the range does not keep a
        // removed item.
        if (CurrentField() != null
            && CurrentField().IsFieldRange
            && CurrentField().Range.GetItems().Contains(child))
        {
            CurrentField().Range.GetItems().Remove(child);
        }
    }

    /// <summary>
    /// CurrentField() must be non-null here.
    /// </summary>
    private void AddToFieldRange(DocumentObject item)
    {
        CurrentField().Range.GetItems().Add(item);
    }

    private void ReadHyperlinkField(XmlReader reader, ParagraphItemCollection paraItems)
    {
        Field fieldHyperlink = null;
        WelriTec.Hyperlink hyp = null;
        DictionaryEntry entry = default(DictionaryEntry);

        string rId = reader.GetAttribute(Name, namespaceUris[NS_R]);
        string anchor = reader.GetAttribute(Name, namespaceUris[NS_W]);

        // With neither attribute present, no field is created.
        if (rId == null && anchor == null)
            return;

        fieldHyperlink = new Field(document);
        fieldHyperlink.Type = FieldType.FieldHyperlink;
        hyp = new WelriTec.Hyperlink(fieldHyperlink);
        FieldStack().Push(fieldHyperlink);

        if (rId != null)
        {
            entry = LookupEntry(rId);
            // A default entry with a null Key, or an entry with a key that does not match, counts
            // as a miss, and the field is never added to paraItems.
            if (entry.Key == null || entry.Key.ToString() != NS_R)
                return;

            AddItem(fieldHyperlink, paraItems);
            string uri = (string)entry.Value;

            // A value that starts with the prefix becomes a bookmark target with the prefix
            // stripped. Any other value becomes the field value and the field code.
            if (uri.StartsWith(NS_R))
            {
                hyp.Type = HyperlinkType.Bookmark;
                hyp.BookmarkName = uri.Replace(NS_R, string.Empty);
            }
            else
            {
                fieldHyperlink.m_fieldValue = NS_R + uri.Replace(NS_R, NS_R) + NS_R;
                fieldHyperlink.Code = NS_R + fieldHyperlink.m_fieldValue;
                // IsLocal is set only when the flags map exists, rId is in entries, and its flag
                // is false.
                if (boolFlags != null && this.entries.ContainsKey(rId) && !Flags()[rId])
                {
                    fieldHyperlink.IsLocal = true;
                }
            }
        }
        else
        {
            hyp.Type = HyperlinkType.Bookmark;
            hyp.BookmarkName = anchor;
            AddItem(fieldHyperlink, paraItems);
        }

        FieldMark fieldMarkSeparate = new FieldMark(document, FieldMarkType.FieldSeparator);
        AddItem(fieldMarkSeparate, paraItems);
        fieldHyperlink.Separator = fieldMarkSeparate;

        // The end mark and the pop happen only when the lower-cased local name matches. Otherwise
        // the field is left open on the stack with no end mark added here.
        if (reader.LocalName.ToLower() == NS_W)
        {
            ReadParagraphItems2(reader, paraItems);

            FieldMark fieldMarkEnd = new FieldMark(document, FieldMarkType.FieldEnd);
            AddItem(fieldMarkEnd, paraItems);
            fieldHyperlink.End = fieldMarkEnd;
            FieldStack().Pop();
        }
    }

    private DictionaryEntry LookupEntry(string rId)
    {
        DictionaryEntry entry = default(DictionaryEntry);

        // When none of these conditions holds, the reader's own entries are used. Otherwise the
        // entries are loaded by the reference id chosen below.
        bool usePart = ValuePrefix.StartsWith(NS_R)
            || ValuePrefix.StartsWith(NS_R)
            || ValuePrefix.StartsWith(NS_R)
            || trimWhitespace
            || ValuePrefix.StartsWith(NS_R)
            || ValuePrefix.StartsWith(NS_R);

        if (!usePart)
        {
            if (this.entries.ContainsKey(rId))
                entry = this.entries[rId];
            return entry;
        }

        // refId stays empty if no prefix branch matches, for example when only trimWhitespace is
        // true.
        string refId = string.Empty;
        if (ValuePrefix.StartsWith(NS_R) || ValuePrefix.StartsWith(NS_R))
            refId = ValuePrefix;
        else if (ValuePrefix.StartsWith(NS_R))
            refId = NS_R;
        else if (ValuePrefix.StartsWith(NS_R))
            refId = NS_R;
        else if (ValuePrefix.StartsWith(NS_R))
            refId = NS_R;

        Dictionary<string, DictionaryEntry> entries = LoadEntries(refId);
        if (entries != null && entries.ContainsKey(rId))
            entry = entries[rId];

        return entry;
    }

    private void ReadParagraphItems2(XmlReader reader, ParagraphItemCollection paraItems)
    {
        // MoveToElement brings the reader back from any attribute to the element, so the name test
        // sees the element.
        reader.MoveToElement();
        if (reader.LocalName != NS_W)
            throw new XmlException(NS_W);

        // An empty element returns before characterFormat is reset.
        if (reader.IsEmptyElement)
            return;

        reader.Read();
        SkipToElement(reader);

        // Nodes with other names are skipped until a node with the closing name is reached.
        while (reader.LocalName != NS_W)
        {
            string localName = reader.LocalName;
            if (localName == Name)
                ReadInlineItem(reader, paraItems);
            else if (localName == NS_R)
                ReadRunItem(reader, paraItems);

            reader.Read();
            SkipToElement(reader);
        }

        // The character format is cleared after the items are read, so later runs do not inherit
        // it.
        characterFormat = null;
    }
}
