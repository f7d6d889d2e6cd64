namespace LanvoDex
{
    // Written from its callers (PdfPageBase text extraction: ProcessContent fills TextRunTable, ExtractText
    // sorts its keys into lines). Nested, because the global names TextRunInfo/TextRun are other classes.
    public abstract partial class PdfPageBase
    {
        /// <summary>
        /// One run of extracted text, keyed in TextRunTable by "row{SeparatorChar}column": the shown text,
        /// the decoded text and its measured width.
        /// </summary>
        internal struct TextRunInfo
        {
            internal string Label;
            internal string Key;
            internal double Weight;
        }
    }
}
