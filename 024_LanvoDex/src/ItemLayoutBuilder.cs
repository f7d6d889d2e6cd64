internal partial class ItemLayoutBuilder : spr3574
{
    #region Properties
    public spr5753 Items
    {
        get { return items; }
        set { items = value; }
    }
    #endregion

    /// <summary>
    /// Returns a new LayoutResult whose Shape already holds a fresh LabelOffset, so each call
    /// yields an independent instance.
    /// </summary>
    protected override spr5981 CreateFormat()
    {
        LayoutResult overlayProperites = new LayoutResult();
        overlayProperites.Shape = new LabelOffset();
        return overlayProperites;
    }
}
