// Setters of the chart point the chart writer (EntryIndexer.WriteRecord), the point collections (SampleCollection.SetValues/
// ApplyValues, SampleCollection2.UpdateValues/SetScaleFactors) and the point-format writer (EntryIndexer.Nodes) call
// through the interface, on the fields the renderers read: the value (GetWidthValue), the category number (GetScaleFactor,
// the horizontal log pass of DrawingUtils), the bubble size (GetMinimumValue, ChartRenderer2), the category's hidden flag
// (GetIsVisible, CellTextRenderer) and the series format's shadow flag (SerFmt fArShadow, read as GetIsHighlighted by the
// bar renderers). LayoutNode holds them under these names; ShapeElement under Height, Width and Weight.
// The value's flags pair the two point renderings by their members' order (ShapeElement: IsHidden, SetIsMarked, AutoFit;
// LayoutNode: SetIsFocused, SetIsPinned, SetIsLocked); the text flag is the one ShapeElement.HasContent reads with the
// value object.
internal partial interface IWorkbookObject
{
    void SetScaleFactor(double value);

    void SetWidthValue(double value);

    void SetMinimumValue(double value);

    void SetIsVisible(bool value);

    void SetIsHighlighted(bool value);

    void SetIsZero(bool value);

    void SetIsText(bool value);

    void SetIsCategoryText(bool value);
}

internal partial class ShapeElement
{
    void IWorkbookObject.SetScaleFactor(double value)
    {
        Height(value);
    }

    void IWorkbookObject.SetWidthValue(double value)
    {
        Width(value);
    }

    void IWorkbookObject.SetMinimumValue(double value)
    {
        Weight(value);
    }

    void IWorkbookObject.SetIsZero(bool value)
    {
        IsHidden(value);
    }

    void IWorkbookObject.SetIsText(bool value)
    {
        AutoFit(value);
    }

    void IWorkbookObject.SetIsCategoryText(bool value)
    {
        SetIsMarked(value);
    }
}

internal partial class LayoutNode
{
    void IWorkbookObject.SetIsZero(bool value)
    {
        SetIsFocused(value);
    }

    void IWorkbookObject.SetIsText(bool value)
    {
        SetIsLocked(value);
    }

    void IWorkbookObject.SetIsCategoryText(bool value)
    {
        SetIsPinned(value);
    }
}
