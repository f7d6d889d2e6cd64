namespace LanvoDex.General.Paper.Word.ToFlowDoucment{
    /// <summary>
    /// Enumeration representing the type of approach for
    /// document structure analysis and document conversion.
    /// </summary>
    internal enum RecognitionMode
    {
        /// <summary>
        /// (Not fully functional yet) Assumes text is segregated by textboxes and separated appropriately.
        /// </summary>
        Textbox = 0,
        /// <summary>
        /// Recognizes the document as flowing columns of text.
        /// </summary>
        Flow = 1
        }
}
