/// <summary>
/// Builds its state from three values derived from the context's series count, with the flag passed
/// only to the second; both index lookups delegate to ca.ᜀ.
/// </summary>
internal class ChartLabelSource : ca
{
    public ChartLabelSource(ChartContext2 A_0, bool A_1) : base(A_0)
    {
        this.ᜀ(new sprἪ(sprỜ.ᜅ(A_0.SeriesCount()), sprỜ.ᜀ(A_0.SeriesCount(), A_1), sprỜ.ᜃ(A_0.SeriesCount())));
    }

    internal override sprḧ ᜀ(int A_0)
    {
        return ca.ᜀ(A_0, this.ᜄ().ᜀ().ᜂ());
    }

    internal override sprḧ ᜁ(int A_0)
    {
        return ca.ᜀ(A_0, this.ᜄ().ᜁ().ᜂ());
    }
}
