/// <summary>
/// Defers pen creation to whichever outline the layout's settings resolve; clones are fresh,
/// stateless instances.
/// </summary>
internal class ThemeOutline : ActionValue
{
    public PenSettings CreatePen(ChartElementLayout layout)
    {
        ActionValue value = layout.Settings.Resolve(layout);
        return value.CreatePen(layout);
    }

    public ActionValue Clone()
    {
        return new ThemeOutline();
    }
}
