/*
 * Extends the editor with document-level access: built-in and custom properties, save and close,
 * named flags, and an editor for each subdocument.
 */
using System;

[CLSCompliant(false)]
internal interface IDocumentEditorHost : IDocumentEditor
{
    ContextSource Holder();
    BinarySectionFormat CustomProps();
    WelriTec.BuiltinDocumentProperties BuiltIn();
    WelriTec.CustomDocumentProperties CustomProperties();
    void Save();
    void SetFlag(string name, bool value);
    /// <summary>
    /// The returned editor is itself an IDocumentEditor.
    /// </summary>
    ISubdocumentEditor GetSubdocument(WelriTec.Core.WordSubdocument subdocument);
    void Close();
}
