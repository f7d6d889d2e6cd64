/*
 * Turns a PDF dictionary's entries into a map keyed by each name's encoded string, putting the
 * GetOrCreateObject result in place of any indirect entry. FlattenAt first looks up a key and uses
 * that value as the dictionary, while Flatten reads the given dictionary directly. Both return an
 * empty map when there is nothing to read.
 */
using System;

internal partial class AppearanceWriter : System.IDisposable {
    private System.Collections.Generic.Dictionary<string, object> FlattenAt(PdfObjectDictionary dictionary, string key) {
        System.Collections.Generic.Dictionary<string, object> str = new System.Collections.Generic.Dictionary<string, object>();
        if (dictionary == null)
            return str;
        IEnabledState value = dictionary.izy(key);
        if (value == null) {
            return str;
        }
        PdfObjectDictionary entries;
        // An indirect value is replaced by the object GetOrCreateObject returns, and that object
        // must itself be a dictionary or the empty map is returned.
        if (value is IndirectObjectEntry) {
            entries = (value as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
        } else {
            entries = value as PdfObjectDictionary;
        }
        if (entries == null) {
            return str;
        }
        // Only the entries at this level are replaced; dictionaries nested inside them are left as
        // they are.
        foreach (System.Collections.Generic.KeyValuePair<PdfName, IEnabledState> engineType in entries.GetEntries()) {
            if (engineType.Value is IndirectObjectEntry) {
                // Dictionary.Add throws if two names encode to the same string.
                str.Add(engineType.Key.Encoded(), (engineType.Value as IndirectObjectEntry).GetOrCreateObject());
            } else {
                str.Add(engineType.Key.Encoded(), engineType.Value);
            }
        }
        return str;
    }
    private System.Collections.Generic.Dictionary<string, object> Flatten(PdfObjectDictionary dictionary) {
        System.Collections.Generic.Dictionary<string, object> str = new System.Collections.Generic.Dictionary<string, object>();
        if (dictionary == null)
            return str;
        foreach (System.Collections.Generic.KeyValuePair<PdfName, IEnabledState> engineType in dictionary.GetEntries()) {
            if (engineType.Value is IndirectObjectEntry) {
                str.Add(engineType.Key.Encoded(), (engineType.Value as IndirectObjectEntry).GetOrCreateObject());
            } else {
                str.Add(engineType.Key.Encoded(), engineType.Value);
            }
        }
        return str;
    }
}
