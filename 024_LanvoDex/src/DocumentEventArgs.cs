/*
 * Carries one IPdfStream to event handlers and rejects null at construction, so Document is never
 * null.
 */
using System;
using LanvoDex.Actions;
internal class DocumentEventArgs : EventArgs
{
    private IPdfStream document;

    public IPdfStream Document
    {
        get
        {
            return this.document;
        }
    }

    public DocumentEventArgs(IPdfStream A_0)
    {
        int key = 8;
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }
        this.document = A_0;
    }
}
