/*
 * Header variant of TextBoxWriter, tagged WordSubdocument.HeaderTextBox. It keeps the same record
 * scheme but files each record under WordSubdocument.HeaderFooter, takes hgu from the cursor's
 * hdz() rather than hdx(), and its start record omits paragraph.ᜁ(0). WriteHeaderBoxEnd emits two
 * ParagraphEnd chunks before the closing record, where WriteParagraphEnd emits one.
 */
using System;
using WelriTec.Core;

#pragma warning disable RCS1139
#pragma warning disable RCS1036
#pragma warning disable CS1591

[CLSCompliant(false)]
internal class HeaderTextBoxWriter : TextBoxWriter
{

    #region Constructors (1) 

    internal HeaderTextBoxWriter(WriterContext doc)
        : base(doc)
    {
        this.djo = WordSubdocument.HeaderTextBox;
    }

    #endregion 

    #region Methods (3) 
    internal void WriteHeaderBoxEnd(int newtextboxRootParaId)
    {
        base.ᜀ(WordChunkType.ParagraphEnd);
        base.ᜀ(WordChunkType.ParagraphEnd);
        WriteBoxContent(false, newtextboxRootParaId);
    }

    protected override void ᜀ(int length)
    {
        PositionCursor f = djb.ᜀ();
        f.hea(f.hdz() + length);
    }

    protected override void WriteBoxContent(bool isStart, int rootParaId)
    {
        SprmCollection paragraph = new SprmCollection();
        SprmBuilder f = new SprmBuilder();
        paragraph.ᜀ(1);
        if (isStart)
        {
            f.ᜁ((short)-1);
            f.ᜀ((byte)0);
        }
        else
        {
            f.ᜁ((short)hgv);
            f.ᜀ((byte)16);
            paragraph.ᜁ(rootParaId);
            paragraph.ᜀ(uint.MaxValue);
        }
        djb.ᜃ().ᜐ().ᜀ(WordSubdocument.HeaderFooter, paragraph, f, hgu);
        hgu = djb.ᜀ().hdz();
        hgv++;
    }

    #endregion 
}
