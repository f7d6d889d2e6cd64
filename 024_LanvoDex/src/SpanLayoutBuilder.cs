/// <summary>
/// Layout builder whose CreateLayout passes the size and request.akhb() to a new SpanLayoutEngine
/// built from kuk() and kui.
/// </summary>
internal class SpanLayoutBuilder : LayoutBuilderBase
{
	public SpanLayoutBuilder(LayoutContext2 context, LayoutSettings settings) : base(context, settings)
	{
    }

    protected override Label CreateLayout(System.Drawing.SizeF size, LayoutRequest request)
    {
		ILayoutEngine layoutEngine = new SpanLayoutEngine(kuk(), kui);
		return layoutEngine.ksq(size, request.akhb());
    }
}
