// Written from its callers (the .doc driver DocExporter, DocumentExporter.2.2/.3.2/.4.2/.5.2/.6.2/.68): the halves of IDocumentEditor its
// callers use beside the Insert names, as ChunkWriter (its implementer) declares them.
using System;

internal partial interface IDocumentEditor
{
    /// <summary>
    /// The paragraph and table properties of the next paragraph mark (SetParagraphProperties sets them).
    /// </summary>
    ParagraphProperties2 GetFormat();
    /// <summary>
    /// The character properties of the next paragraph mark (SetAnchor sets them).
    /// </summary>
    BookmarkRef GetOtherProps();
    /// <summary>
    /// The style sheet (styles and fonts) the writer writes against.
    /// </summary>
    IParentNode GetPieces();
    /// <summary>
    /// The style index of the next paragraph (Length reads it).
    /// </summary>
    void SetWritePosition(int value);
    void WriteMultilineText(string text);
    void WriteFieldWithResult(string text);
    void WriteCellEnd(int depth);
    void WriteRowEnd(int depth, int cellCount);
    /// <summary>
    /// Writes the end of the named bookmark (InsertBookmark writes its start).
    /// </summary>
    void RemoveBookmark(string name);
}
