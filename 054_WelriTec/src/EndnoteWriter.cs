/*
 * Writes endnote subdocument content (WordSubdocument.Endnote); each override works from the
 * shared PositionCursor's ᝋ() value, passing it to gsr().ᜇ or, plus a length, to ᜅ.
 */
using System;
using WelriTec.Core;

#pragma warning disable RCS1139
#pragma warning disable RCS1036
#pragma warning disable CS1591

[CLSCompliant(false)]
internal class EndnoteWriter : ChunkWriterBase
{
    #region Constructors (1) 

    internal EndnoteWriter(WriterContext doc)
        : base(doc)
    {
        this.djo = WordSubdocument.Endnote;
    }

    #endregion 
    #region Methods (3) 

    public override void ᜁ()
    {
        djb.ᜃ().gsr().ᜇ(djb.ᜀ().ᝋ());
        djb.ᜃ().gsr().ᜇ(djb.ᜀ().ᝋ() + 3);
        ᜂ('\r');
    }

    /// <summary>
    /// Unlike ᜁ, this passes only the current value and writes no carriage return.
    /// </summary>
    public override void ᜂ()
    {
        djb.ᜃ().gsr().ᜇ(djb.ᜀ().ᝋ());
    }

    protected override void ᜀ(int length)
    {
        PositionCursor f = djb.ᜀ();
        f.ᜅ(f.ᝋ() + length);
    }

    #endregion 
}
