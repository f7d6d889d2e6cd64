/// <summary>
/// Reports itself as never empty and supplies two fixed entries, an spr3069 and an spr709, each
/// constructed from the fields tpg and tpf.
/// </summary>
internal class ChartLayoutSet : belsarel09 {
    public ChartLayoutSet(spr5010 owner, int index) : base(owner, index) {
    }
    public override bool IsEmpty()
    {
        return false;
    }
    protected override spr6003[] __nef2d127de37b942baad06145()
    {
        return new spr6003[]
        {
            new spr3069(3, 10, this.tpg, this.tpf),
            new spr709(3, 1, this.tpg, this.tpf)
        };
    }
}
