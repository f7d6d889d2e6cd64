/*
 * Reads the footnote subdocument into a list of notes and serves them in order to the main body
 * writer. WriteBody creates footnoteLimit notes, setting the subdocument to each index before
 * filling that note's text body. It then resets footnoteIndex, so NextFootnote starts from the
 * first note. CreateSubdocument and CreateFootnote are the hooks that EndnoteWriter overrides.
 */
using System;
using System.Collections.Generic;
using WelriTec.Fields;

internal partial class DocumentWriter2
{
    internal class FootnoteWriter : DocumentWriter2.PartWriter
    {
        protected WelriTec.Fields.Footnote currentFootnote;
        /// <summary>
        /// Shared cursor: the write position in WriteBody, then the read position for NextFootnote.
        /// DocumentWriter2.ResolveCustomMarker reads it, together with footnotes, to inspect the
        /// note after the current one.
        /// </summary>
        internal int footnoteIndex;
        protected int footnoteLimit;
        internal List<WelriTec.Fields.Footnote> footnotes = new List<WelriTec.Fields.Footnote>();

        public FootnoteWriter()
        {
        }

        internal override void WriteBody(DocReader A_0)
        {
            HeaderFooterBase a = CreateSubdocument(A_0);
            a.AdvanceState(A_0.__n01485efd6a05ab365aec7ee8());
            // The limit is one less than the reported count. For example, a count of 4 gives 3
            // notes, and a count of 0 or 1 gives none.
            for (int b = 0; b < footnoteLimit; b++)
            {
                CreateFootnote((FootnoteContext)a);
                a.SetIndex(footnoteIndex);
                ᜀ((ChunkWriter2)a, currentFootnote.TextBody);
                footnoteIndex++;
            }

            footnoteIndex = 0;
        }

        /// <summary>
        /// 下一脚注
        /// </summary>
        internal WelriTec.Fields.Footnote NextFootnote()
        {
            if (footnoteIndex >= footnotes.Count)
            {
                return null;
            }

            return footnotes[footnoteIndex++];
        }

        /// <summary>
        /// 创建脚注子文档
        /// </summary>
        protected virtual HeaderFooterBase CreateSubdocument(DocReader A_0)
        {
            footnoteLimit = A_0.guz().ᜢ().ᜇ() - 1;
            return (object)A_0.ᜀ(WelriTec.Core.WordSubdocument.Footnote) as FootnoteSubdocument;
        }

        /// <summary>
        /// 创建脚注类,为集合添加项
        /// </summary>
        protected virtual void CreateFootnote(FootnoteContext A_0)
        {
            currentFootnote = new WelriTec.Fields.Footnote(edn);
            currentFootnote.FootnoteType = WelriTec.FootnoteType.Footnote;
            footnotes.Add(currentFootnote);
        }

        protected override bool IsSectionBoundary(ChunkWriter2 A_0, WelriTec.Core.WordChunkType A_1)
        {
            // While on the current note, only DocumentEnd ends its body. Any other index ends it
            // at once.
            if (((object)A_0 as FootnoteSubdocument).HeaderIndex() == footnoteIndex)
            {
                return A_1 == WelriTec.Core.WordChunkType.DocumentEnd;
            }

            return true;
        }
    }
}
