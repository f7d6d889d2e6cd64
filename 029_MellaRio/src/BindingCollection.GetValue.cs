// Written from its callers (for the line and effect formats ElementRecord, CellFormat10, CellStyle5,
// PresetShadowFormat and their readers/writers): the value stored under a key, read the way Upsert and Find (BindingCollection.cs)
// see the slots: the first slot with that key, or null when none is stored. pnd and Lookup are the same read under the
// names other callers give it.
internal partial class BindingCollection
{
    internal object GetValue(PropertyKey key)
    {
        StyleSlot slot = Find(key);
        if (slot == null)
        {
            return null;
        }
        return slot.Value;
    }

    internal object pnd(PropertyKey key) => GetValue(key);

    internal object Lookup(PropertyKey key) => GetValue(key);
}
