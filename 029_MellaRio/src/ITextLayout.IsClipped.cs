// The text layout's fourth bool getter (IsClipped() in the interface, after IsWrapped/IsVisible/IsEnabled): the flag both
// implementers test the same way before they place a label in chart units (CellViewport.Visible in UpdateBounds,
// TextBoxLayout.UseChartUnits() in Layout, each for data labels and titles only when it is false).
internal partial class CellViewport
{
    bool ITextLayout.IsClipped()
    {
        return Visible;
    }
}

internal partial class TextBoxLayout
{
    bool ITextLayout.IsClipped()
    {
        return UseChartUnits();
    }
}
