/*
 * Variant of TextBoxWriter for text boxes in headers and footers. It takes its count from a
 * different collection and opens the HeaderTextBox subdocument. TextBoxWriter.WriteBody also trims
 * an empty trailing paragraph from each of these boxes.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentWriter2
{
    internal class HeaderTextBoxWriter : DocumentWriter2.TextBoxWriter
    {
        public HeaderTextBoxWriter()
        {
        }

        /// <summary>
        /// 创建页眉页脚中的文本框子文档
        /// </summary>
        protected override HeaderFooterBase CreateSubdocument(DocReader A_0)
        {
            if (A_0.guz().mwv().ᜂ() != null)
            {
                // If the collection is null, textBoxCount keeps its current value.
                textBoxCount = A_0.guz().mwv().ᜂ().Count;
            }

            subdocumentType = WelriTec.Core.WordSubdocument.HeaderTextBox;
            return (object)A_0.ᜀ(WelriTec.Core.WordSubdocument.HeaderTextBox) as HeaderTextBoxSubdocument;
        }

        protected override bool IsSectionBoundary(ChunkWriter2 A_0, WelriTec.Core.WordChunkType A_1)
        {
            if (A_1 != WelriTec.Core.WordChunkType.DocumentEnd)
            {
                return currentIndex != ((object)A_0 as HeaderTextBoxSubdocument).HeaderIndex();
            }

            return true;
        }
    }
}
