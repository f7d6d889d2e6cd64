/*
 * Writes footnote subdocument content (WordSubdocument.Footnote); each override works from the
 * shared PositionCursor's ព() value, passing it to ᜡ().ᜇ or, plus a length, to hdu.
 */
using System;
using WelriTec.Core;

#pragma warning disable RCS1139
#pragma warning disable RCS1036
#pragma warning disable CS1591

[CLSCompliant(false)]
internal class FootnoteWriter : ChunkWriterBase
{

    #region Constructors (1) 
    internal FootnoteWriter(WriterContext doc)
        : base(doc)
    {
        this.djo = WordSubdocument.Footnote;
    }

    #endregion 
    #region Methods (3) 

    public override void ᜁ()
    {
        djb.ᜃ().ᜡ().ᜇ(djb.ᜀ().ព());
        djb.ᜃ().ᜡ().ᜇ(djb.ᜀ().ព() + 3);
        ᜂ('\r');
    }

    /// <summary>
    /// Unlike ᜁ, this passes only the current value and writes no carriage return.
    /// </summary>
    public override void ᜂ()
    {
        djb.ᜃ().ᜡ().ᜇ(djb.ᜀ().ព());
    }

    protected override void ᜀ(int length)
    {
        PositionCursor f = djb.ᜀ();
        f.hdu(f.ព() + length);
    }

    #endregion 
}
