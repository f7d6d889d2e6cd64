/*
 * Declares an editing surface that holds a target range and an anchor and accepts paragraph
 * properties. It inserts many kinds of content: chunks, characters, symbols, fields, pictures,
 * text boxes, form fields, bookmarks, watermarks and plain text. ISubdocumentEditor and
 * IDocumentEditorHost both extend it, so any change here reaches every implementer of either.
 */
using System;

[CLSCompliant(false)]
internal partial interface IDocumentEditor
{
    int Length();
    BookmarkRef Target();
    void SetTarget(BookmarkRef value);
    void SetParagraphProperties(ParagraphProperties2 value);
    void SetAnchor(BookmarkRef value);
    DocumentDrawing Drawing();
    ListStyleTracker Selection();
    void InsertChunk(WelriTec.Core.WordChunkType type);
    void InsertChar(char value);
    void InsertSymbol(int charCode, int fontIndex);
    void InsertField(string code, WelriTec.Fields.Field field, bool update);
    bool IsEmpty();
    void Clear();
    void InsertPicture(WelriTec.Fields.DocPicture picture);
    /// <summary>
    /// There are three picture overloads: a bare one, one with explicit width and height, and one
    /// taking a format object.
    /// </summary>
    void InsertPicture(WelriTec.Fields.DocPicture picture, int width, int height);
    void InsertPicture(WelriTec.Fields.DocPicture picture, PictureFormat format);
    /// <summary>
    /// Unlike the other inserts, text box insertion returns an int.
    /// </summary>
    int InsertTextBox(WelriTec.Formatting.TextBoxFormat format);
    void InsertFormField(string name, FormFieldRecord data);
    void InsertBookmark(string name, WelriTec.BookmarkStart start);
    void InsertWatermark(WelriTec.WatermarkBase watermark, UnitConverter unit, float value);
    void InsertText(string text);
}
