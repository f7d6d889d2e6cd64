// Endnote story reader of the .doc import: the footnote reader over the Endnote subdocument and the endnote table.
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class EndnoteSource : FootnoteReader
{
    public EndnoteSource(CompoundDocumentFile document) : base(document)
    {
    }

    /// <summary>
    /// True when the reader stands on an endnote mark it has not reported yet (DocumentChunkReader.HasNoteMoved).
    /// </summary>
    internal bool jtu()
    {
        return this.HasMoved;
    }

    protected override void Owner()
    {
        this.Subdocument = WordSubdocument.Endnote;
    }

    // The endnote story is split at the endnote positions (LineCursor), not the footnote ones.
    protected override void CreateFootnoteTable()
    {
        this.PieceDescriptors = new LineCursor(this.Context.GetPieceTable());
    }

    protected override bool PreviousChunk()
    {
        int position = this.GetCharacterPosition(this.Cursor.GetRangeStart(), this.currentText.Length);
        if (this.Context.GetPieceTable().GetSubdocuments().GetEndnotes().ContainsPosition(position))
        {
            return position != 0;
        }
        return false;
    }

    protected override bool IsLastFootnote()
    {
        return this.Context.GetPieceTable().GetSubdocuments().GetEndnotes().GetCount() == this.ChunkIndex2 + 1;
    }
}
