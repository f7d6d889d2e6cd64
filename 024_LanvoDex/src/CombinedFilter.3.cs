/// <summary>
/// Accepts a page only when the ᜁ checks from both ᜃ() and ᜂ() pass; the non-short-circuit &amp;
/// runs both checks, and the label joins their strings with no separator.
/// </summary>
internal class CombinedFilter : BooleanFilter
{
    public CombinedFilter(sprᷠ first, sprᷠ second) : base(first, second)
    {
    }

    internal override bool Accepts(PageInfo page)
    {
        return this.ᜃ().ᜁ(page) & this.ᜂ().ᜁ(page);
    }

    internal override string Label()
    {
        return this.ᜃ().ToString() + this.ᜂ().ToString();
    }
}
