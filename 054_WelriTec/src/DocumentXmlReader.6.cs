/*
 * Builds the in-memory document from an XML stream. ReadDocument checks the root element, records
 * a flag from its attribute and walks the root's children: the background element is read once,
 * and each section element adds a section before ReadContent fills it. ReadContent loops over
 * block-level children, creating paragraphs, tables and tags under the given owner and passing
 * each to its reader. GetOrCreateParagraph, ReadContent and FlushPendingItems share the open-field
 * stack and the pending bookmark and comment mark, which go at the head of the next paragraph
 * read.
 */
using System;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentXmlReader : IDisposable
{
        /// <summary>
        /// Literals are checked in order and the first match wins; any other value, including null,
        /// gives FontPitch.Default.
        /// </summary>
        private FontPitch ParseFontPitch(string value)
        {
            if (value == "")
                return FontPitch.Fixed;
            if (value == "")
                return FontPitch.Variable;
            return FontPitch.Default;
        }

        private void ReadDocument(Stream stream)
        {
            bool skipRead;
            // The factory result is checked for null before any node is read.
            XmlReader reader = XmlReaderFactory.pdc(stream);

            if (reader == null)
                throw new Exception("Invalid xdoc");

            // Skips the declaration, whitespace and comments so the checks below see the root
            // element.
            while (reader.NodeType != XmlNodeType.Element)
                reader.Read();

            // A root with an unexpected name stops the load with an XmlException that includes the
            // name found.
            if (reader.LocalName != "")
                throw new XmlException("" 
                                       + reader.LocalName);

            // A self-closing root adds no sections, so the document stays as it was.
            if (reader.IsEmptyElement)
                return;

            // Read once from the root and kept in a field, so it applies to the whole load.
            isAttributeEmpty = IsEmptyAttributeValue(reader);
            skipRead = false;
            reader.Read();
            SkipWhitespace(reader);

            while (reader.LocalName != "")
            {
                skipRead = false;
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                }
                else
                {
                    string name = reader.LocalName;
                    if (name == "")
                    {
                        // No extra Read follows this element, so the reader goes on from wherever
                        // ReadDocumentBackground left it.
                        ReadDocumentBackground(reader);
                        skipRead = true;
                    }
                    else if (name == "")
                    {
                        // The section is added first because ReadContent with a null owner appends
                        // paragraphs to document.LastSection.
                        document.AddSection();
                        ReadContent(reader, null);
                    }

                    if (!skipRead)
                        reader.Read();
                }
                SkipWhitespace(reader);
            }
        }

        private bool IsEmptyAttributeValue(XmlReader reader)
        {
            string stringValue = reader.GetAttribute("", "");
            // True when the attribute is missing, empty or differs from the expected literal; only
            // an exact match gives false.
            return string.IsNullOrEmpty(stringValue) || stringValue != "";
        }

        private void ReadContent(XmlReader reader, IDocumentObject owner)
        {
            if (reader == null)
                throw new ArgumentNullException("");

            while (reader.NodeType != XmlNodeType.Element)
                reader.Read();

            if (reader.IsEmptyElement)
                return;

            // The loop below ends when the reader reaches a node with this same local name,
            // normally the container's end tag.
            string endTag = reader.LocalName;
            reader.Read();
            SkipWhitespace(reader);

            // When the first child has the container's own name, it is copied to a memory stream
            // and read recursively by a separate reader with the same owner, so its end tag cannot
            // end this loop early.
            if (reader.LocalName == endTag && reader.NodeType == XmlNodeType.Element)
            {
                MemoryStream ms = ReadElementAsStream(reader);
                try
                {
                    XmlReader innerReader = XmlReaderFactory.pdc(ms);
                    ReadContent(innerReader, owner);
                    innerReader.Close();
                }
                finally
                {
                    // The stream is released even if the inner read throws.
                    if (ms != null)
                        ms.Dispose();
                }
            }

            while (reader.LocalName != endTag)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }

                // Set only when the open field's range already holds this paragraph, for example
                // one GetOrCreateParagraph just added.
                bool inFieldRange = false;
                string name = reader.LocalName;

                if (name == "")
                {
                    IParagraph paragraph = GetOrCreateParagraph(owner);
                    Field field = PeekField();
                    if (field != null && field.Range.mrf().Contains(paragraph))
                        inFieldRange = true;

                    // Pending items go in before the paragraph's own content, so they sit at its
                    // start.
                    FlushPendingItems(paragraph);
                    ReadParagraphContent(reader, paragraph.Items);

                    // Clearing the flag lets GetOrCreateParagraph add the next block to this
                    // field's range as well.
                    if (field != null && field.IsFieldRange && inFieldRange)
                        field.IsFieldRange = false;

                    // The style is applied after the content is read, so it also reaches the items
                    // just added.
                    if (!string.IsNullOrEmpty(paragraph.StyleName))
                        ((IStyleHolder)paragraph).ApplyStyle(paragraph.StyleName);

                    // In a body paragraph of any section but the last, the first Break is dropped:
                    // items [Run, Break] become [Run], and a paragraph holding only [Break] is
                    // removed from its body.
                    if (paragraph.Items != null && paragraph.Items.Count > 0
                        && !(paragraph.Owner is HeaderFooter)
                        && paragraph.Owner is Body
                        && paragraph.Owner.Owner is Section)
                    {
                        Section section = paragraph.Owner.Owner as Section;
                        if (section != document.LastSection)
                        {
                            for (int i = 0; i < paragraph.Items.Count; i++)
                            {
                                if (paragraph.Items[i] is Break)
                                {
                                    paragraph.Items.RemoveAt(i);
                                    if (paragraph.Items.Count == 0)
                                        (paragraph.Owner as Body).ChildObjects.Remove(paragraph);
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (name == "")
                {
                    ITable table = GetOrCreateTable(owner);
                    Field field = PeekField();
                    if (field != null && field.Range.mrf().Contains(table))
                        inFieldRange = true;

                    ReadTable(reader, table as Table);

                    if (field != null && field.IsFieldRange && inFieldRange)
                        field.IsFieldRange = false;

                    // A table that ended up with no rows is detached from its parent.
                    if (table.Rows.Count <= 0)
                        DetachFromParent(owner, table);
                }
                else if (name == "")
                {
                    // Section properties always go to the last section, the one added for the
                    // current section element.
                    ParseSectionElement(reader, document.LastSection);
                }
                else if (name == "")
                {
                    ReadBookmarkStart(reader, null);
                }
                else if (name == "")
                {
                    ReadBlockElement(reader, owner);
                }
                else if (name == "")
                {
                    ReadComment(reader);
                }
                else if (name == "")
                {
                    ReadCommentReference(reader, null);
                }
                else if (name == "")
                {
                    ReadCommentEnd(reader, null);
                }
                else if (name == "")
                {
                    var sdt = GetStructureDocument(owner);
                    ReadStructureTag(reader, sdt as StructureDocumentTag);
                }
                else if (name == "")
                {
                    ReadParagraphItems(reader, null);
                }

                // Each element is followed by one Read so the loop moves on to the next sibling.
                reader.Read();
            }
        }

        /// <summary>
        /// Each call appends a new paragraph to the owner's container; a null owner or an unlisted
        /// type uses the document's last section.
        /// </summary>
        private IParagraph GetOrCreateParagraph(IDocumentObject owner)
        {
            IParagraph paragraph = null;
            if (owner is HeaderFooter)
            {
                paragraph = (owner as HeaderFooter).AddParagraph();
            }
            else if (owner is Footnote)
            {
                paragraph = (owner as Footnote).TextBody.AddParagraph();
            }
            else if (owner is Comment)
            {
                paragraph = (owner as Comment).Body.AddParagraph();
            }
            else if (owner is StructureDocumentTag)
            {
                paragraph = (owner as StructureDocumentTag).SDTContent.AddParagraph();
            }
            else
            {
                paragraph = document.LastSection.AddParagraph();
            }

            // The first paragraph created while a field is open joins its range; the flag then
            // holds until a reader clears it.
            if (PeekField() != null && !PeekField().IsFieldRange)
            {
                PeekField().IsFieldRange = true;
                AddToRange(paragraph as Paragraph);
            }
            return paragraph;
        }

        /// <summary>
        /// Each pending item is added once and then cleared, so it cannot be added to a second
        /// paragraph.
        /// </summary>
        private void FlushPendingItems(IParagraph paragraph)
        {
            if (currentBookmark != null)
            {
                paragraph.Items.Add(currentBookmark);
                currentBookmark = null;
            }
            if (commentMark != null)
            {
                paragraph.Items.Add(commentMark);
                commentMark = null;
            }
        }
}
