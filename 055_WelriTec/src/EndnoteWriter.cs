/*
 * Reuses FootnoteWriter's reading loop for endnotes. Only the subdocument opened, the count source
 * and the note type change, and the type is what makes DocumentWriter2 file these notes under
 * Endnotes.
 */
using WelriTec;
using WelriTec.Fields;

internal partial class DocumentWriter2
{
    /// <summary>
    /// 尾注
    /// </summary>
    internal class EndnoteWriter : DocumentWriter2.FootnoteWriter
    {
        public EndnoteWriter()
        {
        }

        /// <summary>
        /// 创建尾注子文档
        /// </summary>
        protected override HeaderFooterBase CreateSubdocument(DocReader A_0)
        {
            // As for footnotes, the limit is one less than the reported count.
            footnoteLimit = A_0.guz().mww().ᜇ() - 1;
            return (object)A_0.ᜀ(WelriTec.Core.WordSubdocument.Endnote) as EndnoteSubdocument;
        }

        /// <summary>
        /// 创建尾注类,为集合添加项
        /// </summary>
        protected override void CreateFootnote(FootnoteContext A_0)
        {
            currentFootnote = new WelriTec.Fields.Footnote(edn);
            currentFootnote.FootnoteType = WelriTec.FootnoteType.Endnote;
            footnotes.Add(currentFootnote);
        }
    }
}
