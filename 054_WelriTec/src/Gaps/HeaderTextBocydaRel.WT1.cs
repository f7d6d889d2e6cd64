// Header text-box story reader of the .doc import: the text-box reader over the HeaderTextBox subdocument, tied to the
// header/footer part CompoundDocumentFile read before it.
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class HeaderTextBocydaRel : TextBoxReader
{
    private HeaderFooterPart headerFooter;

    public HeaderTextBocydaRel(CompoundDocumentFile document) : base(document)
    {
        this.Subdocument = WordSubdocument.HeaderTextBox;
    }

    /// <summary>
    /// The header/footer part whose text boxes this story holds.
    /// </summary>
    internal void juf(HeaderFooterPart headerFooter)
    {
        this.headerFooter = headerFooter;
    }
}
