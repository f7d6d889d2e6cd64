internal interface ITextInserter
{
    void InsertText(WelriTec.Interface.IBody body, string text, int start, int count);

    void InsertListText(WelriTec.Interface.IBody body, string text, int start, int count, WelriTec.Interface.IParagraphStyle paragraphStyle, WelriTec.Documents.ListStyle listStyle);

    /// <summary>
    /// This gives only a bool. TryValidateXhtml adds a message, and implementers must assign that
    /// out value on every return path.
    /// </summary>
    bool IsValidXhtml(string html, WelriTec.Documents.XHTMLValidationType validationType);

    bool TryValidateXhtml(string html, WelriTec.Documents.XHTMLValidationType validationType, out string message);
}
