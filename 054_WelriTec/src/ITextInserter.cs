internal interface ITextInserter
{
#if WELRITEC_ITEXTINSERTER_BODY_UNUSED // implemented and called by nothing built; WelriTec.Interface.IBody is declared nowhere and settled by no twin
    void InsertText(WelriTec.Interface.IBody body, string text, int start, int count);
#endif

#if WELRITEC_ITEXTINSERTER_BODY_UNUSED
    void InsertListText(WelriTec.Interface.IBody body, string text, int start, int count, WelriTec.Interface.IParagraphStyle paragraphStyle, WelriTec.Documents.ListStyle listStyle);
#endif

    /// <summary>
    /// This gives only a bool. TryValidateXhtml adds a message, and implementers must assign that
    /// out value on every return path.
    /// </summary>
    bool IsValidXhtml(string html, WelriTec.Documents.XHTMLValidationType validationType);

    bool TryValidateXhtml(string html, WelriTec.Documents.XHTMLValidationType validationType, out string message);
}
