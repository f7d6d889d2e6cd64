// ByteTableReader (sorted int-keyed table): its members under the short names the font/record writers call.
internal partial class ByteTableReader
{
    internal int abek() { return Count; }
    internal object abek(int index) { return ValueAt(index); }
    internal void abek(int key, object value) { this[key] = value; }
    internal int aben(int index) { return KeyAt(index); }
    internal void abeh(int key, object value) { Add(key, value); }
    internal bool abem(int key) { return ContainsKey(key); }
    internal object abeo(int key) { return this[key]; }
    // (LzwStringTable's glyph remap: key = old index, value = new index)
    internal int GetSourceIndex(int index) { return KeyAt(index); }
    internal object GetTargetIndex(int index) { return ValueAt(index); }
}
