/*
 * Reads text box bodies from a text box subdocument and stores them in textBoxes under a key, so
 * the main and header writers can later attach them to shapes and pictures. For each index,
 * WriteBody asks the reader for a key. A nonzero key creates a box whose body is filled until
 * IsSectionBoundary sees the subdocument's header index move off currentIndex. ResolveTextBox and
 * ResolveShapeTextBox find a box by key and read its format from the matching Escher container
 * when there is one.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentWriter2
{
    internal class TextBoxWriter : DocumentWriter2.PartWriter
    {
        protected WelriTec.Fields.TextBox currentTextBox;
        protected int textBoxCount;
        protected WelriTec.Core.WordSubdocument subdocumentType;
        /// <summary>
        /// Advances for every index whether or not a box was created, so it stays in step with the
        /// subdocument's header index.
        /// </summary>
        protected int currentIndex;
        protected WelriTec.Collections.ShapeObjectTextCollection textBoxes = new WelriTec.Collections.ShapeObjectTextCollection();

        public TextBoxWriter()
        {
        }

        internal override void WriteBody(DocReader A_0)
        {
            HeaderFooterBase a = CreateSubdocument(A_0);
            a.AdvanceState(A_0.__n01485efd6a05ab365aec7ee8());
            edg = false;

            // Runs textBoxCount-1 times. For example, a count of 3 visits indexes 0 and 1, and a
            // count of 0 or 1 visits none.
            for (int b = 0; b < textBoxCount - 1; b++)
            {
                if (TryCreateTextBox((ChunkWriter2)A_0))
                {
                    a.SetIndex(currentIndex);
                    ᜀ((ChunkWriter2)a, currentTextBox.Body);
                    edc.Clear();

                    // For header text boxes only, an empty last paragraph is removed. This happens
                    // only when the body has more than one child, so the body never ends up empty.
                    if (a.Subdocument() == WelriTec.Core.WordSubdocument.HeaderTextBox
                        && currentTextBox.Body.ChildObjects.Count > 1
                        && currentTextBox.Body.ChildObjects.LastItem is WelriTec.Documents.Paragraph
                        && ((WelriTec.Documents.Paragraph)currentTextBox.Body.ChildObjects.LastItem).Items.Count == 0)
                    {
                        currentTextBox.Body.ChildObjects.RemoveAt(currentTextBox.Body.ChildObjects.Count - 1);
                    }
                }

                currentIndex++;
            }
        }

        protected override bool IsSectionBoundary(ChunkWriter2 A_0, WelriTec.Core.WordChunkType A_1)
        {
            if (A_1 != WelriTec.Core.WordChunkType.DocumentEnd)
            {
                return currentIndex != ((object)A_0 as TextBoxSubdocument).HeaderIndex();
            }

            return true;
        }

        /// <summary>
        /// 创建文本框子文档
        /// </summary>
        protected virtual HeaderFooterBase CreateSubdocument(DocReader A_0)
        {
            if (A_0.guz().mwv().ᜁ() != null)
            {
                textBoxCount = A_0.guz().mwv().ᜁ().Count;
            }

            subdocumentType = WelriTec.Core.WordSubdocument.TextBox;
            return (object)A_0.ᜀ(WelriTec.Core.WordSubdocument.TextBox) as TextBoxSubdocument;
        }

        private bool TryCreateTextBox(ChunkWriter2 A_0)
        {
            bool a = false;
            int b = A_0.guz().mwv().ᜁ(subdocumentType, currentIndex);
            // A key of 0 means no box for this index. Nothing is created, and WriteBody skips
            // reading the body.
            if (b != 0)
            {
                currentTextBox = new WelriTec.Fields.TextBox(edn);
                textBoxes.AddTextBox(b, currentTextBox);
                a = true;
            }

            return a;
        }

        /// <summary>
        /// 获取文本框使用
        /// </summary>
        internal WelriTec.Fields.TextBox ResolveTextBox(IPictureAttributes A_0, bool A_1)
        {
            WelriTec.Fields.TextBox a = textBoxes.GetTextBox(A_0.ᜦ());
            if (a == null)
            {
                return null;
            }

            EscherContainer b = null;
            a.SetShapeType(WelriTec.Documents.ShapeType.TextBox);
            // With no Escher entry for the key, the container stays null, but the format is still
            // read from the picture attributes.
            if (edn.Escher.ᜉ().ContainsKey(A_0.ᜦ()))
            {
                b = edn.Escher.ᜉ()[A_0.ᜦ()] as EscherContainer;
            }

            TextBoxFormatConverter.ReadFormatExtended(b, A_0, a.Format, A_1);
            return a;
        }

        internal WelriTec.Fields.TextBox GetTextBoxByIndex(int A_0)
        {
            return textBoxes.GetTextBox(A_0);
        }

        internal WelriTec.Fields.TextBox ResolveShapeTextBox(int A_0, WelriTec.Fields.ShapeObject A_1)
        {
            WelriTec.Fields.TextBox a = textBoxes.GetTextBox(A_0);
            if (a == null)
            {
                return a;
            }

            EscherContainer b = null;
            if (edn.Escher.ᜉ().ContainsKey(A_0))
            {
                b = edn.Escher.ᜉ()[A_0] as EscherContainer;
            }

            // For shapes found by index, the format flag is always true.
            TextBoxFormatConverter.ReadFormatExtended(b, A_1.FSPA, a.Format, true);
            return a;
        }
    }
}
