/*
 * Footnote story: keeps its position counter in dPointer.ᜀ() (read by ភ, set by iym). At
 * boundaries and paragraph ends it records that counter through dPointer.ᜃ().ᜢ().
 */
using System;
using WelriTec.Core;

/// <summary>
/// Story for footnotes.
/// </summary>
[CLSCompliant(false)]
internal class FootnoteStory : StoryBase
{
    #region Constructor

    internal FootnoteStory(sprᝲ dPointer)
        : base(dPointer)
    {
        dType = WordSubdocument.Footnote;
    }
    #endregion

    #region Public

    /// <summary>
    /// Complete footnote.
    /// </summary>
    public override void AppendParagraph()
    {
        // Both entries are taken from the position before ᜂ writes the '\r': first the position
        // itself, then that position plus 3.
        dPointer.ᜃ().ᜢ().ᜇ(dPointer.ᜀ().ភ());
        dPointer.ᜃ().ᜢ().ᜇ(dPointer.ᜀ().ភ() + 3);
        ᜂ('\r');
    }
    /// <summary>
    /// Records the current footnote position.
    /// </summary>
    public override void ResetBoundary()
    {
        dPointer.ᜃ().ᜢ().ᜇ(dPointer.ᜀ().ភ());
    }
    #endregion

    #region Protected
    protected override void AdvancePosition(int num)
    {
        StoryPosition oParams = dPointer.ᜀ();
        // Moves the counter forward by num characters.
        oParams.iym(oParams.ភ() + num);
    }
    #endregion
}
