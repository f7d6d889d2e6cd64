/*
 * Stores a text source, turns it into an ArgbColor through ResultConverter.Convert when processed,
 * and clones by copying that text and then the base state through CopyTo.
 */
using System;

internal class PageCache : ResourceBase
{
    private string source;

    public PageCache()
    {
    }

    public PageCache(string text)
    {
        this.source = text;
    }

    public string GetSource()
    {
        // A null source is replaced by an empty string and kept, so Process and Clone receive
        // non-null text.
        if (this.source == null)
        {
            this.source = string.Empty;
        }
        return this.source;
    }

    public void SetSource(string text)
    {
        this.source = text;
    }

    protected override ArgbColor Process(ProcessInput input)
    {
        return ResultConverter.Convert(this.GetSource());
    }

    public override ResourceSnapshot Clone()
    {
        PageCache copy = new PageCache();
        copy.SetSource(this.GetSource());
        this.CopyTo(copy);
        return copy;
    }
}
