/*
 * Collects style sources in insertion order and presents them as one combined source of the custom
 * type.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

internal partial class StyleSourceList : CssSource, IEnumerable<CssSource>
{
    public void Add(CssSource source)
    {
        // Each entry is tagged with its zero-based position, the count before adding, so the first
        // source gets 0.
        sources.Add(new IndexedSource(source, sources.Count));
    }

    public int ItemCount
    {
        get { return sources.Count; }
    }

    public override string ToString()
    {
        // Joins the text of every source in order, with no separator.
        var builder = new StringBuilder();
        foreach (var source in sources)
        {
            builder.Append(source.ToString());
        }
        return builder.ToString();
    }

    public override SourceType GetSourceType
    {
        get { return SourceType.Custom; }
    }

    public IEnumerator<CssSource> GetEnumerator()
    {
        return sources.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
