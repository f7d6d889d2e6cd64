/*
 * Keeps the ordered list of Hyperlink3 entries that a workbook uses as its external books, where
 * an entry's position is the book index stored in the workbook's extern-sheet references.
 * AllocateSlot and ResolveReference find or append a book, then get or add a reference for it
 * through workbook.ExternSheets(). BuildNameTable copies one book from another workbook and
 * records how that workbook's reference indexes map to this one's. ResolveReference also finds or
 * adds a named entry inside the book. Entries are only appended or looked up here, so indexes
 * already handed out stay valid.
 */
using System.Collections;
using System;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class NameCollection : CollectionBase {
    /// <summary>
    /// Casts the stored item back to Hyperlink3, so an index outside 0..Count-1 throws, as
    /// ArrayList indexing does.
    /// </summary>
    [System.Runtime.CompilerServices.IndexerName("Item")]
    public Hyperlink3 this[int index] {
        get {
            return ((Hyperlink3)(base.InnerList[index]));
        }
    }

    // The entry at an index, under the names the callers use.
    internal Hyperlink3 ahio(int index) { return this[index]; }
    internal Hyperlink3 GetItem(int index) { return this[index]; }
    internal Hyperlink3 GetEntry(int index) { return this[index]; }
    internal Hyperlink3 GetEntryAt(int index) { return this[index]; }
    internal Hyperlink3 GetAt(int index) { return this[index]; }
    internal Hyperlink3 GetBook(int index) { return this[index]; }

    /// <summary>
    /// Returns {reference index, book index, 0xFFFE, 0xFFFE}, where the book is the first AddIn
    /// entry; later AddIn entries are never used.
    /// </summary>
    public int[] AllocateSlot(WorkbookContext workbook) {
        int num2;
        Hyperlink3 item;
        int num = -1;
        for (int i = 0; (i < base.Count); i = (i + 1)) {
            item = this[i];
            if ((item.Kind() == RecordKind2.AddIn)) {
                num = i;
                break;
            }
        }
        // Appends a single AddIn entry only when the scan found none, so repeated calls reuse the
        // same slot.
        if ((num == -1)) {
            item = new Hyperlink3(RecordKind2.AddIn);
            base.InnerList.Add(item);
            num = (base.InnerList.Count - 1);
        }
        num2 = workbook.ExternSheets().GetOrAddReference(((ushort)(num)), 0xFFFE, 0xFFFE);
        return new int[] {
                num2,
                num,
                0xFFFE,
                0xFFFE};
    }

    /// <summary>
    /// Appends without checking for duplicates and returns the new position, which is Count - 1.
    /// </summary>
    public int AddEntry(Hyperlink3 entry) {
        base.InnerList.Add(entry);
        return (base.Count - 1);
    }

    /// <summary>
    /// Uses a case-sensitive string comparison on BaseAddress() and returns the first match, or -1.
    /// </summary>
    internal int IndexOfName(string name) {
        for (int i = 0; (i < base.Count); i = (i + 1)) {
            Hyperlink3 item = this[i];
            if ((item.BaseAddress() == name)) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// A match needs the same Kind() and both addresses null, or both non-null and equal after
    /// ToLower; "Book.XLS" matches "book.xls", but a null address never matches a non-null one.
    /// </summary>
    internal int IndexOfEntry(Hyperlink3 entry) {
        for (int i = 0; (i < base.Count); i = (i + 1)) {
            Hyperlink3 name2 = this[i];
            if ((((name2.Kind() != entry.Kind())
                        || ((name2.Address() == null)
                            && (entry.Address() != null)))
                        || ((entry.Address() == null)
                            && (name2.Address() != null)))) {
                continue;
            }
            if ((name2.Address() == null)) {
                return i;
            }
            if ((name2.Address().ToLower() == entry.Address().ToLower())) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Appends a copy of sourceWorkbook's book at bookIndex and returns its new index here, after
    /// adding to referenceMap each source extern-sheet index that pointed at that book, mapped to
    /// the matching reference in workbook.
    /// </summary>
    internal int BuildNameTable(WorkbookContext workbook, WorkbookContext sourceWorkbook, int bookIndex, Hashtable referenceMap) {
        Hyperlink3 name = sourceWorkbook.ExternalBooks()[bookIndex];
        string[] extSheetRanges = null;
        int index = -1;
        // For a book that is not a file link, the copy takes over the address and kind, gets its
        // own copy of the sub-address array, and receives the source's entry list.
        if (name.IsFileLink()
                    == false) {
            Hyperlink3 name2 = new Hyperlink3();
            name2.Address(name.Address());
            name2.Kind(name.Kind());
            index = base.InnerList.Count;
            base.InnerList.Add(name2);
            if ((name.SubAddresses() != null)) {
                extSheetRanges = new string[name.SubAddresses().Length];
                Array.Copy(name.SubAddresses(), extSheetRanges, extSheetRanges.Length);
                name2.SubAddresses(extSheetRanges);
            }
            name2.Entries(name.Entries());
        }
        else {
            // For a file link, the address comes from the source workbook's file name, and the
            // sub-addresses are its sheet names in sheet order.
            Hyperlink3 name3 = new Hyperlink3();
            index = base.InnerList.Count;
            base.InnerList.Add(name3);
            string text1 = sourceWorkbook.GetWorkbook().FileName();
            // When the file name is null or empty, a name is assembled from two strings supplied
            // by RecordTableEnumerator.
            if (((text1 == null)
                        || (text1 == ""))) {
                string text2 = RecordTableEnumerator.GetString("", 3);
                string text3;
                if (sourceWorkbook.GetWorkbook().IsPendingState()) {
                    text3 = RecordTableEnumerator.GetString("", 3);
                }
                else {
                    text3 = RecordTableEnumerator.GetString("", 3);
                }
                text1 = (text2 + text3);
            }

            extSheetRanges = new string[sourceWorkbook.Count];
            for (int i = 0; (i < sourceWorkbook.Count); i = (i + 1)) {
                extSheetRanges[i] = sourceWorkbook.GetSheet(i).GetName();
            }

            name3.SetAddressAndSubAddresses(text1, extSheetRanges, ValidationType.None);
        }

        for (int i = 0; (i < sourceWorkbook.ExternSheets().Count); i = (i + 1)) {
            CellAddress address = sourceWorkbook.ExternSheets().GetReference(i);
            if ((address.ColumnIndex == bookIndex)) {
                int num2 = workbook.ExternSheets().GetOrAddReference(((ushort)(index)), address.RowIndex, address.SheetIndex);
                // A missing Hashtable key reads as null, so an existing mapping is kept and Add
                // never meets a duplicate key.
                if ((referenceMap[i] == null)) {
                    referenceMap.Add(i, num2);
                }
            }
        }
        return index;
    }

    /// <summary>
    /// Parses "book!name" and returns {reference index, one-based entry index}; "[2]!'Price'"
    /// selects book 2 and the entry "Price". A reference with no '!' fails when reading
    /// referSplits[1].
    /// </summary>
    internal static int[] ResolveReference(WorkbookContext workbook, string reference) {
        NameCollection names;
        Hyperlink3 book = null;
        string[] parts;
        int bookIndex = -1;
        int referenceIndex = -1;
        int entryIndex = -1;

        string[] referSplits

        = reference.Split('!');
        reference = referSplits[0];
        string referName = referSplits[1];

        // Drops the first and last characters, assuming a matching closing quote.
        if ((referName[0] == '\'')) {
            referName = referName.Substring(1, (referName.Length - 2));
        }

        names = workbook.ExternalBooks();
        // Only a bracketed, numeric book part, such as "[3]", is treated as a book index; anything
        // else is read as "application|topic".
        if (((((reference != null)
                    && (reference.Length > 2))
                    && ((reference[0] == '[')
                        && (reference[(reference.Length - 1)] == ']')))
                    && SpreadsheetUtilities.IsNumericLiteral(reference.Substring(1, (reference.Length - 2))))) {
            reference = reference.Substring(1, (reference.Length - 2));
            bookIndex = int.Parse(reference);
            book = names[bookIndex];
            referenceIndex = workbook.ExternSheets().GetOrAddReference(bookIndex, 0xFFFE, 0xFFFE);
        }
        else {
            // Only Dde or Ole books are compared, case-sensitively, with both parts of the split,
            // so the text needs at least one '|'.
            parts = reference.Split('|');
            for (int i = 0; (i < names.Count); i = (i + 1)) {
                Hyperlink3 name = names[i];
                if (((name.Kind() == RecordKind2.Dde)
                            || (name.Kind() == RecordKind2.Ole))) {
                    string application;
                    string topic;
                    name.SplitAddress(out application, out topic);
                    if (((application == parts[0])
                                && (topic == parts[1]))) {
                        bookIndex = i;
                        break;
                    }
                }
            }

            // A book that was just added cannot already have a reference, so AddReference is used
            // instead of GetOrAddReference.
            if ((bookIndex == -1)) {
                book = new Hyperlink3(RecordKind2.Dde);
                book.JoinParts(parts[0], parts[1]);
                names.AddEntry(book);
                bookIndex = (names.Count - 1);
                referenceIndex = workbook.ExternSheets().AddReference(((ushort)(bookIndex)), ((ushort)(0xFFFE)), ((ushort)(0xFFFE)));
            }
            else {
                book = names[bookIndex];
                referenceIndex = workbook.ExternSheets().GetOrAddReference(bookIndex, 0xFFFE, 0xFFFE);
            }
        }

        ArrayList entries = book.Entries();
        for (int i = 0; (i < entries.Count); i = (i + 1)) {
            CellRecord3 entry = ((CellRecord3)(entries[i]));
            if ((entry.Text() == referName)) {
                entryIndex = i;
                break;
            }
        }

        if ((entryIndex == -1)) {
            // An empty list gets the name followed by a second record whose text comes from
            // RecordTableEnumerator.GetString("", 1).
            if ((entries.Count == 0)) {
                entryIndex = 0;
                CellRecord3 record = new CellRecord3(book);
                record.SetText(referName);
                entries.Add(record);
                record = new CellRecord3(book);
                record.SetText(RecordTableEnumerator.GetString("", 1));
                entries.Add(record);
            }
            else {
                CellRecord3 newEntry = new CellRecord3(book);
                newEntry.SetText(referName);
                // If the last record holds that text, the new name goes in front of it so it stays
                // last: with [A, X], the list becomes [A, new, X], entryIndex is 1 and 2 is
                // returned.
                if ((((CellRecord3)(entries[(entries.Count - 1)])).Text() == RecordTableEnumerator.GetString("", 1))) {
                    entryIndex = (entries.Count - 1);
                    entries.Insert(entryIndex, newEntry);
                }
                else {
                    entries.Add(newEntry);
                    entryIndex = (entries.Count - 1);
                }
            }
        }

        // The entry index is returned one-based, so the first entry is reported as 1.
        return new int[] {referenceIndex, (entryIndex + 1)};
    }
}
