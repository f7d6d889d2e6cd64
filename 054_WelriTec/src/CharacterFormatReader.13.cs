/*
 * Maps table, row and hyperlink markup from an XmlReader onto the document model, with each reader
 * method taking the reader positioned on one element and reading that element's attributes. Row
 * settings go either to the live format or to its revision copy, depending on the shared
 * inRevision and hasContent flags. Table grid columns are kept as running offsets, and a nested
 * revision grid is read by the same method recursively. Tables and hyperlinks also take part in
 * field tracking through CurrentField() and FieldStack(), so a table can join the enclosing
 * field's range and a hyperlink becomes a field with separator and end marks.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System.Linq;
using WelriTec.Interface;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Fields.Shapes;

internal partial class CharacterFormatReader : IDisposable
{
        #region StringValue

        /// <summary>
        /// Handles vertical anchor when read from XML.
        /// </summary>
        private void SetVertPositionFromName(WelriTec.Formatting.RowFormat.TablePositioning positioning, string name)
        {
            // A null or unrecognised name matches no case label, so it falls to default and the
            // position becomes None rather than being left unchanged.
            switch (name)
            {
                case "outside":

                    positioning.VertPositionAbs = VerticalPosition.Outside;
                    break;

                case "top":

                    positioning.VertPositionAbs = VerticalPosition.Top;
                    break;

                case "center":

                    positioning.VertPositionAbs = VerticalPosition.Center;
                    break;

                case "inside":

                    positioning.VertPositionAbs = VerticalPosition.Inside;
                    break;

                case "bottom":

                    positioning.VertPositionAbs = VerticalPosition.Bottom;
                    break;

                case "none":
                default:

                    positioning.VertPositionAbs = VerticalPosition.None;
                    break;

            }

        }

        #endregion

        #region Shading

        /// <summary>
        /// Reads the shading.
        /// </summary>
        private void ReadRowShading(System.Xml.XmlReader reader, WelriTec.Formatting.RowFormat rowFormat)
        {
            string @value = reader.GetAttribute(BookmarkStart.b("", 6), namespaceUris[BookmarkStart.b("", 6)]),
            backgroundColor = reader.GetAttribute(BookmarkStart.b("", 6), namespaceUris[BookmarkStart.b("", 6)]);
            // The texture style is set before the colour checks and early returns, so a shading
            // element carrying only this attribute still updates the texture.
            if (backgroundColor != null)
                rowFormat.TextureStyle = ParseTextureStyle(backgroundColor);
            if (@value == null)
                return;
            // One keyword clears the colour to Color.Empty instead of parsing it, and any other
            // value goes to ParseColor.
            if (@value == BookmarkStart.b("", 6))
            {
                rowFormat.BackColor = Color.Empty;
                return;
            }
            rowFormat.BackColor = ParseColor(@value);

        }

        #endregion

        #region TableLayOut

        /// <summary>
        /// Reads the table lay out.
        /// </summary>
        private void ReadRowLayout(System.Xml.XmlReader reader, WelriTec.Formatting.RowFormat rowFormat)
        {

            // When the attribute is absent, the value is null and matches no comparison, so
            // LayoutType keeps whatever it already had.
            string @value = reader.GetAttribute(BookmarkStart.b("", 17), namespaceUris[BookmarkStart.b("", 17)]);
            if (@value == BookmarkStart.b("", 17) || @value == BookmarkStart.b("", 17))
            {
                rowFormat.LayoutType = LayoutType.AutoFit;
                return;
            }
            if (@value == BookmarkStart.b("", 17))
                rowFormat.LayoutType = LayoutType.Fixed;

        }

        /// <summary>
        /// Handles table style when read from XML.
        /// </summary>
        private void ReadTableStyle(System.Xml.XmlReader reader, WelriTec.Table table)
        {
            // A missing or empty style id is ignored entirely.
            string strValue = reader.GetAttribute(BookmarkStart.b("", 7), namespaceUris[BookmarkStart.b("", 7)]);
            if (!string.IsNullOrEmpty(strValue))
            {
                // Inside a revision, the id is recorded only on the revision's copy of the format,
                // and no style is applied to the live table.
                if (inRevision)
                {
                    (table.TableFormat.FormatRevision.abwg() as RowFormat).SetAttr(4006, strValue);
                }
                else
                {
                    // The style is applied only when the id maps through DocumentStyleIds to a
                    // name that resolves to an existing table style. The raw id is still stored
                    // under attribute 4006 whether or not that lookup succeeds.
                    if (DocumentStyleIds().ContainsKey(strValue) && document.Styles.FindByName(DocumentStyleIds()[strValue], StyleType.TableStyle) != null)
                        table.bxm(DocumentStyleIds()[strValue]);
                    table.TableFormat.SetAttr(4006, strValue);
                }
            }
        }
        /// <summary>
        /// Gets the row format of a table row or a table.
        /// </summary>
        private RowFormat FindRowFormat(IDocumentObject parent)
        {
            // Stays null when the parent is neither a row nor a table, so callers receive null.
            RowFormat ctl = null;
            Table table = null;
            if (parent is TableRow)
            {
                table = (parent as TableRow).OwnerTable;
                // For rows, hasContent as well as inRevision redirects writes to the revision
                // copy, while tables below check only inRevision.
                if (hasContent || inRevision)
                    ctl = (parent as TableRow).RowFormat.FormatRevision.abwg() as RowFormat;
                else
                    ctl = (parent as TableRow).RowFormat;
            }
            else if (parent is Table)
            {
                table = parent as Table;
                if (inRevision)
                    ctl = table.TableFormat.FormatRevision.abwg() as RowFormat;
                else ctl = table.TableFormat;
            }
            return ctl;

        }

        #endregion

        #region TableWidth

        /// <summary>
        /// Handles TableWidth when read from XML.
        /// </summary>
        private void ReadTableGrid(System.Xml.XmlReader reader, WelriTec.Table table, bool tracking)
        {
            // The reader must be positioned on a grid element; any other element raises
            // XmlException before anything is read.
            if (reader.LocalName != BookmarkStart.b("", 12) && reader.LocalName != BookmarkStart.b("", 12))
                throw new System.Xml.XmlException(BookmarkStart.b("", 12));

            string strElementName = reader.LocalName;
            // The tracking flag picks the list that receives offsets, so the same loop fills
            // either the live grid or the revision grid.
            List<float> data = tracking ? table.TrackTableGrid : table.TableGrid;
            // Raw column widths are collected under attribute 5103, but only for the non-tracking
            // pass (see below).
            ArrayList dataCollection = (ArrayList)table.TableFormat.epe(5103);
            reader.Read();
            SkipWhitespace(reader);
            // The loop continues only while the node is neither an end element nor one with the
            // grid's own local name, so reading stops at the first node that meets either
            // condition.
            while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != strElementName)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string localName = reader.LocalName;
                    if (localName == BookmarkStart.b("", 12))
                    {
                        string attri = reader.GetAttribute(BookmarkStart.b("", 12), namespaceUris[BookmarkStart.b("", 12)]);
                        if (!string.IsNullOrEmpty(attri))
                        {
                            // Each entry holds the running total of widths, which requires the
                            // list to hold at least one value first. Example: a list of [0] with
                            // columns 100 and 200 becomes [0, 100, 300].
                            float lastWidth = data[data.Count - 1];

                            int currentWidth = ParseTwips2(attri);

                            data.Add(currentWidth + lastWidth);

                            // The raw width (100, then 200 in the example) goes to the attribute
                            // list, while the cumulative value goes to the grid.
                            if (!tracking)
                                dataCollection.Add(currentWidth);
                        }
                    }
                    else if (localName == BookmarkStart.b("", 12))
                    {
                        // The revision grid is seeded with 0 so that the first nested column has a
                        // base offset, and the recursion then reads the nested element with
                        // tracking on.
                        table.TrackTableGrid.Add(0);
                        ReadTableGrid(reader, table, true);
                    }
                }
                // Advancing past whitespace here keeps the loop test looking at the next
                // meaningful node.
                reader.Read();
                SkipWhitespace(reader);
            }
        }
        #endregion

        #region Table
        /// <summary>
        /// Adds a table to the given container.
        /// </summary>
        private WelriTec.Interface.ITable InsertTable(IDocumentObject parent)
        {
            // Picks the body that owns the new table from the container type. Any unmatched
            // parent, including null, adds the table to the document's last section.
            WelriTec.Interface.ITable table = null;
            if (parent is HeaderFooter)
            {
                table = (parent as HeaderFooter).AddTable();
            }
            else if (parent is Footnote)
            {
                table = (parent as Footnote).TextBody.AddTable();
            }
            else if (parent is Comment)
            {
                table = (parent as Comment).Body.AddTable();
            }
            else if (parent is WelriTec.Documents.StructureDocumentTag)
            {
                table = (parent as WelriTec.Documents.StructureDocumentTag).SDTContent.AddTable();
            }
            else
            {
                table = document.LastSection.AddTable();
            }
            // Only the first table created while a field is open marks the field as a range and
            // joins it. Once IsFieldRange is true, later tables are not added here.
            if (CurrentField() != null && !CurrentField().IsFieldRange)
            {
                CurrentField().IsFieldRange = true;
                AddToRange(table as DocumentObject);
            }
            return table;

        }
        #endregion


        /// <summary>
        /// Mirrors InsertTable's container dispatch: the item is removed from whichever body
        /// contains it, and the last section is checked only when no earlier branch matched.
        /// </summary>
        private void RemoveChildItem(IDocumentObject container, IDocumentObject item)
        {
            if (container is HeaderFooter && (container as HeaderFooter).Items.Contains(item))
                (container as HeaderFooter).Items.Remove(item);
            else if (container is Footnote && (container as Footnote).TextBody.Items.Contains(item))
                (container as Footnote).TextBody.Items.Remove(item);
            else if (container is Comment && (container as Comment).Body.Items.Contains(item))
                (container as Comment).Body.Items.Remove(item);
            else if (container is WelriTec.Documents.StructureDocumentTag && (container as WelriTec.Documents.StructureDocumentTag).SDTContent.Items.Contains(item))
                (container as WelriTec.Documents.StructureDocumentTag).SDTContent.Items.Remove(item);
            else if (document.LastSection.Body.Items.Contains(item))
                document.LastSection.Body.Items.Remove(item);
            // Also takes the item out of the current field's range, so that range never keeps an
            // object that is no longer in a body.
            if (CurrentField() != null && CurrentField().IsFieldRange && CurrentField().Range.jee().Contains(item))
                CurrentField().Range.jee().Remove(item);
        }

        /// <summary>
        /// Assumes CurrentField() is not null; InsertTable checks this before calling.
        /// </summary>
        private void AddToRange(DocumentObject documentObject)
        {
            CurrentField().Range.jee().Add(documentObject);
        }

        /// <summary>
        /// Use to get the hyperlink.
        /// </summary>
        private void ReadHyperlinkField(System.Xml.XmlReader reader, ParagraphItemCollection paracollection)
        {
            // Reads two alternative attributes: a reference resolved through GetNamedEntry, or a
            // name used directly as a bookmark. With neither present, no field is created.
            string referenceType = reader.GetAttribute(BookmarkStart.b("", 5), namespaceUris[BookmarkStart.b("", 5)]), attribue = reader.GetAttribute(BookmarkStart.b("", 5), namespaceUris[BookmarkStart.b("", 5)]);
            if (referenceType == null && attribue == null)
                return;

            Field txtRangeHyperlink = new Field(document);
            txtRangeHyperlink.Type = FieldType.FieldHyperlink;
            WelriTec.Hyperlink hyperlink = new WelriTec.Hyperlink(txtRangeHyperlink);

            // The field is pushed before any content is read, so it stays on the stack while the
            // hyperlink's inner content is read.
            FieldStack().Push(txtRangeHyperlink);
            if (referenceType != null)
            {
                DictionaryEntry keyPair = GetNamedEntry(referenceType);
                // The resolved entry must carry the expected key type, or the method returns at
                // this point.
                if (keyPair.Key == null || keyPair.Key.ToString() != BookmarkStart.b("", 5))
                    return;
                AddParagraphItems(txtRangeHyperlink as ParagraphBase, paracollection);
                string target = (string)keyPair.Value;
                // A target with a given prefix becomes a bookmark link, with that prefix removed
                // from the name.
                if (target.StartsWith(BookmarkStart.b("", 5)))
                {
                    hyperlink.Type = HyperlinkType.Bookmark;
                    hyperlink.BookmarkName = target.Replace(BookmarkStart.b("", 5), string.Empty);
                }
                else
                {
                    // Builds the field value by wrapping the rewritten target, then prefixes that
                    // value to form the field code.
                    txtRangeHyperlink.m_fieldValue = BookmarkStart.b("", 5) + target.Replace(BookmarkStart.b("", 5), BookmarkStart.b("", 5)) + BookmarkStart.b("", 5);
                    txtRangeHyperlink.Code = BookmarkStart.b("", 5) + txtRangeHyperlink.m_fieldValue;
                    // The field is flagged local only when nil is set, the reference is a known
                    // resource entry and its flag is false.
                    if (nil != null && ResourceEntries.ContainsKey(referenceType) && !Flags()[referenceType])
                        txtRangeHyperlink.IsLocal = true;
                }
            }
            else
            {
                hyperlink.Type = HyperlinkType.Bookmark;
                hyperlink.BookmarkName = attribue;
                AddParagraphItems(txtRangeHyperlink as ParagraphBase, paracollection);
            }

            // The separator follows the field start, so the hyperlink's display content is read
            // after it.
            FieldMark separetor = new FieldMark(document, FieldMarkType.FieldSeparator);
            AddParagraphItems(separetor as ParagraphBase, paracollection);
            txtRangeHyperlink.Separator = separetor;
            // The content, end mark and pop happen only when the reader is on an element with the
            // expected local name (compared in lower case). Otherwise the field stays on
            // FieldStack and no end mark is added here.
            if (reader.LocalName.ToLower() == BookmarkStart.b("", 5))
            {
                ReadParagraphContent(reader, paracollection);
                FieldMark end = new FieldMark(document, FieldMarkType.FieldEnd);
                AddParagraphItems(end as ParagraphBase, paracollection);
                txtRangeHyperlink.End = end;
                FieldStack().Pop();
            }
        }
}
