/*
 * Writes one table row's properties into the shared xmlWriter. First comes an optional exception
 * block, then one element holding style, height, header flag, stored extra XML, grid spans before
 * and after, the split flag, alignment and revision marks. The order of calls below is the order
 * of the emitted elements. Every element opened here is closed before the method returns, so the
 * caller's writer ends at the same depth it started.
 */
using WelriTec;
using WelriTec.Documents;
using System;
using System.Xml;

internal partial class DocxWriter : IDisposable
{
    /// <summary>
    /// Adds nothing to the document model; its only output is XML pushed through xmlWriter.
    /// </summary>
    private void WriteRow(TableRow tableRow)
    {
        // The exception block is written when the owning table sits inside another table or row,
        // or when the row itself reports HasTblPrEx. The block's content comes from
        // WriteRowFormat, called with null as its second argument.
        if ((tableRow.OwnerTable.Owner != null
             && (tableRow.OwnerTable.Owner.DocumentObjectType == DocumentObjectType.Table
                 || tableRow.OwnerTable.Owner.DocumentObjectType == DocumentObjectType.TableRow))
            || tableRow.HasTblPrEx)
        {
            this.xmlWriter.WriteStartElement("spiTblPrEx", "openXmlEle");
            this.WriteRowFormat(tableRow.RowFormat, null);
            this.xmlWriter.WriteEndElement();
        }

        // Opens the row element that the final WriteEndElement closes, so every element written
        // below becomes its child.
        this.xmlWriter.WriteStartElement("spiTbl", "openXmlEle");
        this.WriteRowStyle(tableRow);

        // A zero height writes no height element. The sign is dropped and points become
        // twentieths, so a height of -12.5 gives 250. Height types other than AtLeast and Exactly
        // get no hRule attribute.
        if (tableRow.Height != 0f)
        {
            this.xmlWriter.WriteStartElement("spiTrHeight", "openXmlEle");
            this.xmlWriter.WriteAttributeString("valAttr", "val", "openXmlEle", this.FormatWholeNumber(Math.Abs(tableRow.Height) * 20f));
            switch (tableRow.HeightType)
            {
                case TableRowHeightType.AtLeast:
                    this.xmlWriter.WriteAttributeString("hRule", "openXmlEle", "atLeast");
                    break;
                case TableRowHeightType.Exactly:
                    this.xmlWriter.WriteAttributeString("hRule", "openXmlEle", "exact");
                    break;
            }
            this.xmlWriter.WriteEndElement();
        }

        // Either source can mark the row as a header, and both produce the same empty element.
        if (tableRow.IsHeader || (tableRow.RowFormat.RowDescriptor != null && tableRow.RowFormat.RowDescriptor.IsHeaderRow()))
        {
            this.xmlWriter.WriteStartElement("spiTblHeader", "openXmlEle");
            this.xmlWriter.WriteEndElement();
        }

        this.WriteXmlProperties(tableRow.RowFormat);
        // Each stored fragment is copied as-is through a fresh reader. Because WriteNode gets
        // false, default attributes from a schema are not added.
        for (int i = 0; i < tableRow.RowFormat.XmlProps2010.Count; i++)
        {
            XmlReader xmlReader = this.CreateReader(tableRow.RowFormat.XmlProps2010[i]);
            this.xmlWriter.WriteNode(xmlReader, false);
        }

        // Only a positive GridBefore writes anything, and then both elements are written. The
        // class attribute is set only for Percentage or Point widths, but the twips value is
        // always written.
        if (tableRow.RowFormat.GridBefore > 0)
        {
            this.xmlWriter.WriteStartElement("spiGridBefore", "openXmlEle");
            this.xmlWriter.WriteAttributeString("val", "openXmlEle", tableRow.RowFormat.GridBefore.ToString());
            this.xmlWriter.WriteEndElement();
            this.xmlWriter.WriteStartElement("spiWBefore", "openXmlEle");
            switch (tableRow.RowFormat.GridBeforeWidth.GetWidthType())
            {
                case FtsWidth.Percentage:
                    this.xmlWriter.WriteAttributeString("class", "openXmlEle", "percent");
                    break;
                case FtsWidth.Point:
                    this.xmlWriter.WriteAttributeString("class", "openXmlEle", "dxa");
                    break;
            }
            float num = tableRow.RowFormat.GridBeforeWidth.GetActualWidthInTwips();
            this.xmlWriter.WriteAttributeString("moreAttrs", "openXmlEle", num.ToString());
            this.xmlWriter.WriteEndElement();
        }

        // Mirrors the GridBefore branch for the trailing span, using GridAfter and GridAfterWidth.
        if (tableRow.RowFormat.GridAfter > 0)
        {
            this.xmlWriter.WriteStartElement("spiGridAfter", "openXmlEle");
            this.xmlWriter.WriteAttributeString("val", "openXmlEle", tableRow.RowFormat.GridAfter.ToString());
            this.xmlWriter.WriteEndElement();
            this.xmlWriter.WriteStartElement("spiWAfter", "openXmlEle");
            switch (tableRow.RowFormat.GridAfterWidth.GetWidthType())
            {
                case FtsWidth.Percentage:
                    this.xmlWriter.WriteAttributeString("class", "openXmlEle", "percent");
                    break;
                case FtsWidth.Point:
                    this.xmlWriter.WriteAttributeString("class", "openXmlEle", "dxa");
                    break;
            }
            float num = tableRow.RowFormat.GridAfterWidth.GetActualWidthInTwips();
            this.xmlWriter.WriteAttributeString("moreAttrs", "openXmlEle", num.ToString());
            this.xmlWriter.WriteEndElement();
        }

        // The empty element appears only when property 106 is explicitly present and
        // IsBreakAcrossPages is false. Without this flag, an unset property is never written.
        if (tableRow.RowFormat.HasValue(106) && !tableRow.RowFormat.IsBreakAcrossPages)
        {
            this.xmlWriter.WriteStartElement("spiConformance", "openXmlEle");
            this.xmlWriter.WriteEndElement();
        }

        // Alignment is written only when property 105 is present. The Bidi flag chooses between
        // two value sets, and any alignment other than Center or Right takes the default case.
        if (tableRow.RowFormat.HasValue(105))
        {
            if (!tableRow.RowFormat.Bidi)
            {
                this.xmlWriter.WriteStartElement("spiJc", "openXmlEle");
                switch (tableRow.RowFormat.HorizontalAlignment)
                {
                    case RowAlignment.Center:
                        this.xmlWriter.WriteAttributeString("valAttr", "openXmlAttr", "openXmlEle", "center");
                        break;
                    case RowAlignment.Right:
                        this.xmlWriter.WriteAttributeString("valAttr", "openXmlAttr", "openXmlEle", "right");
                        break;
                    default:
                        this.xmlWriter.WriteAttributeString("valAttr", "openXmlAttr", "openXmlEle", "left");
                        break;
                }
                this.xmlWriter.WriteEndElement();
            }
            else
            {
                // In the Bidi branch the BidiVisual element is written before the alignment
                // element.
                this.xmlWriter.WriteStartElement("spiBidiVisual", "openXmlEle");
                this.xmlWriter.WriteEndElement();
                this.xmlWriter.WriteStartElement("spiJc", "openXmlEle");
                switch (tableRow.RowFormat.HorizontalAlignment)
                {
                    case RowAlignment.Center:
                        this.xmlWriter.WriteAttributeString("valAttr", "openXmlAttr", "openXmlEle", "middle");
                        break;
                    case RowAlignment.Right:
                        this.xmlWriter.WriteAttributeString("valAttr", "openXmlAttr", "openXmlEle", "true");
                        break;
                    default:
                        this.xmlWriter.WriteAttributeString("valAttr", "openXmlAttr", "openXmlEle", "start");
                        break;
                }
                this.xmlWriter.WriteEndElement();
            }
        }

        // The EndElement after each WriteElementWithAuthor call closes the element that call
        // opens. A row flagged both ways gets the insert mark first, then the delete mark.
        if (tableRow.IsInsertRevision)
        {
            this.WriteElementWithAuthor("spiIns");
            this.xmlWriter.WriteEndElement();
        }
        if (tableRow.IsDeleteRevision)
        {
            this.WriteElementWithAuthor("spiDel");
            this.xmlWriter.WriteEndElement();
        }

        // Closes the row element opened before WriteRowStyle.
        this.xmlWriter.WriteEndElement();
    }
}
