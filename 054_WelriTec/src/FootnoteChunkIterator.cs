/*
 * Walks footnote chunks through virtual hooks that subclasses override to choose the subdocument
 * type, the reader and the last-note test. AdvanceToNextChunk returns true only for a pending
 * chunk at a new stream position. GetChunkType turns the last note's chunk into DocumentEnd.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class FootnoteChunkIterator : ChunkIteratorBase
{
    /// <summary>
    /// Starting at -1 means a first pending chunk at any non-negative position counts as new.
    /// </summary>
    protected int lastPosition = -1;

    public FootnoteChunkIterator(DocumentContext context)
        : base(context)
    {
        // This virtual call runs any subclass override before that subclass's constructor body.
        AssignSubdocumentType();
    }

    public bool AdvanceToNextChunk()
    {
        bool result = false;
        bool hasPending = HasPendingChunk();
        if (hasPending)
        {
            // A repeat call at an unchanged position returns false, so one chunk is never reported
            // twice.
            result = jrz.dus().Position != lastPosition;
            lastPosition = (int)jrz.dus().Position;
        }
        return result;
    }

    protected override void __n5feceb66ffc86f38d952786c()
    {
        // The reader has to exist before base setup runs, so it is created first.
        this.CreateReader();
        base.__n5feceb66ffc86f38d952786c();
    }

    protected virtual bool HasPendingChunk()
    {
        int a = __n4b227777d4dd1fc61c6f884f(this.jud().mau(), base.jsc.Length);
        if (jsa.qvd().pew().fek().dzs(a))
        {
            // An index of zero gives false even when dzs accepts it.
            return a != 0;
        }
        return false;
    }

    protected virtual void AssignSubdocumentType()
    {
        base.jsg = WordSubdocument.Footnote;
    }

    protected virtual void CreateReader()
    {
        base.jsf = new FootnoteReader(jsa.qvd());
    }

    protected virtual bool IsLastNote()
    {
        if (jsa.qvd().pew().fek().dzr() != this.jua + 1)
        {
            return false;
        }
        return true;
    }

    public override WelriTec.Core.WordChunkType GetChunkType()
    {
        WelriTec.Core.WordChunkType chunkType = base.__n4fc82b26aecb47d2868c4efb();
        if (IsLastNote())
        {
            chunkType = WelriTec.Core.WordChunkType.DocumentEnd;
        }
        return chunkType;
    }
}
