/// <summary>
/// Filter whose Accepts returns true for every page, so no page is ever excluded.
/// </summary>
internal class AcceptAllFilter : FilterBase, IFilter<Page> {
    public override bool Accepts(Page page) {
        return true;
    }
    public AcceptAllFilter() {
    }
}
