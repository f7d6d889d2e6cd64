/*
 * Child element carrying one font collection index through an unchecked get/set Index property.
 */
using System;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Styles;

internal class FontReference : ChildElement
{
    #region Properties...

    public DmlFontCollectionIndex Index
    {
        get
        {
            return (this.fontIndex);
        }

        set
        {
            this.fontIndex = value;
        }
    }

    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Styles.DmlFontCollectionIndex fontIndex;
    #endregion
}
