/// <summary>
/// Holds a kind and a position for the element at an index. It reports a full span only when kind
/// is 3 and position is 0, and it emits a single CodeTable message built from both values plus two
/// base-class fields.
/// </summary>
internal class EdgeSegmentLayout : ChartElementBase
{
    public EdgeSegmentLayout(ChartModelHost host, int index, int kind, int position) : base(host, index)
    {
        this.adtn = kind;
        this.adtm = position;
    }

    public override bool IsFullSpan()
    {
        if (this.adtn == 3)
        {
            return this.adtm == 0;
        }
        return false;
    }

    protected override Message[] __nef2d127de37b942baad06145()
    {
        return new Message[]
        {
            new CodeTable(this.adtn, this.adtm, this.sok, this.soj)
        };
    }
}
