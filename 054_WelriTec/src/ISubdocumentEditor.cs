/*
 * Adds subdocument identity, flushing, and detach and reattach to the editor.
 */
using System;

[CLSCompliant(false)]
internal interface ISubdocumentEditor : IDocumentEditor
{
    WelriTec.Core.WordSubdocument Subdocument();
    void Flush();
    void Detach();
    void Reattach();
}
