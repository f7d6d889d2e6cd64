/*
 * Fills document objects from an XML serialization read with an XmlReader. ReadTagProperties walks
 * a structure tag element and hands its properties, DocumentFragment and endProperties children to
 * their readers, and ReadCharacterFormat2 does the same for a characterFormat wrapper.
 * ImportBodyItems resolves a DocumentFragment target to an AltChunkPart through
 * OpenResourceStream, loads that stream into a temporary Document chosen by file extension, and
 * clones its content into a collection. Each reader first advances to the next element and stops
 * on the next node whose local name matches that element's.
 */
using WelriTec;
using System;
using System.Collections;
using System.IO;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Formatting;

internal partial class HtmlDivToParagraph : IDisposable
    {
        private void ReadTagProperties(XmlReader r, StructureDocumentTag tag)
        {
            // Skipping non-element nodes makes sure att below comes from an element.
            while (r.NodeType != XmlNodeType.Element)
            {
                r.Read();
            }
            // An empty element has no children and no end tag, so the reader stays on it.
            if (r.IsEmptyElement)
            {
                return;
            }

            string att = r.LocalName;
            r.Read();
            SkipWhitespaceNodes(r);

            // The loop ends at the first later node with the starting local name, normally the end
            // tag; unknown children are stepped over node by node.
            while (r.LocalName != att)
            {
                if (r.NodeType == XmlNodeType.Element)
                {
                    switch (r.LocalName)
                    {
                        case "properties":
                            ReadSdtProperties(r, tag.SDTProperties);
                            break;
                        case "DocumentFragment":
                            ReadTagBody(r, tag);
                            break;
                        case "endProperties":
                            ReadCharacterFormat2(r, tag.BreakCharacterFormat);
                            break;
                    }
                }
                // Child readers stop on their own closing node, and this Read moves past it.
                r.Read();
            }
        }

        private void ImportBodyItems(XmlReader r, DocumentObjectCollection objsCol)
        {
            while (r.NodeType != XmlNodeType.Element)
            {
                r.Read();
            }

            Stream stream = null;
            string filename = string.Empty;
            string att = r.LocalName;

            if (r.LocalName == "DocumentFragment")
            {
                // The target is either a FieldData key whose entry value holds the file name, or
                // the file name itself.
                string value = r.GetAttribute("target", attributeNames["rel"]);
                if (!FieldData().ContainsKey(value))
                {
                    filename = value;
                    stream = OpenResourceStream(value);
                }
                else
                {
                    DictionaryEntry entry = FieldData()[value];
                    filename = entry.Value.ToString();
                    stream = OpenResourceStream(filename);
                }
            }

            // The element's own content is skipped up to its closing node and is not imported.
            if (!r.IsEmptyElement)
            {
                r.Read();
                while (r.LocalName != att)
                {
                    r.Read();
                }
            }

            if (stream != null)
            {
                // The extension is the text after the last dot, lowercased, so "chunk.HTM" gives
                // "htm"; with no dot, LastIndexOf returns -1 and the whole name is used.
                string ext = filename.Substring(filename.LastIndexOf('.') + 1).ToLower();
                stream.Position = 0;
                Document tempDoc = new Document();
                // An extension not listed here leaves tempDoc without loaded content.
                switch (ext)
                {
                    case "docx":
                        tempDoc.LoadFromStream(stream, FileFormat.Docx);
                        break;
                    case "doc":
                        tempDoc.LoadFromStream(stream, FileFormat.Doc);
                        break;
                    case "html":
                    case "htm":
                        tempDoc.LoadFromStream(stream, FileFormat.Html);
                        break;
                    case "rtf":
                        tempDoc.LoadFromStream(stream, FileFormat.Rtf);
                        break;
                }

                if (tempDoc.Sections.Count > 0)
                {
                    // This static flag is set only while cloning and is seen by every Document
                    // instance.
                    Document.IsCloneParagraphCheckFormat = true;
                    foreach (Section sec in tempDoc.Sections)
                    {
                        foreach (DocumentObject dos in sec.Body.Items)
                        {
                            // A paragraph collection receives each paragraph's child items rather
                            // than the paragraph; a body region collection receives whole body
                            // items; anything else goes to the end of the document's last section,
                            // and objsCol is then unused.
                            if (objsCol is ParagraphItemCollection && dos is Paragraph)
                            {
                                foreach (DocumentObject ido in ((Paragraph)dos).Items)
                                {
                                    objsCol.Add(ido.Clone());
                                }
                            }
                            else if (objsCol is BodyRegionCollection)
                            {
                                objsCol.Add(dos.Clone());
                            }
                            else
                            {
                                document.LastSection.Body.Items.Add(dos.Clone());
                            }
                        }
                    }
                    Document.IsCloneParagraphCheckFormat = false;
                }

                tempDoc.Close();
                stream.Dispose();
            }
        }

        private Stream OpenResourceStream(string name)
        {
            // "/word/a.docx" splits at the last slash into "/word/" and "a.docx"; a name with no
            // slash is looked up under "/", and null comes back when FindPart finds nothing.
            if (name.Contains(@"/"))
            {
                string front = name.Substring(0, name.LastIndexOf('/') + 1);
                string back = name.Substring(name.LastIndexOf('/') + 1);
                AltChunkPart part = FindPart(front, back);
                if (part == null)
                {
                    return null;
                }
                return part.GetStream();
            }

            AltChunkPart rootPart = FindPart(@"/", name);
            if (rootPart == null)
            {
                return null;
            }
            return rootPart.GetStream();
        }

        private void ReadCharacterFormat2(XmlReader r, CharacterFormat chnformat)
        {
            while (r.NodeType != XmlNodeType.Element)
            {
                r.Read();
            }
            if (r.IsEmptyElement)
            {
                return;
            }

            string att = r.LocalName;
            r.Read();
            SkipWhitespaceNodes(r);

            // Unlike ReadTagProperties, this loop also stops at end of input and skips whitespace
            // after every step.
            while (r.LocalName != att && !r.EOF)
            {
                if (r.NodeType == XmlNodeType.Element)
                {
                    if (r.LocalName == "characterFormat")
                    {
                        ReadCharacterFormat(r, chnformat);
                    }
                }
                r.Read();
                SkipWhitespaceNodes(r);
            }
        }

        private void ReadTagBody(XmlReader r, StructureDocumentTag tag)
        {
            // A tag body is read by the same routine as document content, with the tag as
            // container.
            ReadDocumentXml(r, tag);
        }
	}
