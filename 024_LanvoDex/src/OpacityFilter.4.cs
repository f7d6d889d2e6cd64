/// <summary>
/// Cursor step that adds the source's opacity, times 255 and rounded to an integer, to each
/// position's value.
/// </summary>
internal class OpacityFilter : CursorBase {
    public override PagePosition Apply(PagePosition position) {
        return new PagePosition(position.Value() + AngleMath.RoundToInt(255d * Source().Opacity()), position);
    }
    protected override CursorBase Clone() {
        return new OpacityFilter();
    }
    public OpacityFilter() {
    }
}
