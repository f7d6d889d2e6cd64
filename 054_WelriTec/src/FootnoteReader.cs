/*
 * Reads the footnote subdocument with a paragraph cursor and reports whether the stream has moved
 * while the reader sits at a nonzero footnote position. Virtual hooks choose the subdocument, the
 * cursor and the end test, so a subclass can reuse the same flow.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class FootnoteReader : SubdocumentReader
{
    /// <summary>
    /// Starts at -1 so that the first check inside a footnote reports a move for any real stream
    /// position.
    /// </summary>
    protected int lastPosition = -1;

    public FootnoteReader(CompoundDocumentFile document) : base(document)
    {
        this.Owner();
    }

    public bool HasMoved
    {
        get
        {
            bool moved = false;
            bool inFootnote = this.PreviousChunk();
            if (inFootnote)
            {
                moved = this.FileStream.GetStream().Position != this.lastPosition;
                // Recording the position makes this getter stateful: a second read with no stream
                // movement in between returns false.
                this.lastPosition = (int) this.FileStream.GetStream().Position;
            }
            return moved;
        }
    }

    protected override void Reset()
    {
        this.CreateFootnoteTable();
        base.Reset();
    }

    protected virtual bool PreviousChunk()
    {
        int position = this.GetCharacterPosition(this.Cursor.GetRangeStart(), this.currentText.Length);
        if (this.Context.GetPieceTable().GetSubdocuments().GetFootnotes().ContainsPosition(position))
        {
            // Position 0 counts as not being in a footnote, even when the footnote table contains
            // it.
            return position != 0;
        }
        return false;
    }

    protected virtual void Owner()
    {
        this.Subdocument = WordSubdocument.Footnote;
    }

    protected virtual void CreateFootnoteTable()
    {
        this.PieceDescriptors = new ParagraphCursor(this.Context.GetPieceTable());
    }

    protected virtual bool IsLastFootnote()
    {
        return this.Context.GetPieceTable().GetSubdocuments().GetFootnotes().GetCount() == this.ChunkIndex2 + 1;
    }

    public override WordChunkType NextChunk()
    {
        WordChunkType chunkType = base.Kind();
        if (this.IsLastFootnote())
        {
            chunkType = WordChunkType.DocumentEnd;
        }
        return chunkType;
    }
}
