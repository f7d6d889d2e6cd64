/*
 * Reads the text-box subdocument, walking it with a text-box cursor that Reset sets up before the
 * base selects piece 0.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class TextBoxReader : SubdocumentReader
{
    public TextBoxReader(CompoundDocumentFile document) : base(document)
    {
        this.Subdocument = WordSubdocument.TextBox;
    }

    protected override void Reset()
    {
        this.PieceDescriptors = new TextBoxCursor(this.Context.GetPieceTable());
        base.Reset();
    }
}
