/*
 * Reads table styles, table grids and hyperlinks from Word XML into the document model, as one
 * part of the importer class. When IsInTable is set (or IsInField for rows), table and row
 * properties go to the object that FormatRevision.abui() returns instead of the live format. Grid
 * widths are stored as running positions in TableGrid or TrackTableGrid. Tables are added under
 * the body that fits their owner, and the first table inside an open field also joins that field's
 * range; RemoveChildItem takes an item out of both. Hyperlinks push a field onto the field stack,
 * add start and separator marks, and add an end mark only when their run content is read here.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Collections;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Documents;

internal partial class WordXmlImporter : IDisposable
{
    /// <summary>
    /// A null or empty style id leaves the table untouched. Inside IsInTable the id is only stored
    /// on the revision format, with no style lookup. Otherwise bxe is called only when the id maps
    /// to the name of an existing table style, but attribute 4006 keeps the raw id in every case.
    /// </summary>
    private void ReadTableStyle(XmlReader reader, Table table)
    {
        string styleId = reader.GetAttribute(WelriTec.BookmarkStart.b("", 6), attributeNames[WelriTec.BookmarkStart.b("", 6)]);
        if (string.IsNullOrEmpty(styleId))
        {
            return;
        }
        if (IsInTable)
        {
            ((RowFormat)table.TableFormat.FormatRevision.abui()).SetAttr(4006, styleId);
            return;
        }
        if (GetStyleIdMap().ContainsKey(styleId)
            && document.Styles.FindByName(GetStyleIdMap()[styleId], StyleType.TableStyle) != null)
        {
            table.bxe(GetStyleIdMap()[styleId]);
        }
        table.TableFormat.SetAttr(4006, styleId);
    }

    /// <summary>
    /// Returns null for any owner that is neither a Table nor a TableRow, and the as casts also
    /// give null when the revision object is not a RowFormat, so callers must handle null. Rows
    /// pick the revision format inside a field or a table, while tables pick it only inside a
    /// table.
    /// </summary>
    private RowFormat GetRowFormat(IDocumentObject owner)
    {
        if (owner is Table)
        {
            Table table = (Table)owner;
            if (IsInTable)
            {
                return table.TableFormat.FormatRevision.abui() as RowFormat;
            }
            return table.TableFormat;
        }
        if (owner is TableRow)
        {
            TableRow row = (TableRow)owner;
            if (IsInField || IsInTable)
            {
                return row.RowFormat.FormatRevision.abui() as RowFormat;
            }
            return row.RowFormat;
        }
        return null;
    }

    /// <summary>
    /// The reader must sit on the grid element or an XmlException is thrown. Each width is added to
    /// the last grid entry, so the list needs a seed entry before the call, and an empty list
    /// throws on grid[grid.Count - 1]. Example: with seed 0 and widths 1440 and 720 the grid
    /// becomes 0, 1440, 2160, and columnWidths gets 1440 and 720.
    /// </summary>
    private void ReadGridColumns(XmlReader reader, Table table, bool isTracked)
    {
        if (reader.LocalName != WelriTec.BookmarkStart.b("", 1))
        {
            throw new XmlException(WelriTec.BookmarkStart.b("", 1));
        }
        string elementName = reader.LocalName;
        List<float> grid = isTracked ? table.TrackTableGrid : table.TableGrid;
        ArrayList columnWidths = (ArrayList)table.TableFormat.enz(5103);
        reader.Read();
        SkipToElement(reader);
        // The loop stops at any end element or at any node named like the starting element,
        // whichever comes first.
        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != elementName)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                string name = reader.LocalName;
                if (name == WelriTec.BookmarkStart.b("", 1))
                {
                    string width = reader.GetAttribute(WelriTec.BookmarkStart.b("", 1), attributeNames[WelriTec.BookmarkStart.b("", 1)]);
                    if (!string.IsNullOrEmpty(width))
                    {
                        float previous = grid[grid.Count - 1];
                        int twips = ParseTwips(width);
                        grid.Add(twips + previous);
                        if (!isTracked)
                        {
                            // Tracked grids only add positions; the per-column width list is
                            // filled from the untracked grid alone.
                            columnWidths.Add(twips);
                        }
                    }
                }
                else if (name == WelriTec.BookmarkStart.b("", 1))
                {
                    // Seeds the tracked grid with 0 so the recursive call has a previous position
                    // to add to.
                    table.TrackTableGrid.Add(0f);
                    ReadGridColumns(reader, table, true);
                }
                reader.Read();
            }
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Always creates a new table and does not look up an existing one. Owners that are not a
    /// header/footer, footnote, comment or structure tag, null included, get the table in the
    /// document's last section.
    /// </summary>
    private ITable GetOrCreateTable(IDocumentObject owner)
    {
        ITable table;
        if (owner is HeaderFooter)
        {
            table = ((HeaderFooter)owner).AddTable();
        }
        else if (owner is Footnote)
        {
            table = ((Footnote)owner).TextBody.AddTable();
        }
        else if (owner is Comment)
        {
            table = ((Comment)owner).Body.AddTable();
        }
        else if (owner is StructureDocumentTag)
        {
            table = ((StructureDocumentTag)owner).SDTContent.AddTable();
        }
        else
        {
            table = document.LastSection.AddTable();
        }
        // Only the first table created while a field has no range yet joins that range. Later
        // tables are not added here.
        if (GetCurrentField() != null && !GetCurrentField().IsFieldRange)
        {
            GetCurrentField().IsFieldRange = true;
            AddToRange((DocumentObject)table);
        }
        return table;
    }

    /// <summary>
    /// Removes the item from the first container that holds it, checked in the same owner order as
    /// GetOrCreateTable, and then also from the current field's range if it is there.
    /// </summary>
    private void RemoveChildItem(IDocumentObject owner, IDocumentObject item)
    {
        if (owner is HeaderFooter && ((HeaderFooter)owner).Items.Contains(item))
        {
            ((HeaderFooter)owner).Items.Remove(item);
        }
        else if (owner is Footnote && ((Footnote)owner).TextBody.Items.Contains(item))
        {
            ((Footnote)owner).TextBody.Items.Remove(item);
        }
        else if (owner is Comment && ((Comment)owner).Body.Items.Contains(item))
        {
            ((Comment)owner).Body.Items.Remove(item);
        }
        else if (owner is StructureDocumentTag && ((StructureDocumentTag)owner).SDTContent.Items.Contains(item))
        {
            ((StructureDocumentTag)owner).SDTContent.Items.Remove(item);
        }
        else if (document.LastSection.Body.Items.Contains(item))
        {
            document.LastSection.Body.Items.Remove(item);
        }
        if (GetCurrentField() != null
            && GetCurrentField().IsFieldRange
            && GetCurrentField().Range.jcw().Contains(item))
        {
            GetCurrentField().Range.jcw().Remove(item);
        }
    }

    /// <summary>
    /// Assumes a current field exists; GetOrCreateTable checks that before calling.
    /// </summary>
    private void AddToRange(DocumentObject item)
    {
        GetCurrentField().Range.jcw().Add(item);
    }

    /// <summary>
    /// Nothing is created when both attributes are missing. The field is pushed before the target
    /// is resolved. When the resolved key does not match, the method returns before the field is
    /// added to the paragraph items.
    /// </summary>
    private void ReadHyperlinkField(XmlReader reader, ParagraphItemCollection items)
    {
        string target = reader.GetAttribute(WelriTec.BookmarkStart.b("", 2), attributeNames[WelriTec.BookmarkStart.b("", 2)]);
        string bookmarkName = reader.GetAttribute(WelriTec.BookmarkStart.b("", 2), attributeNames[WelriTec.BookmarkStart.b("", 2)]);
        if (target == null && bookmarkName == null)
        {
            return;
        }
        Field field = new Field(document);
        field.Type = FieldType.FieldHyperlink;
        Hyperlink hyperlink = new Hyperlink(field);
        GetFieldStack().Push(field);
        if (target != null)
        {
            DictionaryEntry entry = ResolveFieldValue(target);
            if (entry.Key == null || entry.Key.ToString() != WelriTec.BookmarkStart.b("", 2))
            {
                return;
            }
            AddParagraphItem(field, items);
            string value = (string)entry.Value;
            // A value with the bookmark prefix becomes a bookmark link with the prefix removed.
            // Any other value is wrapped into the field value, and the field code is built from
            // it.
            if (value.StartsWith(WelriTec.BookmarkStart.b("", 2)))
            {
                hyperlink.Type = HyperlinkType.Bookmark;
                hyperlink.BookmarkName = value.Replace(WelriTec.BookmarkStart.b("", 2), string.Empty);
            }
            else
            {
                field.m_fieldValue = WelriTec.BookmarkStart.b("", 2) + value.Replace(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2)) + WelriTec.BookmarkStart.b("", 2);
                field.Code = WelriTec.BookmarkStart.b("", 2) + field.m_fieldValue;
                // IsLocal is set only when ElementFlags exists, the target has an attribute entry
                // and its flag in the element flag map is false.
                if (ElementFlags != null && attributeEntries.ContainsKey(target) && !GetElementFlagMap()[target])
                {
                    field.IsLocal = true;
                }
            }
        }
        else
        {
            hyperlink.Type = HyperlinkType.Bookmark;
            hyperlink.BookmarkName = bookmarkName;
            AddParagraphItem(field, items);
        }
        // The separator is added on every path that reaches this point, whether the link is a
        // bookmark or a target.
        FieldMark separator = new FieldMark(document, FieldMarkType.FieldSeparator);
        AddParagraphItem(separator, items);
        field.Separator = separator;
        // When the current element holds the run content, it is read and the field is closed and
        // popped. Otherwise the field stays on the stack without an end mark.
        if (reader.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 2))
        {
            ReadRunContent(reader, items);
            FieldMark end = new FieldMark(document, FieldMarkType.FieldEnd);
            AddParagraphItem(end, items);
            field.End = end;
            GetFieldStack().Pop();
        }
    }

    /// <summary>
    /// Returns a default entry with a null Key when nothing is found, which ReadHyperlinkField
    /// treats as no match. The part properties are searched when the buffered text has one of the
    /// prefixes or a row is open. When only IsRowOpen holds, partName stays empty for the lookup.
    /// Otherwise attributeEntries is used.
    /// </summary>
    private DictionaryEntry ResolveFieldValue(string id)
    {
        DictionaryEntry entry = new DictionaryEntry();
        if (BufferedText.StartsWith(WelriTec.BookmarkStart.b("", 18))
            || BufferedText.StartsWith(WelriTec.BookmarkStart.b("", 18))
            || BufferedText.StartsWith(WelriTec.BookmarkStart.b("", 18))
            || IsRowOpen
            || BufferedText.StartsWith(WelriTec.BookmarkStart.b("", 18))
            || BufferedText.StartsWith(WelriTec.BookmarkStart.b("", 18)))
        {
            string partName = string.Empty;
            if (BufferedText.StartsWith(WelriTec.BookmarkStart.b("", 18))
                || BufferedText.StartsWith(WelriTec.BookmarkStart.b("", 18)))
            {
                partName = BufferedText;
            }
            else if (BufferedText.StartsWith(WelriTec.BookmarkStart.b("", 18)))
            {
                partName = WelriTec.BookmarkStart.b("", 18);
            }
            else if (BufferedText.StartsWith(WelriTec.BookmarkStart.b("", 18)))
            {
                partName = WelriTec.BookmarkStart.b("", 18);
            }
            else if (BufferedText.StartsWith(WelriTec.BookmarkStart.b("", 18)))
            {
                partName = WelriTec.BookmarkStart.b("", 18);
            }
            Dictionary<string, DictionaryEntry> entries = LoadPartProperties(partName);
            if (entries != null && entries.ContainsKey(id))
            {
                entry = entries[id];
            }
        }
        else if (attributeEntries.ContainsKey(id))
        {
            entry = attributeEntries[id];
        }
        return entry;
    }

    /// <summary>
    /// An empty element returns at once and leaves characterFormat as it is. Child elements are
    /// passed to ReadField or ReadContent until a node with the starting name is reached.
    /// </summary>
    private void ReadRunContent(XmlReader reader, ParagraphItemCollection items)
    {
        reader.MoveToElement();
        if (reader.LocalName != WelriTec.BookmarkStart.b("", 5))
        {
            throw new XmlException(WelriTec.BookmarkStart.b("", 5));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != WelriTec.BookmarkStart.b("", 5))
        {
            string name = reader.LocalName;
            if (name == WelriTec.BookmarkStart.b("", 5))
            {
                ReadField(reader, items);
            }
            else if (name == WelriTec.BookmarkStart.b("", 5))
            {
                ReadContent(reader, items);
            }
            reader.Read();
            SkipToElement(reader);
        }
        // Clears the run's character format so it does not carry over to content read after this
        // element.
        characterFormat = null;
    }
}
