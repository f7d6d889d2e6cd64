/// <summary>
/// Keeps one private keyed store and reads or writes entries under fixed ConstantTable keys,
/// returning null or an empty string when a key is absent. The text methods prefer the zbu entry,
/// written as UTF-16, over the zbt entry, written as ASCII. GetStore hands out the same instance,
/// so entries added through it become visible to these reads.
/// </summary>
internal class BlobStore {
    [System.Runtime.CompilerServices.SpecialName]
    internal byte[] ReadPrimaryBytes() {
        // Checking ContainsKey first means GetEntry is only reached for a present key, so callers
        // must handle a null result.
        if (!store.ContainsKey(ConstantTable.zse)) {
            return null;
        }
        return store.GetEntry(ConstantTable.zse).__n535fa30d7e25dd8a49f15367();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal string ReadText() {
        if (store.ContainsKey(ConstantTable.zbu)) {
            return store.GetEntry(ConstantTable.zbu).__n4a44dc15364204a80fe80e90();
        }
        else if (store.ContainsKey(ConstantTable.zbt)) {
            return store.GetEntry(ConstantTable.zbt).__n4a44dc15364204a80fe80e90();
        }
        else {
            return string.Empty;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteText(string value) {
        // If neither key exists, the value is dropped without error; ASCII encoding turns each
        // non-ASCII character into '?', so "é" is stored as "?".
        if (store.ContainsKey(ConstantTable.zbu)) {
            store.GetEntry(ConstantTable.zbu).ayj(System.Text.Encoding.Unicode.GetBytes(value));
        }
        else if (store.ContainsKey(ConstantTable.zbt)) {
            store.GetEntry(ConstantTable.zbt).ayj(System.Text.Encoding.ASCII.GetBytes(value));
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal byte[] ReadSecondaryBytes() {
        if (store.ContainsKey(ConstantTable.zhc)) {
            return store.GetEntry(ConstantTable.zhc).__n535fa30d7e25dd8a49f15367();
        }
        return null;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal byte[] ReadTertiaryBytes() {
        if (store.ContainsKey(ConstantTable.zhe)) {
            return store.GetEntry(ConstantTable.zhe).__n535fa30d7e25dd8a49f15367();
        }
        return null;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal LongKeyDictionary GetStore() {
        return store;
    }
    private readonly LongKeyDictionary store = new LongKeyDictionary();
}
