/*
 * Builds table formatting, table grids, table placement and hyperlink fields from a
 * word-processing XML stream into the document model. The Parse methods read attributes from the
 * reader's current element and write the mapped values into a RowFormat or Table. The isHidden
 * flag chooses whether table-level results go to the table's DocxTableFormat or its
 * TrackTblFormat. GetTable and RemoveFromParent add a table to, and take an item out of, the
 * container being read, and they keep the current field's range in step with that container.
 * ParseHyperlinkField pushes a new field onto FieldStack and pops it only when it also reads the
 * hyperlink's content and end mark.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec.Documents;
using System.Drawing;
using System.Collections;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

using WelriTec;

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Maps a vertical position keyword to VerticalPosition by exact, case-sensitive string
    /// comparison; the first match wins, and any unmatched value, null included, yields
    /// VerticalPosition.None rather than leaving the old value.
    /// </summary>
    private void ParseVertPosition(RowFormat.TablePositioning A_0 , string A_1)
    {
        if(A_1 == ColumnCollection.b("", 16))
        {
            A_0.VertPositionAbs = VerticalPosition.Inside;
        }
        else if(A_1 == ColumnCollection.b("", 16))
        {
            A_0.VertPositionAbs = VerticalPosition.Outside;
        }
        else if(A_1 == ColumnCollection.b("", 16))
        {
            A_0.VertPositionAbs = VerticalPosition.Center;
        }
        else if(A_1 == ColumnCollection.b("", 16))
        {
            A_0.VertPositionAbs = VerticalPosition.Bottom;
        }
        else if(A_1 == ColumnCollection.b("", 16))
        {
            A_0.VertPositionAbs = VerticalPosition.Top;
        }
        else
        {
            A_0.VertPositionAbs = VerticalPosition.None;
        }
    }

    /// <summary>
    /// Reads two attributes: the texture is applied first, then the colour, where one reserved
    /// value clears BackColor to Color.Empty and any other goes through ParseColor2; a missing
    /// attribute leaves that property unchanged.
    /// </summary>
    private void ParseRowShading(XmlReader A_0 , RowFormat A_1)
    {
        string l_str_attr1 = A_0.GetAttribute(ColumnCollection.b("", 14),this.attributeDefaults[ColumnCollection.b("", 14)]);
        string l_str_attr2 = A_0.GetAttribute(ColumnCollection.b("", 14),this.attributeDefaults[ColumnCollection.b("", 14)]);
        if(l_str_attr2 != null)
        {
            A_1.TextureStyle = GetTextureStyle(l_str_attr2);
        }
        if(l_str_attr1 != null)
        {
            if(l_str_attr1 == ColumnCollection.b("", 14))
            {
                A_1.BackColor = Color.Empty;
            }
            else
            {
                A_1.BackColor = ParseColor2(l_str_attr1);
            }
        }
    }

    /// <summary>
    /// Two keywords map to AutoFit and one to Fixed; any other value, or a missing attribute,
    /// leaves LayoutType as it was.
    /// </summary>
    private void ParseRowLayout(XmlReader A_0 , RowFormat A_1)
    {
        string l_str_attr1 = A_0.GetAttribute(ColumnCollection.b("", 13),this.attributeDefaults[ColumnCollection.b("", 13)]);
        if(l_str_attr1 == ColumnCollection.b("", 13) || l_str_attr1 == ColumnCollection.b("", 13))
        {
            A_1.LayoutType = LayoutType.AutoFit;
        }
        else if(l_str_attr1 == ColumnCollection.b("", 13))
        {
            A_1.LayoutType = LayoutType.Fixed;
        }
    }

    /// <summary>
    /// Applies a style through ᜀ only when the attribute is non-empty, is a key in StyleNameIds,
    /// and names an existing table style; the raw attribute is still stored as StyleName in every
    /// case, even when it is null or unknown.
    /// </summary>
    private void ParseTableStyle(XmlReader A_0 , Table A_1)
    {
        string l_str_attr1 = A_0.GetAttribute(ColumnCollection.b("", 4),this.attributeDefaults[ColumnCollection.b("", 4)]);
        if(!string.IsNullOrEmpty(l_str_attr1)
            && StyleNameIds().ContainsKey(l_str_attr1)
            && this.document.Styles.FindByName(StyleNameIds()[l_str_attr1] , StyleType.TableStyle) != null)
        {
            A_1.ᜀ(StyleNameIds()[l_str_attr1]);
        }
        if(!this.isHidden)
        {
            A_1.DocxTableFormat.StyleName = l_str_attr1;
        }
        else
        {
            A_1.TrackTblFormat.StyleName = l_str_attr1;
        }
    }

    /// <summary>
    /// Returns the formatting target for the object: for a table, the Format of DocxTableFormat or
    /// TrackTblFormat chosen by isHidden; for a row, TrackRowFormat when isInTable is set and
    /// RowFormat otherwise; any other object gives null.
    /// </summary>
    private RowFormat GetRowFormat(IDocumentObject A_0)
    {
        RowFormat l_ow_result = null;
        Table l_tbl = null;
        if(A_0 is WelriTec.Table)
        {
            l_tbl = A_0 as WelriTec.Table;
            if(!this.isHidden)
            {
                l_ow_result = l_tbl.DocxTableFormat.Format;
            }
            else
            {
                l_ow_result = l_tbl.TrackTblFormat.Format;
            }
        }
        else if(A_0 is WelriTec.TableRow)
        {
            l_tbl = (A_0 as TableRow).OwnerTable;
            if(this.isInTable)
            {
                l_ow_result = (A_0 as TableRow).TrackRowFormat;
            }
            else
            {
                l_ow_result = (A_0 as TableRow).RowFormat;
            }
        }
        return l_ow_result;
    }

    /// <summary>
    /// Accepts only the two grid element names and throws XmlException on any other; A_2 selects
    /// the tracked grid, which the nested call uses.
    /// </summary>
    private void ParseTableGrid(XmlReader A_0 , Table A_1 , bool A_2)
    {
        if(A_0.LocalName != ColumnCollection.b("", 2) && A_0.LocalName != ColumnCollection.b("", 2))
        {
            throw new XmlException(ColumnCollection.b("", 2));
        }
        string l_str_name = A_0.LocalName;
        // Grid entries are cumulative column edges, so the list must already hold a starting
        // entry: with [0] and widths 100 then 200, it becomes [0, 100, 300].
        List<float> l_grid = A_2 ? A_1.TrackTableGrid : A_1.TableGrid;
        // Raw integer widths are collected alongside the cumulative edges; int.Parse throws on a
        // value that carries a fraction even though float.Parse accepts it.
        ArrayList l_arrayList = (ArrayList)A_1.TableFormat.ᜁ(5103);
        A_0.Read();
        SkipToElement(A_0);
        // The comparison reads as (LocalName == name) == false, so the loop stops at the first end
        // element or at any node whose name matches the grid element.
        while(A_0.NodeType != XmlNodeType.EndElement && A_0.LocalName == l_str_name == false)
        {
            if(A_0.NodeType == XmlNodeType.Element)
            {
                string l_str_localName = A_0.LocalName;
                if(l_str_localName == ColumnCollection.b("", 2))
                {
                    string l_str_val = A_0.GetAttribute(ColumnCollection.b("", 2),this.attributeDefaults[ColumnCollection.b("", 2)]);
                    if(!string.IsNullOrEmpty(l_str_val))
                    {
                        float l_flt_lengthSoFar = l_grid[l_grid.Count - 1];
                        l_grid.Add(float.Parse(l_str_val) + l_flt_lengthSoFar);
                        l_arrayList.Add(int.Parse(l_str_val));
                    }
                }
                else if(l_str_localName == ColumnCollection.b("", 2))
                {
                    // Seeds the tracked grid with a 0 start edge before recursing, so that its
                    // first width has an entry to add onto.
                    A_1.TrackTableGrid.Add(0f);
                    ParseTableGrid(A_0 , A_1 , true);
                }
            }
            // Advances past each child, including the nested grid whose own loop stopped on its
            // end element.
            A_0.Read();
            SkipToElement(A_0);
        }
    }

    /// <summary>
    /// Creates the table inside the container matching the object's type, falling back to the
    /// document's last section for any other object.
    /// </summary>
    private ITable GetTable(IDocumentObject A_0)
    {
        ITable l_ilisView = null;
        if(A_0 is WelriTec.HeaderFooter)
        {
            l_ilisView = (A_0 as WelriTec.HeaderFooter).AddTable();
        }
        else
        {
            if(A_0 is WelriTec.Documents.StructureDocumentTag)
            {
                l_ilisView = (A_0 as WelriTec.Documents.StructureDocumentTag).SDTContent.AddTable();
            }
            else if(A_0 is WelriTec.Fields.Footnote)
            {
                l_ilisView = (A_0 as WelriTec.Fields.Footnote).TextBody.AddTable();
            }
            else if(A_0 is WelriTec.Fields.Comment)
            {
                l_ilisView = (A_0 as WelriTec.Fields.Comment).Body.AddTable();
            }
            else
            {
                l_ilisView = this.document.LastSection.AddTable();
            }
        }
        // Only the first table created while a field is open turns that field into a range and
        // joins it; later tables are not appended here.
        if(this.CurrentField() != null && !this.CurrentField().IsFieldRange)
        {
            this.CurrentField().IsFieldRange = true;
            this.AppendToRange(l_ilisView as Table);
        }
        return l_ilisView;
    }

    /// <summary>
    /// Only the first container whose item list holds A_1 loses it, with the last section's body as
    /// the fallback; the open field's range is then purged separately.
    /// </summary>
    private void RemoveFromParent(IDocumentObject A_0 , IDocumentObject A_1)
    {
        if(A_0 is WelriTec.HeaderFooter && (A_0 as WelriTec.HeaderFooter).Items.Contains(A_1))
        {
            (A_0 as WelriTec.HeaderFooter).Items.Remove(A_1);
        }
        else if(A_0 is WelriTec.Documents.StructureDocumentTag && (A_0 as WelriTec.Documents.StructureDocumentTag).SDTContent.Items.Contains(A_1))
        {
            (A_0 as WelriTec.Documents.StructureDocumentTag).SDTContent.Items.Remove(A_1);
        }
        else if(A_0 is WelriTec.Fields.Footnote && (A_0 as WelriTec.Fields.Footnote).TextBody.Items.Contains(A_1))
        {
            (A_0 as WelriTec.Fields.Footnote).TextBody.Items.Remove(A_1);
        }
        else if(A_0 is WelriTec.Fields.Comment && (A_0 as WelriTec.Fields.Comment).Body.Items.Contains(A_1))
        {
            (A_0 as WelriTec.Fields.Comment).Body.Items.Remove(A_1);
        }
        else if(this.document.LastSection.Body.Items.Contains(A_1))
        {
            this.document.LastSection.Body.Items.Remove(A_1);
        }
        if(this.CurrentField() != null)
        {
            if(this.CurrentField().IsFieldRange && this.CurrentField().Range.ᜅ().Contains(A_1))
            {
                this.CurrentField().Range.ᜅ().Remove(A_1);
            }
        }
    }

    /// <summary>
    /// Expects CurrentField to be non-null; GetTable checks this before calling.
    /// </summary>
    private void AppendToRange(DocumentObject A_0)
    {
        this.CurrentField().Range.ᜅ().Add(A_0);
    }

    /// <summary>
    /// When both attributes are missing, nothing is created and FieldStack is untouched.
    /// </summary>
    private void ParseHyperlinkField(XmlReader A_0 , ParagraphItemCollection A_1)
    {
        string l_str_href = A_0.GetAttribute(ColumnCollection.b("", 2),this.attributeDefaults[ColumnCollection.b("", 2)]);
        string l_str_anchor = A_0.GetAttribute(ColumnCollection.b("", 2),this.attributeDefaults[ColumnCollection.b("", 2)]);
        if(l_str_href == null && l_str_anchor == null)
        {
            return;
        }
        Field field = new Field(this.document);
        field.Type = FieldType.FieldHyperlink;
        Hyperlink hyperlink = new Hyperlink(field);
        // The field is pushed before the lookup, so the early return below leaves it on the stack
        // without adding it to the paragraph.
        this.FieldStack().Push(field);
        if(l_str_href != null)
        {
            DictionaryEntry entry = LookupEntry(l_str_href);
            // Only an entry whose key equals one specific relationship kind is turned into a
            // hyperlink.
            if(entry.Key == null || entry.Key.ToString() != ColumnCollection.b("", 2))
            {
                return;
            }
            AddItem(field , A_1);
            string str = (string)entry.Value;
            // A value with the bookmark prefix becomes a bookmark link with that prefix removed;
            // any other value is substituted, wrapped and stored both as the field value and, with
            // a leading prefix, as the field code.
            if(str.StartsWith(ColumnCollection.b("", 2)))
            {
                hyperlink.Type = HyperlinkType.Bookmark;
                hyperlink.BookmarkName = str.Replace(ColumnCollection.b("", 2),string.Empty);
            }
            else
            {
                field.m_fieldValue = ColumnCollection.b("", 2) + str.Replace(ColumnCollection.b("", 2),ColumnCollection.b("", 2)) + ColumnCollection.b("", 2);
                field.Code = ColumnCollection.b("", 2) + field.m_fieldValue;
                // IsLocal is set only when fieldFlags exists, entryCache holds the target, and its
                // flag is false.
                if(this.fieldFlags != null && this.entryCache.ContainsKey(l_str_href))
                {
                    if(!this.Flags()[l_str_href])
                    {
                        field.IsLocal = true;
                    }
                }
            }
        }
        else
        {
            hyperlink.Type = HyperlinkType.Bookmark;
            hyperlink.BookmarkName = l_str_anchor;
            AddItem(field , A_1);
        }
        FieldMark sep__ = new FieldMark(this.document , FieldMarkType.FieldSeparator);
        AddItem(sep__ , A_1);
        field.Separator = sep__;
        // The content and end mark are read here only for the matching element; otherwise the
        // field stays open on FieldStack with just its start and separator.
        if(A_0.LocalName.ToLower() == ColumnCollection.b("", 2))
        {
            ReadParagraph(A_0 , A_1);
            FieldMark fieldEnd = new FieldMark(this.document , FieldMarkType.FieldEnd);
            AddItem(fieldEnd , A_1);
            field.End = fieldEnd;
            this.FieldStack().Pop();
        }
    }
}
