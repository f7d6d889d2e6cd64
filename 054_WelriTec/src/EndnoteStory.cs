using System;
using WelriTec.Core;

/// <summary>
/// Story for endnotes.
/// </summary>
[CLSCompliant(false)]
internal class EndnoteStory : StoryBase
{
    #region Constructor
    internal EndnoteStory(sprᝲ dPointer)
        : base(dPointer)
    {
        dType = WordSubdocument.Endnote;
    }
    #endregion

    #region Public
    /// <summary>
    /// Records the current endnote position.
    /// </summary>
    public override void ResetBoundary()
    {
        dPointer.ᜃ().inj().ᜇ(dPointer.ᜀ().ᝋ());
    }
    /// <summary>
    /// Completes the current endnote.
    /// </summary>
    public override void AppendParagraph()
    {
        dPointer.ᜃ().inj().ᜇ(dPointer.ᜀ().ᝋ());
        dPointer.ᜃ().inj().ᜇ(dPointer.ᜀ().ᝋ() + 3);
        ᜂ('\r');
    }
    #endregion
    #region Protected
    protected override void AdvancePosition(int num)
    {
        StoryPosition oParams = dPointer.ᜀ();
        oParams.ᜅ(oParams.ᝋ() + num);
    }
    #endregion
}
