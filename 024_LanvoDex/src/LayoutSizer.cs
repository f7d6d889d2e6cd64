/*
 * Measures a text range by passing the available size and a converted range to a newly built line
 * measurer.
 */
using System.Drawing;

internal class LayoutSizer : LayoutBase3 {
    public LayoutSizer(RenderContext context, TextStyle style) : base(context, style) { }
    protected override MeasureResult MeasureCore(SizeF size, TextRange range) {
        // A new measurer is created on every call, so nothing is cached between measurements.
        TextMeasurer flowWidget = new LineMeasurer(this.hsg(), this.hse);
        return flowWidget.hqm(size, range.acpd());
    }
}
