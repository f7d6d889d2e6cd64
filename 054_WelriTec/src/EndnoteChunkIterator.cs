/*
 * Reuses the footnote iterator for endnotes. It changes only the subdocument type, the reader, and
 * the fel() lookups that replace the base's fek() calls. Advancing and marking the last chunk as
 * DocumentEnd are inherited unchanged.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class EndnoteChunkIterator : FootnoteChunkIterator
{
    public EndnoteChunkIterator(DocumentContext context)
        : base(context)
    {
    }

    protected override bool HasPendingChunk()
    {
        int a = __n4b227777d4dd1fc61c6f884f(jud().mau(), jsc.Length);
        if (this.jsa.qvd().pew().fel().dzs(a))
        {
            return a != 0;
        }

        return false;
    }

    protected override void AssignSubdocumentType()
    {
        base.jsg = WordSubdocument.Endnote;
    }

    protected override void CreateReader()
    {
        this.jsf = new EndnoteReader(this.jsa.qvd());
    }

    /// <summary>
    /// The last endnote is the one where jua + 1 equals dzr().
    /// </summary>
    protected override bool IsLastNote()
    {
        if (this.jsa.qvd().pew().fel().dzr() != this.jua + 1)
        {
            return false;
        }
        return true;
    }
}
