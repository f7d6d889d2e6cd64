/*
 * Reads the footnote subdocument as chunks: the constructor selects WordSubdocument.Footnote,
 * Initialize installs a FootnoteReader over Document.jnd() before base initialization, and
 * GetChunkType reports DocumentEnd once feg() equals abuq + 1. ShouldAdvance reports a reference
 * only once for each Source position.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class FootnoteChunkReader : ChunkBase
{
    protected int lastPosition = -1;

    public FootnoteChunkReader(DocumentWriter writer) : base(writer)
    {
        SetFootnoteSubdocument();
    }

    public bool ShouldAdvance()
    {
        // Returns true only when HasReference holds and Source.puv().Position differs from the
        // position recorded at the previous such check. lastPosition starts at -1 and is updated
        // only when a reference is found.
        bool result = false;
        bool hasReference = HasReference();
        if (hasReference)
        {
            if (Source.puv().Position == lastPosition)
            {
                result = false;
            }
            else
            {
                result = hasReference;
            }
            lastPosition = (int)Source.puv().Position;
        }
        return result;
    }

    protected override void Initialize()
    {
        CreatePositions();
        base.Initialize();
    }

    protected virtual bool HasReference()
    {
        int span = ComputeSpan(abut().acxa(), Text.Length);
        if (Document.jnd().abwd().abaj().fei(span))
        {
            return span != 0;
        }
        return false;
    }

    protected virtual void SetFootnoteSubdocument()
    {
        Subdocument = WordSubdocument.Footnote;
    }

    protected virtual void CreatePositions()
    {
        Positions = new FootnoteReader(Document.jnd());
    }

    protected virtual bool IsAtChunkEnd()
    {
        if (Document.jnd().abwd().abaj().feg() != abuq + 1)
        {
            return false;
        }
        return true;
    }

    public override WordChunkType GetChunkType()
    {
        WordChunkType chunkType = base.ReadChunkType();
        if (IsAtChunkEnd())
        {
            chunkType = WordChunkType.DocumentEnd;
        }
        return chunkType;
    }
}
