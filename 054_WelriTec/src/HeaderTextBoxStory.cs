/*
 * Header text box story: works like the base text box story but keeps a separate counter in
 * dPointer.ᜀ() (read by iyr, set by iys). It registers its chunks under
 * WordSubdocument.HeaderFooter rather than Main.
 */
using System;
using WelriTec.Core;

/// <summary>
/// Story for text boxes in headers and footers.
/// </summary>
[CLSCompliant(false)]
internal class HeaderTextBoxStory : TextBoxStory
{
    #region Constructor
    internal HeaderTextBoxStory(sprᝲ dPointer)
        : base(dPointer)
    {
        dType = WordSubdocument.HeaderTextBox;
    }
    #endregion

    #region Public

    /// <summary>
    /// Ends the current header text box.
    /// </summary>
    /// <param name="cp">The cp.</param>
    internal void WriteHeaderTextBoxEnd(int cp)
    {
        // Two paragraph-end chunks are written before the band chunk for cp.
        base.ᜀ(WordChunkType.ParagraphEnd);
        base.ᜀ(WordChunkType.ParagraphEnd);
        WriteTextBoxChunk(false, cp);
    }
    #endregion

    #region Overrides

    protected override void AdvancePosition(int num)
    {
        StoryPosition oParams = dPointer.ᜀ();
        oParams.iys(oParams.iyr() + num);
    }

    /// <summary>
    /// Unlike the base version, the front-page branch does not call ᜁ on the descriptor. Each call
    /// passes lastCharPos as the previous end, then moves it to the current counter and increments
    /// bandIndex, so bands are numbered 0, 1, 2 in write order.
    /// </summary>
    protected override void WriteTextBoxChunk(bool bIsFrontPage, int cp)
    {
        ChunkDescriptor oLastDiffBand = new ChunkDescriptor();
        ChunkRecord oLastDiffCharBand = new ChunkRecord();
        oLastDiffBand.ᜀ(1);
        if (bIsFrontPage == true)
        {
            oLastDiffCharBand.ᜁ(-1);
            oLastDiffCharBand.ᜀ(0x0);
        }
        else
        {
            oLastDiffCharBand.ᜁ((short)bandIndex);
            oLastDiffCharBand.ᜀ((byte)16);
            oLastDiffBand.ᜁ(cp);
            oLastDiffBand.ᜀ(0xFFFFFFFF);
        }
        dPointer.ᜃ().ini().ᜀ(WordSubdocument.HeaderFooter, oLastDiffBand, oLastDiffCharBand, lastCharPos);
        lastCharPos = dPointer.ᜀ().iyr();
        bandIndex++;
    }
    #endregion
}
