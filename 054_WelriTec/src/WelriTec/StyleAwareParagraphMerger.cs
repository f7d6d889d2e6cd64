/*
 * Merges two document nodes through the styled base merger and exposes that as a comparer. Code
 * 130 is treated as special on top of the base rules.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

namespace WelriTec
{
    internal class StyleAwareParagraphMerger : StyledParagraphMergerBase, IDocumentComparer
    {
        internal StyleAwareParagraphMerger(ParagraphMergeContext context, StyleCollection styles)
            : base(context, styles)
        {
        }

        /// <summary>
        /// Only the two nodes go to MergeNodes.
        /// </summary>
        DocumentObject IDocumentComparer.Compare(DocumentObject original, DocumentObject revised, bool option, IComparisonCallback callback)
        {
            return MergeNodes(original, revised);
        }

        protected override void MergeParagraphPair(ParagraphBase target, ParagraphBase source)
        {
            MergeParagraphs(target, source);
        }

        protected override bool IsSpecialCode(int code, object value, ParagraphBase paragraph)
        {
            // Code 130 returns true without consulting the base check.
            return IsReservedCode(code) || base.IsSpecialCode(code, value, paragraph);
        }

        private static bool IsReservedCode(int code)
        {
            return code == 130;
        }
    }
}
