/// <summary>
/// Holds one DmlFontCollectionIndex value on top of HierarchyResourceHolder, reached through an
/// overloaded pair of same-named methods that act as getter and setter.
/// </summary>
internal class FontCollectionSetting : HierarchyResourceHolder
{
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Styles.DmlFontCollectionIndex fontCollectionIndex;
    
    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Styles.DmlFontCollectionIndex FontCollectionIndex()
    {
        return this.fontCollectionIndex;
    }
    
    public void FontCollectionIndex(LanvoDex.General.Paper.Drawing.Rendering.Dml.Styles.DmlFontCollectionIndex value)
    {
        this.fontCollectionIndex = value;
    }

}
