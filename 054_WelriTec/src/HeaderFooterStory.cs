using System;
using WelriTec.Core;

/// <summary>
/// Story for headers and footers.
/// </summary>
[CLSCompliant(false)]
internal partial class HeaderFooterStory : StoryBase
{
    #region Fields

    private HeaderType dhType;
    private int dhStart;
    private int sectionIndex;
    #endregion

    #region Constructor

    internal HeaderFooterStory(sprᝲ dPointer)
        : base(dPointer)
    {
        dType = WordSubdocument.HeaderFooter;
    }
    #endregion
    #region Private

    /// <summary>
    /// Gets or sets the current header/footer type.
    /// </summary>
    internal HeaderType CurrentHeaderType
    {
        get { return dhType; }
        set
        {
            if (value < dhType)
            {
                throw new ArgumentOutOfRangeException(string.Format(WelriTec.Collections.ColumnCollection.b("", 4), dhType));
            }
            AdvanceToHeaderType(value);
        }
    }
    #endregion 
    #region Public
    /// <summary>
    /// Completes the current section and starts tracking the next one.
    /// </summary>
    internal void StartNextSection()
    {
        CurrentHeaderType = HeaderType.FooterPrimary;

        sectionIndex++;
        dhStart = (sectionIndex + 1) * 6 + 1;
        dhType = HeaderType.EvenHeader;
    }

    protected override void AdvancePosition(int num)
    {
        StoryPosition oParams = dPointer.ᜀ();
        oParams.ᜠ(oParams.ត() + num);
    }
    protected override void ᜂ()
    {
        base.ᜂ();

        int pSectionCount = dPointer.ᜄ().ᜂ();
        dPointer.ᜃ().ᜀ(new int[7 + pSectionCount * 6 + 1]);
        ResetTrackingStart();
        dhType = HeaderType.EvenHeader;

        enh = 4050;
        eni = 4500;
        enj = 5000;
    }
    /// <summary>
    /// Clears the first tracking entries and sets the start of the tracking block.
    /// </summary>
    private void ResetTrackingStart()
    {
        for (int x = 0; x < 6; x++)
            dPointer.ᜃ().inn()[x] = 0;
        dhStart = 7;
    }
    #endregion 
}
