/*
 * Base for readers that walk one subdocument of a compound Word file through a range cursor that
 * each subclass creates in Reset. Construction runs Setup, which calls Initialize: it takes the
 * document's context, calls Reset to select piece 0 and position the stream, then loads the range
 * and paragraph. Each SeekTo advances either the header kind or the chunk index when the offset
 * crosses the cursor's boundary, then reloads the range and paragraph.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal abstract class SubdocumentReader : DocumentChunkReader, FootnotePart
{
    protected int PieceIndex;
    protected HeaderType HeaderKind2;
    protected int ChunkIndex2;
    private bool pieceAdvanced;
    private CompoundDocumentFile document;

    public SubdocumentReader(CompoundDocumentFile document) : base(document.FileStream)
    {
        this.document = document;
        this.TextStore = document.Owner;
        this.CharacterOffset = document.CurrentStyleIndex;
        this.document.SavePosition();
        // Setup runs from this constructor, before any subclass constructor body, so a Reset
        // override can rely only on state that is set here or in Initialize.
        this.Setup();
    }

    public WordSubdocument SubdocumentType
    {
        get
        {
            return this.Subdocument;
        }
    }

    public HeaderType HeaderKind
    {
        get
        {
            return this.HeaderKind2;
        }
    }

    public int ChunkIndex
    {
        get
        {
            return this.ChunkIndex2;
        }
    }

    public RangeCursorBase Cursor
    {
        get
        {
            return this.PieceDescriptors;
        }
    }

    internal bool HasAdvanced
    {
        get
        {
            return this.pieceAdvanced;
        }
    }

    public override ChunkInfo GetCurrentChunk()
    {
        int position = this.GetCharacterPosition(this.Cursor.GetAnchor(), 1);
        return this.Context.GetFileInfo().GetChunkTable().GetOrCreateEntry(this.Subdocument, position);
    }

    public virtual void Initialize()
    {
        this.Context = this.document.Context;
        this.Reset();
        this.LoadRange();
        this.LoadParagraph();
    }

    public virtual void SelectPiece(int index)
    {
        this.ChunkIndex2 = index;
        this.MoveToPiece();
    }

    protected virtual void Reset()
    {
        this.SelectPiece(0);
    }

    protected override long FindNextBoundary(long length)
    {
        long limited = base.FindNextBoundary(length);
        // Clamps the next boundary to the current cursor's end offset, so a read stops there.
        return Math.Min(limited, this.Cursor.GetEndOffset());
    }

    protected override void Setup()
    {
        this.Initialize();
    }

    protected virtual void MoveToPiece()
    {
        this.FileStream.GetStream().Position = this.Cursor.GetAdjustment(this.ChunkIndex2);
    }

    protected override void SeekTo(long offset)
    {
        this.pieceAdvanced = false;
        base.SeekTo(offset);
        if (this.Subdocument == WordSubdocument.HeaderFooter)
        {
            if ((this.Cursor as HeaderCursor).TryAdvanceStory(offset, this.HeaderKind2))
            {
                // Header and footer stories advance by stepping to the next HeaderType value
                // rather than the chunk index.
                this.HeaderKind2++;
            }
        }
        else if (this.Cursor.ContainsOffset(offset))
        {
            this.ChunkIndex2++;
            // Marks that this seek crossed into the next piece; HasAdvanced reports this until the
            // next SeekTo clears it.
            this.pieceAdvanced = true;
        }
        this.LoadRange();
        this.LoadParagraph();
    }

    public override void Release()
    {
        this.document.SavePosition();
        base.Release();
    }
}
