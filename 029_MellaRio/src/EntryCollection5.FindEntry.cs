// Written from its callers: the keyed lookup of EntryCollection5's TaggedValue half, which StyleSource2.Alpha,
// CellStyle4.RawPriority and CellStyleSettings.RawScale call to update an entry in place (the twin of BindingCollection.Find,
// which ElementRecord, PresetShadowFormat and CellFormat10 call on the same keys).

internal partial class EntryCollection5
{
    /// <summary>
    /// The first entry with the key, or null when none has it (as GetValue, the first match wins).
    /// </summary>
    internal TaggedValue FindEntry(PropertyKey key)
    {
        foreach (object obj in base.InnerList)
        {
            TaggedValue entry = (TaggedValue)obj;
            if (entry.Descriptor == key)
            {
                return entry;
            }
        }
        return null;
    }
}
