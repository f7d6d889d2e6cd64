/*
 * Records footnote text-range boundaries at the reader's running FootnoteLength and advances that
 * counter as characters are added.
 */
using WelriTec.Core;
using System;

[CLSCompliant(false)]
internal class FootnoteSubdocument : SubdocumentBase
{
    internal FootnoteSubdocument(RTFReader reader) : base(reader)
    {
        this.subdocType = WordSubdocument.Footnote;
    }

    public override void InsertFootnoteMark()
    {
        // A mark gets two boundaries, one at the current footnote length and one three past it,
        // before its paragraph mark '\r' is appended.
        base.reader.Document.TextRanges.AddTextRange(base.reader.TextPosition.FootnoteLength);
        base.reader.Document.TextRanges.AddTextRange(base.reader.TextPosition.FootnoteLength + 3);
        this.AppendChar('\r');
    }

    public override void ResetPosition()
    {
        base.reader.Document.TextRanges.AddTextRange(base.reader.TextPosition.FootnoteLength);
    }

    protected override void AdvancePosition(int delta)
    {
        TextPosition position = base.reader.TextPosition;
        position.FootnoteLength = position.FootnoteLength + delta;
    }
}
