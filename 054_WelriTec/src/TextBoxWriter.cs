/*
 * Writes text box subdocument content plus records built from a SprmCollection and a SprmBuilder,
 * passed to djb.ᜃ().ᜐ().ᜀ under WordSubdocument.Main; ᜀ() writes two carriage returns then a start
 * record, while ᜄ() and WriteParagraphEnd end with a non-start record.
 */
using System;
using WelriTec.Core;

#pragma warning disable RCS1139
#pragma warning disable RCS1036
#pragma warning disable CS1591

[CLSCompliant(false)]
internal partial class TextBoxWriter : ChunkWriterBase
{
    #region Constructors (1) 

    internal TextBoxWriter(WriterContext doc)
        : base(doc)
    {
        this.djo = WordSubdocument.TextBox;
    }

    #endregion 
    #region Methods (4) 
    public override void ᜀ()
    {
        for (int j = 0; j < 2; j++)
            base.ᜂ('\r');
        WriteBoxContent(true, 0);
    }

    public override void ᜄ()
    {
        base.ᜏ();
        WriteBoxContent(false, 0);
    }

    internal void WriteParagraphEnd(int newtextboxRootParaId)
    {
        base.ᜀ(WordChunkType.ParagraphEnd);
        WriteBoxContent(false, newtextboxRootParaId);
    }

    protected override void ᜀ(int length)
    {
        PositionCursor f = djb.ᜀ();
        f.hdy(f.hdx() + length);
    }

    protected virtual void WriteBoxContent(bool isStart, int rootParaId)
    {
        SprmCollection paragraph = new SprmCollection();
        SprmBuilder f = new SprmBuilder();
        paragraph.ᜀ(1);
        // Start records pass -1, 0 and rootParaId 0; other records pass hgv as it stood before
        // this record, 16, the given rootParaId and uint.MaxValue.
        if (isStart)
        {
            f.ᜁ((short)-1);
            f.ᜀ((byte)0);
            paragraph.ᜁ(0);
        }
        else
        {
            f.ᜁ((short)hgv);
            f.ᜀ((byte)16);
            paragraph.ᜁ(rootParaId);
            paragraph.ᜀ(uint.MaxValue);
        }
        djb.ᜃ().ᜐ().ᜀ(WordSubdocument.Main, paragraph, f, hgu);
        // hgu is read by the call above before this update, so each record receives the hdx()
        // value taken after the previous record.
        hgu = djb.ᜀ().hdx();
        hgv++;
    }

    #endregion 
}
