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

    // The header text-box story has its own cursor (ImageCursor, over PlcfHdrtxbxTxt); the text-box reader's positions
    // are replaced before the first box is read.
    protected override void Reset()
    {
        base.Reset();
        this.PieceDescriptors = new ImageCursor(this.Context.GetPieceTable());
        this.SelectPiece(0);
    }
}
