// The PDF dictionary copy PdfObjectDictionary (015) under the member names its callers use;
// each member forwards to the indexer of this copy (the 024 dictionaries show which is which).
internal partial class PdfObjectDictionary
{
    internal IEnabledState izy(string key) { return this[key]; }
    internal IEnabledState GetItem(string key) { return this[key]; }
    internal IEnabledState GetEntry(string key) { return this[key]; }
    internal IEnabledState GetValue(string key) { return this[key]; }
    internal IEnabledState jrm(string key) { return this[key]; }
    internal PdfName GetName(string key) { return this[key] as PdfName; }
    internal void izx(string key, IEnabledState value) { this[key] = value; }
    internal void SetItem(string key, IEnabledState value) { this[key] = value; }
    internal bool ContainsKey(string key) { return ContainsName(key); }
    internal void MarkModified() { MarkDirty(); }
}
