using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

using WelriTec;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Formatting;

internal partial class DocxReader : IDisposable
{
#if WELRITEC_DOCXREADER_9_2_REPEATS // SetVerticalPosition, ReadRowShading, ReadRowLayout: repeats of DocxReader.ReadTablePositioning ApplyVerticalPosition/ReadBackground/ReadLayoutType (which hold the hidden attribute names; these hold plain or emptied ones that match nothing); the reached w:tblPr reader DocxReader.ReadTableElement names the .ReadSettings ones
private void SetVerticalPosition(WelriTec.Formatting.RowFormat.TablePositioning positioning, string value)
{
    if (value == "always")
    {
        positioning.VertPositionAbs = VerticalPosition.Inside;
        return;
    }
    if (value == "auto")
    {
        positioning.VertPositionAbs = VerticalPosition.Outside;
        return;
    }
    if (value == "auto")
    {
        positioning.VertPositionAbs = VerticalPosition.Center;
        return;
    }
    if (value == "auto")
    {
        positioning.VertPositionAbs = VerticalPosition.Bottom;
        return;
    }
    if (value == "auto")
    {
        positioning.VertPositionAbs = VerticalPosition.Top;
        return;
    }
    positioning.VertPositionAbs = VerticalPosition.None;
}
private void ReadRowShading(System.Xml.XmlReader reader, WelriTec.Formatting.RowFormat rowFormat)
{
    string attribute = reader.GetAttribute("auto", this.attributeNames["auto"]);
    string attribute2 = reader.GetAttribute("nil", this.attributeNames["auto"]);
    if (attribute2 != null)
    {
        rowFormat.TextureStyle = this.ParseTextureStyle(attribute2);
    }
    if (attribute == null)
    {
        return;
    }
    if (attribute == "")
    {
        rowFormat.BackColor = Color.Empty;
        return;
    }
    rowFormat.BackColor = this.ParseColor(attribute);
}
private void ReadRowLayout(System.Xml.XmlReader reader, WelriTec.Formatting.RowFormat rowFormat)
{
    string attribute = reader.GetAttribute("", this.attributeNames[""]);
    if (attribute == "" || attribute == "")
    {
        rowFormat.LayoutType = LayoutType.AutoFit;
        return;
    }
    if (attribute == "")
    {
        rowFormat.LayoutType = LayoutType.Fixed;
    }
}
#endif
private void ReadTableStyle(System.Xml.XmlReader reader, WelriTec.Table table)
{
    string attribute = reader.GetAttribute("", this.attributeNames[""]);
    if (!string.IsNullOrEmpty(attribute))
    {
        if (this.formatRevisionEnabled)
        {
            (table.TableFormat.FormatRevision.GetRevisionFormat() as WelriTec.Formatting.RowFormat).SetAttr(4006, attribute);
            return;
        }
        if (this.StyleNameIds.ContainsKey(attribute)
            && this.document.Styles.FindByName(this.StyleNameIds[attribute], StyleType.TableStyle) != null)
        {
            table.TableStyleName = this.StyleNameIds[attribute];
        }
        table.TableFormat.SetAttr(4006, attribute);
    }
}
private RowFormat GetRowFormat(IDocumentObject obj)
{
    RowFormat rowFormat = null;
    Table table = null;
    if (obj is Table)
    {
        table = (obj as Table);
        if (!this.formatRevisionEnabled)
        {
            rowFormat = table.TableFormat;
        }
        else
        {
            rowFormat = (table.TableFormat.FormatRevision.GetRevisionFormat() as RowFormat);
        }
    }
    else
    {
        if (!(obj is TableRow))
        {
            return null;
        }
        if (this.rowRevisionEnabled || this.formatRevisionEnabled)
        {
            rowFormat = ((obj as TableRow).RowFormat.FormatRevision.GetRevisionFormat() as RowFormat);
        }
        else
        {
            rowFormat = (obj as TableRow).RowFormat;
        }
    }
    return rowFormat;
}
private void ReadTableGrid(System.Xml.XmlReader reader, WelriTec.Table table, bool tracked)
{
    if (reader.LocalName != "" && reader.LocalName != "")
    {
        throw new XmlException("");
    }
    string gridName = reader.LocalName;
    List<float> list = null;
    if (tracked)
    {
        list = table.TrackTableGrid;
    }
    else
    {
        list = table.TableGrid;
    }
    ArrayList arrayList = (ArrayList)table.TableFormat.GetPropertyValue(5103);
    reader.Read();
    this.SkipWhitespace(reader);
    while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
    {
        if (reader.LocalName == gridName)
        {
            break;
        }
        if (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            reader.Read();
            this.SkipWhitespace(reader);
            continue;
        }
        string localName = reader.LocalName;
        if (localName != null)
        {
            if (localName == "")
            {
                string attribute = reader.GetAttribute("", this.attributeNames[""]);
                if (!string.IsNullOrEmpty(attribute))
                {
                    float item = list[list.Count - 1];
                    int num2 = this.ParseTwips2(attribute);
                    list.Add(num2 + item);
                    if (!tracked)
                    {
                        arrayList.Add(num2);
                    }
                }
            }
            else if (localName == "")
            {
                table.TrackTableGrid.Add(0f);
                this.ReadTableGrid(reader, table, true);
            }
        }
        reader.Read();
        this.SkipWhitespace(reader);
    }
}
private ITable CreateTable(IDocumentObject owner)
{
    ITable table = null;
    if (!(owner is HeaderFooter))
    {
        if (!(owner is Comment))
        {
            if (!(owner is StructureDocumentTag))
            {
                if (!(owner is Footnote))
                {
                    table = this.document.LastSection.AddTable(false);
                }
                else
                {
                    table = (owner as Footnote).TextBody.AddTable();
                }
            }
            else
            {
                table = (owner as StructureDocumentTag).SDTContent.AddTable();
            }
        }
        else
        {
            table = (owner as Comment).Body.AddTable();
        }
    }
    else
    {
        table = (owner as HeaderFooter).AddTable();
    }
    if (this.GetCurrentField() != null && !this.GetCurrentField().IsFieldRange)
    {
        this.GetCurrentField().IsFieldRange = true;
        this.AddToFieldRange(table as Table);
    }
    return table;
}
private void RemoveChild(IDocumentObject owner, IDocumentObject child)
{
    if (owner is HeaderFooter && (owner as HeaderFooter).Items.Contains(child))
    {
        (owner as HeaderFooter).Items.Remove(child);
    }
    else if (owner is Footnote && (owner as Footnote).TextBody.Items.Contains(child))
    {
        (owner as Footnote).TextBody.Items.Remove(child);
    }
    else if (owner is Comment && (owner as Comment).Body.Items.Contains(child))
    {
        (owner as Comment).Body.Items.Remove(child);
    }
    else if (owner is StructureDocumentTag && (owner as StructureDocumentTag).SDTContent.Items.Contains(child))
    {
        (owner as StructureDocumentTag).SDTContent.Items.Remove(child);
    }
    else if (this.document.LastSection.Body.Items.Contains(child))
    {
        this.document.LastSection.Body.Items.Remove(child);
    }
    if (this.GetCurrentField() != null)
    {
        if (this.GetCurrentField().IsFieldRange && this.GetCurrentField().Range.GetItemList().Contains(child))
        {
            this.GetCurrentField().Range.GetItemList().Remove(child);
        }
    }
}
private void AddToFieldRange(DocumentObject obj)
{
    this.GetCurrentField().Range.GetItemList().Add(obj);
}
private void ReadHyperlink(System.Xml.XmlReader reader, WelriTec.Collections.ParagraphItemCollection items)
{
    Field field = null;
    Hyperlink hyperlink = null;
    string attribute = reader.GetAttribute("id", this.attributeNames["id"]);
    string attribute2 = reader.GetAttribute("rel", this.attributeNames["id"]);
    if (attribute == null && attribute2 == null)
    {
        return;
    }
    field = new Field(this.document);
    field.Type = FieldType.FieldHyperlink;
    hyperlink = new Hyperlink(field);
    this.GetFieldStack().Push(field);
    if (attribute == null)
    {
        hyperlink.Type = HyperlinkType.Bookmark;
        hyperlink.BookmarkName = attribute2;
        this.AppendItem(field, items);
    }
    else
    {
        System.Collections.DictionaryEntry dictionaryEntry = this.FindFieldEntry(attribute);
        if (dictionaryEntry.Key == null || dictionaryEntry.Key.ToString() != "")
        {
            return;
        }
        this.AppendItem(field, items);
        string value = (string)dictionaryEntry.Value;
        if (value.StartsWith(""))
        {
            hyperlink.Type = HyperlinkType.Bookmark;
            hyperlink.BookmarkName = value.Replace("#", string.Empty);
        }
        else
        {
            field.m_fieldValue = "HYPERLINK" + value.Replace("\"", "\"") + "\"";
            field.Code = "HYPERLINK " + field.m_fieldValue;
            if (this.fieldFlags != null && this.entries.ContainsKey(attribute) && !this.FieldFlags[attribute])
            {
                field.IsLocal = true;
            }
        }
    }
    FieldMark range = new FieldMark(this.document, FieldMarkType.FieldSeparator);
    this.AppendItem(range, items);
    field.Separator = range;
    if (reader.LocalName.ToLower() == "")
    {
        this.ReadParagraphItems2(reader, items);
        FieldMark range2 = new FieldMark(this.document, FieldMarkType.FieldEnd);
        this.AppendItem(range2, items);
        field.End = range2;
        this.GetFieldStack().Pop();
    }
}
}
