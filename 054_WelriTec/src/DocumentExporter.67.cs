/*
 * Sorts a source's entries into two tables by name, then adds a new entry to the source and writes
 * an element tree into that entry's stream. A shared lookup, built on first use, maps nine decoded
 * names to kinds 0 through 8. Kind 0 entries are dropped, kinds 1 to 8 are kept by id, and every
 * other entry (null or unlisted name) is kept by key. The output holds the root and its attribute,
 * then the kept-by-id entries, then two fixed entries, then the kept-by-key entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;

internal class DocumentExporter
{
    private DocumentExporter()
    {
    }

    /// <summary>
    /// The new record is added only after the scan, so it is never classified into either table.
    /// </summary>
    public static void WriteEntries(EntrySource source, bool writerOption)
    {
        OrderedTable hashtable = new OrderedTable();
        OrderedTable hashtable2 = new OrderedTable();
        IEnumerator enumerator = ((IEnumerable)source.GetEntries()).GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                EntryRecord entry = (EntryRecord)enumerator.Current;
                string name = entry.GetName();
                int kind;
                if (name != null)
                {
                    // The lookup is created once and stored in a static field, so later calls
                    // reuse it instead of rebuilding it.
                    if (LookupTables.EntryKinds == null)
                    {
                        Dictionary<string, int> kinds = new Dictionary<string, int>(9);
                        kinds.Add(BookmarkStart.DecodeString("", 9), 0);
                        kinds.Add(BookmarkStart.DecodeString("", 9), 1);
                        kinds.Add(BookmarkStart.DecodeString("", 9), 2);
                        kinds.Add(BookmarkStart.DecodeString("", 9), 3);
                        kinds.Add(BookmarkStart.DecodeString("", 9), 4);
                        kinds.Add(BookmarkStart.DecodeString("", 9), 5);
                        kinds.Add(BookmarkStart.DecodeString("", 9), 6);
                        kinds.Add(BookmarkStart.DecodeString("", 9), 7);
                        kinds.Add(BookmarkStart.DecodeString("", 9), 8);
                        LookupTables.EntryKinds = kinds;
                    }
                    if (LookupTables.EntryKinds.TryGetValue(name, out kind))
                    {
                        // A name mapped to kind 0 leaves the entry out of the output entirely.
                        if (kind == 0)
                        {
                            continue;
                        }
                        if (kind >= 1 && kind <= 8)
                        {
                            // Assigning through the indexer means a later entry with the same id
                            // replaces the earlier name rather than adding a second row.
                            hashtable[entry.GetId()] = entry.GetName();
                            continue;
                        }
                    }
                }
                // Reached for null names, unlisted names, and any kind outside 0 to 8. These rows
                // are keyed by GetKey, not GetId, and use Add rather than the indexer.
                hashtable2.Add(entry.GetKey(), entry.GetName());
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }
        EntryRecord record = new EntryRecord(BookmarkStart.DecodeString("", 9), "");
        source.GetEntries().Add(record);
        // The writer targets the new record's stream, and writerOption is passed through
        // unchanged.
        ElementWriter writer = new ElementWriter(record.GetStream(), writerOption);
        writer.WriteStartRoot(BookmarkStart.DecodeString("", 9));
        writer.WriteAttribute(BookmarkStart.DecodeString("", 9), BookmarkStart.DecodeString("", 9));
        IDictionaryEnumerator enumerator1 = hashtable.GetEnumerator();
        try
        {
            while (enumerator1.MoveNext())
            {
                DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator1.Current;
                WriteKnownEntry((string)dictionaryEntry.Key, (string)dictionaryEntry.Value, writer);
            }
        }
        finally
        {
            IDisposable disposable1 = enumerator1 as IDisposable;
            if (disposable1 != null)
                disposable1.Dispose();
        }
        // These two fixed entries are written on every call, whatever the source holds, between
        // the kept-by-id rows and the kept-by-key rows.
        WriteKnownEntry(BookmarkStart.DecodeString("", 9), BookmarkStart.DecodeString("", 9), writer);
        WriteKnownEntry(BookmarkStart.DecodeString("", 9), BookmarkStart.DecodeString("", 9), writer);
        IDictionaryEnumerator enumerator2 = hashtable2.GetEnumerator();
        try
        {
            while (enumerator2.MoveNext())
            {
                DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator2.Current;
                WriteOtherEntry((string)dictionaryEntry.Key, (string)dictionaryEntry.Value, writer);
            }
        }
        finally
        {
            IDisposable disposable2 = enumerator2 as IDisposable;
            if (disposable2 != null)
                disposable2.Dispose();
        }
        // Close is called only on the normal path, so an exception in any write skips it.
        writer.Close();
    }

    /// <summary>
    /// Writes one element carrying the name and value as two attributes. WriteOtherEntry has the
    /// same shape but uses names decoded with a different argument.
    /// </summary>
    private static void WriteKnownEntry(string name, string value, ElementWriter writer)
    {
        writer.WriteStartElement(BookmarkStart.DecodeString("", 5));
        writer.WriteAttribute(BookmarkStart.DecodeString("", 5), name);
        writer.WriteAttribute(BookmarkStart.DecodeString("", 5), value);
        writer.WriteEndElement();
    }

    private static void WriteOtherEntry(string name, string value, ElementWriter writer)
    {
        writer.WriteStartElement(BookmarkStart.DecodeString("", 19));
        writer.WriteAttribute(BookmarkStart.DecodeString("", 19), name);
        writer.WriteAttribute(BookmarkStart.DecodeString("", 19), value);
        writer.WriteEndElement();
    }
}
