/*
 * Keeps archive entries in a sorted list keyed by path and, when built with a ZipWriter, writes
 * each entry's content out as it is added. Add and SaveAll use the same steps: rewind the content
 * stream, pass it to the writer under the slash-trimmed path, then close it and clear it from the
 * entry. Count, lookup and enumeration read only the sorted list.
 */
using System;
using System.Collections;
using System.IO;

internal partial class EntryList : IEnumerable {
    private readonly SortedListWithDefaults _entries = new SortedListWithDefaults(false);

    private ZipWriter _writer;

    private ArrayList _pending = new ArrayList();

    public EntryList() {
    }

    public EntryList(ZipWriter writer) {
        _writer = writer;
    }

    public int GetCount() {
        return _entries.Count;
    }

    public ArchiveEntry this[string name] {
        get {
            return (ArchiveEntry)_entries[name];
        }
    }

    IEnumerator IEnumerable.GetEnumerator() {
        return _entries.GetValueList().GetEnumerator();
    }

    public void Add(ArchiveEntry entry) {
        if (_writer != null) {
            entry.ContentStream().Position = 0L;
            _writer.AddEntry(StripLeadingSlash(entry.GetPath()), entry.ContentStream());
            entry.ContentStream().Close();
            entry.SetContentStream(null);
        }

        _entries.Add(entry.GetPath(), entry);
    }

    public void SaveAll() {
        foreach (ArchiveEntry entry in _pending) {
            entry.ContentStream().Position = 0L;
            _writer.AddEntry(StripLeadingSlash(entry.GetPath()), entry.ContentStream());
            entry.ContentStream().Close();
            entry.SetContentStream(null);
        }
    }

    public bool ContainsName(string name) {
        return _entries.Contains(name);
    }

    private static string StripLeadingSlash(string name) {
        // Drops every leading slash, so "//docs/a.txt" becomes "docs/a.txt"; inner slashes stay.
        return name.TrimStart(new char[1] {'/'});
    }
}
