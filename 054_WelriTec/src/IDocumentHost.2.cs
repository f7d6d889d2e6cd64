using System;

/// <summary>
/// Editor for a whole document, adding properties, saving and subdocuments.
/// </summary>
[CLSCompliant(false)]
internal interface IDocumentHost : IDocumentEditor
{
    ContextSource Holder();
    SectionFormat CustomProps();
    WelriTec.BuiltinDocumentProperties BuiltIn();
    WelriTec.CustomDocumentProperties CustomProperties();
    void Save();
    void SetFlag(string name, bool value);
    /// <summary>
    /// Opens a separate editor scoped to one subdocument.
    /// </summary>
    ISubdocumentEditor OpenSubdocument(WelriTec.Core.WordSubdocument subdocument);
    void Close();
}
