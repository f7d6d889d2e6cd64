/// <summary>
/// Copies the source PairMap's entries into itself on construction. MergeInto then writes each
/// changed value back to the same-named source entry, skipping names the source does not contain
/// and adding nothing new.
/// </summary>
internal sealed class PairCollectionAdapter : PairMap
{
    private readonly PairMap source;

    public PairCollectionAdapter(PairMap source)
    {
        this.source = source;
        foreach (PairEntry entry in source)
        {
            Add(entry.Name, entry.Value);
        }
    }

    public void MergeInto()
    {
        foreach (PairEntry entry in this)
        {
            if (!source.Contains(entry.Name))
            {
                continue;
            }
            PairEntry target = source[entry.Name];
            if (target.Value != entry.Value)
            {
                target.Value = entry.Value;
            }
        }
    }
}
