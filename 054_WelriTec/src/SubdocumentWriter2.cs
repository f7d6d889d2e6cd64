/*
 * Abstract writer for one subdocument: the constructor takes the document writer's streams, model
 * and pieces, then initializes layout, which records the starting stream position as StreamBase.
 */
using System;

/// <summary>
/// Base class for writers of a single subdocument.
/// </summary>
[CLSCompliant(false)]
internal abstract partial class SubdocumentWriter2 : ChunkWriter, ISubdocumentEditor
{
    public abstract void Flush();

    internal SubdocumentWriter2(WordDocumentWriter A_0)
        : base(A_0.Streams)
    {
        Model = A_0.Model;
        Pieces = A_0.GetPieces();
        // Called last so that an override already sees Model and Pieces.
        InitializeLayout();
    }

    #region Properties
    /// <summary>
    /// Gets Subdocument type.
    /// </summary>
    public WelriTec.Core.WordSubdocument Subdocument()
    {
        return Subdocument2;
    }
    #endregion

    #region Methods
    public virtual void Detach()
    {
        return;
    }

    public virtual void Reattach()
    {
        ((ChunkWriter)this).WriteChunk(WelriTec.Core.WordChunkType.ParagraphEnd);
    }

    protected override void InitializeLayout()
    {
        base.InitializeLayout();
        // Read after the base layout step, from the position of the stream that Streams.due()
        // returns.
        StreamBase = (int)Streams.due().Position;
    }

    public new virtual void AppendChar(char A_0)
    {
    }
    #endregion
}
