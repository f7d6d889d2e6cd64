using System;
using WelriTec.Core;

/// <summary>
/// Story for text boxes.
/// </summary>
[CLSCompliant(false)]
internal class TextBoxStory : StoryBase
{
    #region Fields

    protected int lastCharPos;
    protected int bandIndex;
    #endregion

    #region Constructor
    internal TextBoxStory(sprᝲ dPointer)
        : base(dPointer)
    {
        dType = WordSubdocument.TextBox;
    }
    #endregion

    #region Overrides

    /// <summary>
    /// Completes the textbox process
    /// </summary>
    public override void AppendParagraph()
    {
        int parNum = 0;
        while (parNum < 2)
        {
            base.ᜂ('\r');
            parNum++;
        }
        WriteTextBoxChunk(true, 0);
    }

    public override void CloseTextBox()
    {
        base.ᜐ();
        WriteTextBoxChunk(false, 0);
    }
    /// <summary>
    /// Ends the current paragrah by adding "ParagraphEnd" Word chunk.
    /// </summary>
    /// <param name="cp">The character position where this chunk ends</param>
    internal void WriteParagraphEnd(int cp)
    {
        base.ᜀ(WordChunkType.ParagraphEnd);
        WriteTextBoxChunk(false, cp);
    }

    protected override void AdvancePosition(int num)
    {
        StoryPosition oParams = dPointer.ᜀ();
        oParams.iyq(oParams.iyp() + num);
    }

    /// <summary>
    /// Writes a text box chunk of the main document.
    /// </summary>
    /// <param name="bIsFrontPage">Whether the closing chunk is written.</param>
    /// <param name="cp">The character position.</param>
    protected virtual void WriteTextBoxChunk(bool bIsFrontPage, int cp)
    {
        ChunkDescriptor oLastDiffBand = new ChunkDescriptor();
        ChunkRecord oLastDiffCharBand = new ChunkRecord();
        oLastDiffBand.ᜀ(1);
        if (bIsFrontPage == true)
        {
            oLastDiffCharBand.ᜁ(-1);
            oLastDiffCharBand.ᜀ(0x0);
            oLastDiffBand.ᜁ(0);
        }
        else
        {
            oLastDiffCharBand.ᜁ((short)bandIndex);
            oLastDiffCharBand.ᜀ((byte)16);
            oLastDiffBand.ᜁ(cp);
            oLastDiffBand.ᜀ(0xFFFFFFFF);
        }
        dPointer.ᜃ().ini().ᜀ(WordSubdocument.Main, oLastDiffBand, oLastDiffCharBand, lastCharPos);
        lastCharPos = dPointer.ᜀ().iyp();
        bandIndex++;
    }
    #endregion
}
