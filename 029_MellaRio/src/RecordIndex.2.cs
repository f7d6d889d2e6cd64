/*
 * Indexes ItemIndex records by an integer revision for one Workbook2 and holds further hashtables
 * and lists for its callers. AddEntry stores each record under its revision and GetEntry reads it
 * back by that key, returning the record's Schema. WriteItems and WriteNames pass the lookup table
 * to XmlEntryReader.CollectEntries. The constructor leaves that table null, and SetLookup and the
 * LookupTable property both assign it.
 */
using System;
using System.Collections;

internal class RecordIndex
{
    internal Workbook2 Context;

    private Hashtable lookupTable;

    private Hashtable entries;

    private Hashtable aliases;

    internal Hashtable Sheets;

    internal Hashtable Names;

    internal Hashtable Cache;

    internal string Description;

    internal ArrayList Items = new ArrayList();

    private Hashtable pending = new Hashtable();

    internal ArrayList Pairs = new ArrayList();

    /// <summary>
    /// Only entries and Cache get tables here, so lookupTable, aliases, Sheets and Names stay null
    /// until something assigns them.
    /// </summary>
    internal RecordIndex(Workbook2 A_0)
    {
        this.Context = A_0;
        this.entries = new Hashtable();
        this.Cache = new Hashtable();
    }

    internal void AddEntry(Worksheet2 A_0, int A_1, string A_2, string A_3)
    {
        int num = 11;
        int num2 = EnumTextConverter2.ParseInt(A_2);
        // A parsed value below 1 throws, with A_2 appended to the message, before any ItemIndex is
        // created.
        if (num2 < 1)
        {
            throw new ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) + A_2);
        }
        ItemIndex itemIndex = new ItemIndex(this, A_0);
        itemIndex.Revision = A_1;
        itemIndex.Name = A_2;
        itemIndex.Label = A_3;
        // Hashtable.Add throws ArgumentException when revision A_1 is already a key, so each
        // revision can be added only once to a given table.
        this.entries.Add(A_1, itemIndex);
    }

    internal Worksheet2 GetEntry(int A_0)
    {
        int num = 11;
        // A missing revision throws rather than returning null, so the key has to be one that
        // AddEntry stored.
        if (!this.entries.ContainsKey(A_0))
        {
            throw new ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        }
        return ((ItemIndex)this.entries[A_0]).Schema;
    }

    /// <summary>
    /// SetLookup, GetLookup and the LookupTable property all read or write the same lookupTable
    /// field.
    /// </summary>
    internal void SetLookup(Hashtable A_0)
    {
        this.lookupTable = A_0;
    }

    internal Hashtable GetLookup()
    {
        return this.lookupTable;
    }

    internal Hashtable LookupTable
    {
        get
        {
            return this.lookupTable;
        }
        set
        {
            this.lookupTable = value;
        }
    }

    internal Hashtable Aliases
    {
        get
        {
            return this.aliases;
        }
        set
        {
            this.aliases = value;
        }
    }

    /// <summary>
    /// Replacing the table through this setter changes the table that AddEntry and GetEntry work
    /// on.
    /// </summary>
    internal Hashtable Entries
    {
        get
        {
            return this.entries;
        }
        set
        {
            this.entries = value;
        }
    }

    internal Hashtable Pending
    {
        get
        {
            return this.pending;
        }
        set
        {
            this.pending = value;
        }
    }

    internal Hashtable GetEntries()
    {
        return this.entries;
    }

    /// <summary>
    /// Calls CollectEntries eight times in a row with lookupTable and the caller's list A_0, each
    /// time with text from RecordTableEnumerator.b. If lookupTable was never set, null is passed.
    /// </summary>
    internal void WriteItems(ArrayList A_0)
    {
        int num = 5;
        XmlEntryReader.CollectEntries(this.lookupTable, A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        XmlEntryReader.CollectEntries(this.lookupTable, A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        XmlEntryReader.CollectEntries(this.lookupTable, A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        XmlEntryReader.CollectEntries(this.lookupTable, A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        XmlEntryReader.CollectEntries(this.lookupTable, A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        XmlEntryReader.CollectEntries(this.lookupTable, A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        XmlEntryReader.CollectEntries(this.lookupTable, A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        XmlEntryReader.CollectEntries(this.lookupTable, A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
    }

    /// <summary>
    /// Follows the same pattern as WriteItems, with six calls and a different selector value passed
    /// to RecordTableEnumerator.b.
    /// </summary>
    internal void WriteNames(ArrayList A_0)
    {
        int num = 1;
        XmlEntryReader.CollectEntries(this.lookupTable, A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        XmlEntryReader.CollectEntries(this.lookupTable, A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        XmlEntryReader.CollectEntries(this.lookupTable, A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        XmlEntryReader.CollectEntries(this.lookupTable, A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        XmlEntryReader.CollectEntries(this.lookupTable, A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        XmlEntryReader.CollectEntries(this.lookupTable, A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
    }
}
