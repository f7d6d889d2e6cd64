// Written from its caller (EntryIndexer.Nodes WriteContent: SetFixed/SetHorizontalAuto/SetVerticalAuto
// from the part's ViewNode IsFixed/IsHorizontalAuto/IsVerticalAuto): the setters of the three automatic-placement flags both
// implementers hold and the interface reads back as IsWrapped()/IsVisible()/IsEnabled() (TextBoxLayout autoLeft/autoTop/
// autoSize, CellViewport leftAuto/topAuto/sizeAuto; the explicit left/top/width/height setters clear them). The horizontal
// flag is the left one, the vertical the top one; IsFixed is the size one, as the writers place a part explicitly
// (WriteStyleProperties) unless it is both auto-placed (GetIsAutoSized) and fixed.
internal partial interface ITextLayout
{
    void SetFixed(bool value);

    void SetHorizontalAuto(bool value);

    void SetVerticalAuto(bool value);
}

internal partial class TextBoxLayout
{
    void ITextLayout.SetFixed(bool value)
    {
        IsAutoSize(value);
    }

    void ITextLayout.SetHorizontalAuto(bool value)
    {
        IsAutoWidth(value);
    }

    void ITextLayout.SetVerticalAuto(bool value)
    {
        IsAutoHeight(value);
    }
}

internal partial class CellViewport
{
    void ITextLayout.SetFixed(bool value)
    {
        IsEnabled(value);
    }

    void ITextLayout.SetHorizontalAuto(bool value)
    {
        IsWrapped(value);
    }

    void ITextLayout.SetVerticalAuto(bool value)
    {
        IsVisible(value);
    }
}
