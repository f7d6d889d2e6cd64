/// <summary>
/// Copies every key and value of a source set into itself at construction. MergeInto later writes
/// each copied value back to the source, only for keys the source still holds and only where the
/// value differs.
/// </summary>
internal sealed class KeyValueCopier : KeyValueSet
{
    private readonly KeyValueSet source;

    public KeyValueCopier(KeyValueSet source)
    {
        this.source = source;
        foreach (KeyValueEntry entry in source)
        {
            yna(entry.ynf(), entry.yng());
        }
    }

    public void MergeInto()
    {
        foreach (KeyValueEntry entry in this)
        {
            if (!source.yna(entry.ynf()))
            {
                continue;
            }
            KeyValueEntry target = source.ynb(entry.ynf());
            if (target.yng() == entry.yng())
            {
                continue;
            }
            target.yni(entry.yng());
        }
    }
}
