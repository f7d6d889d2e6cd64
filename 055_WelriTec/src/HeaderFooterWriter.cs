/*
 * Fills each section's header and footer bodies from the header/footer subdocument. Header text
 * boxes are read first, so shapes and pictures found in those bodies can be linked to them. For
 * each section the subdocument is given its number counted from 1, and bodies are filled one after
 * another. IsSectionBoundary moves headerFooterIndex to the next body at each EndOfSubdocText and
 * sets documentEnded at DocumentEnd, which ends that section. Both are then reset, and empty
 * trailing paragraphs are removed.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentWriter2
{
    internal class HeaderFooterWriter : DocumentWriter2.PartWriter
    {
        /// <summary>
        /// Selects which of the section's six header/footer bodies gets the next text. It is capped
        /// at 5.
        /// </summary>
        private int headerFooterIndex;
        private bool documentEnded;
        private DocumentWriter2.HeaderTextBoxWriter headerTextBoxWriter;

        public HeaderFooterWriter()
        {
        }

        internal DocumentWriter2.HeaderTextBoxWriter HeaderTextBoxWriter
        {
            get
            {
                return headerTextBoxWriter;
            }
        }

        internal override void WriteBody(DocReader A_0)
        {
            spr⃯ a = (object)A_0.ᜀ(WelriTec.Core.WordSubdocument.HeaderFooter) as spr⃯;
            a.AdvanceState(A_0.__n01485efd6a05ab365aec7ee8());

            // The text boxes must exist before any body is read, because WriteShape, WritePicture
            // and WriteTextBox look them up.
            if (A_0.guz().ᜀ(WelriTec.Core.WordSubdocument.HeaderTextBox))
            {
                WriteSubdocument(A_0, WelriTec.Core.WordSubdocument.HeaderTextBox);
            }

            int b = edn.Sections.Count;
            WelriTec.Interface.ISection c = null;
            edg = false;
            for (int p = 0; p < b; p++)
            {
                a.ᜁ(p + 1);
                // Each call fills one body up to a boundary. The loop repeats until
                // IsSectionBoundary sees DocumentEnd.
                while (!documentEnded)
                {
                    WelriTec.Body d = edn.Sections[p].HeadersFooters[headerFooterIndex];
                    ᜀ((ChunkWriter2)a, d);
                }

                documentEnded = false;
                headerFooterIndex = 0;
                c = edn.Sections[p];
                RemoveEmptyLastParagraphs(c);
            }
        }

        protected override bool IsSectionBoundary(ChunkWriter2 A_0, WelriTec.Core.WordChunkType A_1)
        {
            // The cap keeps the index within 0 to 5, the six bodies that RemoveEmptyLastParagraphs
            // walks. A seventh EndOfSubdocText leaves it at 5, so more text goes into the last
            // body.
            if (A_1 == WelriTec.Core.WordChunkType.EndOfSubdocText && headerFooterIndex < 5)
            {
                headerFooterIndex++;
            }

            documentEnded = A_1 == WelriTec.Core.WordChunkType.DocumentEnd;
            if (A_1 == WelriTec.Core.WordChunkType.DocumentEnd)
            {
                return true;
            }

            return A_1 == WelriTec.Core.WordChunkType.EndOfSubdocText;
        }

        protected override void WriteTextBox(ChunkWriter2 A_0, IPictureAttributes A_1)
        {
            bool a = A_0.guz().mxe().njr() > 193;
            if (headerTextBoxWriter == null)
            {
                return;
            }

            WelriTec.Fields.TextBox b = headerTextBoxWriter.ResolveTextBox(A_1, a);
            if (b == null)
            {
                return;
            }

            // Same steps as the main writer's WriteTextBox, but the box comes from the header text
            // box writer.
            b.Format.OrderIndex = ᜀ(edn.Escher.ᜉ(), A_1.ᜦ());
            CharacterFormatter.ᜀ((FormatWriter)A_0, b.CharacterFormat);
            ᜆ().Items.Add(b);
        }

        protected override bool HasHeaderFooter(ChunkWriter2 A_0)
        {
            return A_0.ᜀ(edn, (WelriTec.HeaderFooter)null);
        }

        protected override void WriteShape(int A_0, WelriTec.Fields.ShapeObject A_1)
        {
            if (headerTextBoxWriter == null)
            {
                return;
            }

            // The box is found directly by shape index. Unlike the main writer, no format is read
            // here, and the shape is marked as a header shape.
            WelriTec.Fields.TextBox a = headerTextBoxWriter.GetTextBoxByIndex(A_0);
            if (a == null)
            {
                return;
            }

            A_1.IsTextbox = true;
            A_1.IsHeaderAutoShape = true;
            A_1.AutoShapeTextCollection.Add(a);
            A_1.InternerTextbox = a;
        }

        protected override void WritePicture(PictureWriterBase A_0, WelriTec.Fields.DocPicture A_1)
        {
            if (headerTextBoxWriter == null)
            {
                return;
            }

            WelriTec.Fields.TextBox a = headerTextBoxWriter.GetTextBoxByIndex(A_0.ᜃ().ᜦ());
            if (a == null)
            {
                return;
            }

            A_1.EmbedBody = a.Body;
        }

        private void WriteSubdocument(DocReader A_0, WelriTec.Core.WordSubdocument A_1)
        {
            DocumentWriter2.PartWriter a = null;
            if (A_1 == WelriTec.Core.WordSubdocument.HeaderTextBox)
            {
                headerTextBoxWriter = new DocumentWriter2.HeaderTextBoxWriter();
                a = headerTextBoxWriter;
            }

            if (a != null)
            {
                a.WriteDocument(A_0, edn);
            }
        }

        private void RemoveEmptyLastParagraphs(WelriTec.Interface.ISection A_0)
        {
            // Each of the six bodies loses its last item only when that item is a paragraph with
            // no items.
            for (int a = 0; a < 6; a++)
            {
                WelriTec.Collections.BodyRegionCollection b = A_0.HeadersFooters[a].Items;
                WelriTec.Interface.IParagraph c = (object)b.LastItem as WelriTec.Interface.IParagraph;
                if (c != null && c.Items.Count == 0)
                {
                    b.Remove(c);
                }
            }
        }
    }
}
