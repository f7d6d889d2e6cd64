// The page preview's legend LayoutElement under the IPropertyHolder names, as its chart twin ShapeLayout gives them
// (a ShapeLayout partial): the visibility and mode setters, and its one IElementSet getter (Frame; ShapeLayout's Elements).
internal partial class LayoutElement
{
    void IPropertyHolder.SetVisible(bool visible)
    {
        Visible(visible);
    }

    void IPropertyHolder.SetMode(LayoutMode2 mode)
    {
        Mode(mode);
    }

    IElementSet IPropertyHolder.GetElements()
    {
        return Frame();
    }
}
