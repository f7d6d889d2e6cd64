// The PDF dictionary copy PdfDictionary2 (015) under the member names its callers use;
// each member forwards to the indexer of this copy.
internal partial class PdfDictionary2
{
    internal BrilaLioPrimitive GetItem(string key) { return this[key]; }
    internal BrilaLioPrimitive ᜈ(string key) { return this[key]; }
    internal void SetItem(string key, BrilaLioPrimitive value) { this[key] = value; }
}
