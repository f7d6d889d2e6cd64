using System;
using WelriTec.Core;

/// <summary>
/// Story for annotations.
/// </summary>
[CLSCompliant(false)]
internal class AnnotationStory : StoryBase
{
    #region Constructor
    internal AnnotationStory(sprᝲ dPointer)
        : base(dPointer)
    {
        dType = WordSubdocument.Annotation;
    }
    #endregion

    #region Public
    /// <summary>
    /// Completes the current annotation.
    /// </summary>
    public override void AppendParagraph()
    {
        dPointer.ᜃ().ᜉ().ᜇ(dPointer.ᜀ().iyo());
        dPointer.ᜃ().ᜉ().ᜇ(dPointer.ᜀ().iyo() + 3);
        ᜂ('\r');
    }
    /// <summary>
    /// Records the current annotation position and writes an annotation chunk.
    /// </summary>
    public override void ResetBoundary()
    {
        dPointer.ᜃ().ᜉ().ᜇ(dPointer.ᜀ().iyo());
        base.ᜀ(WordChunkType.Annotation);
    }
    #endregion
    #region Protected
    protected override void AdvancePosition(int num)
    {
        StoryPosition oParams = dPointer.ᜀ();
        oParams.ᜁ(oParams.iyo() + num);
    }
    #endregion
}
