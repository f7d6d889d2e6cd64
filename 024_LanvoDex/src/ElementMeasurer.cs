/// <summary>
/// Measures elements through a new ElementMeasurerImpl on each call, passing the size and the
/// settings' layout mode.
/// </summary>
internal class ElementMeasurer : ElementMeasureBase
{
    public ElementMeasurer(LayoutContext A_0, LayoutOptions A_1) : base(A_0, A_1) {}

    protected override ElementList2 MeasureSize(System.Drawing.SizeF A_0, LayoutSettings A_1)
    {
        LayoutAlgorithm a = new ElementMeasurerImpl(GetContext(), options);
        return (a.Measure(A_0, A_1.GetMode()));
    }
}
