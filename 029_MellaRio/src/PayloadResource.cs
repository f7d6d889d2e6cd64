/// <summary>
/// Keeps a text Name together with its formatting in one of two forms. The first is a packed byte
/// row of 4-byte runs, each a ushort character offset into Name followed by a ushort format id. The
/// second is a list of CellReference entries built from those runs. ParseEntries and ExtractEntries
/// turn the row into entries, and BuildEntries reads whichever form is present. ApplyRelocations
/// and CloneFrom carry the formats into another workbook context, and storing a new row drops the
/// entries.
/// </summary>
internal class PayloadResource : RecordKey {
    /// <summary>
    /// Runs are read four bytes at a time; the first run whose offset is at or past Name.Length
    /// ends the list, and any bytes after it are ignored.
    /// </summary>
    private byte[] row;
    private System.Collections.ArrayList entries;
    internal PayloadResource(string name, byte[] row) {
        Name=(name);

        this.row = row;
    }

    /// <summary>
    /// Same as the two-argument constructor, but also stores endRow in the inherited Tag.
    /// </summary>
    internal PayloadResource(string name, byte[] row, int endRow) {
        Name=(name);

        this.row = row;
        Tag = endRow;
    }

    internal bool IsDirty() {
        return false;
    }

    internal bool IsClean() {
        return true;
    }

    internal byte[] GetPayload() {
        return row;
    }
    /// <summary>
    /// Entries are cleared so they cannot describe a different row than the one just stored.
    /// </summary>
    internal void SetPayload(byte[] value) {
        row = value;
        entries = null;
    }

    internal System.Collections.ArrayList GetEntries() {
        return entries;
    }
    internal void SetEntries(System.Collections.ArrayList value) {
        entries = value;
    }

    /// <summary>
    /// Like SetPayload, but also resets Tag to 0.
    /// </summary>
    internal void ReplacePayload(byte[] row) {
        this.row = row;
        entries = null;
        this.Tag = 0;
    }

    internal bool HasPayload() {
        return this.row != null;
    }

    /// <summary>
    /// Style flags are copied onto every entry's target first. Then each row run's format id is
    /// looked up in wb's context, flagged, and re-added with EnumTextConverter2.AppendEntry, and
    /// the returned id overwrites the old one in the row.
    /// </summary>
    internal void ApplyRelocations(Cell wb, CellFormat7 nextShrObj, FlagSet2 nextShrId) {
        if (entries != null) {
            for (int i = 0; i < entries.Count; i++) {
                CellReference cr = (CellReference)entries[i];
                SpreadsheetUtilities.CopyStyleFlagsToTarget(nextShrObj, cr.Target(), nextShrId);
            }
        }
        if (row == null) { return; }
        // Stops at the first terminator run. The row is rewritten in place, so an array obtained
        // earlier from GetPayload shows the new ids.
        for (int i = 0; i < row.Length; ) {
            var ichFmla = System.BitConverter.ToUInt16(row, i); 
            if(ichFmla < this.Name.Length) {
                int shrId = System.BitConverter.ToUInt16(row, i + 2);
                var obj = wb.Context().Context().rgc(shrId);
                SpreadsheetUtilities.CopyStyleFlagsToTarget(nextShrObj, obj, nextShrId);
                shrId = EnumTextConverter2.AppendEntry(obj, wb.Context().Context());
                // Writes back the first two of the four bytes BitConverter.GetBytes gives for the
                // int, in the same machine byte order ToUInt16 used to read it.
                System.Array.Copy(System.BitConverter.GetBytes(shrId), 0, this.row, i + 2, 2);
                i += 4;
            } else {
                return;
            }
        }
    }

    internal void CopyEntriesFrom(PayloadResource source, Cell wb) {
        this.ParseEntries(source.row, wb);
    }

    /// <summary>
    /// Example: Name "Hello world" (11 chars) with runs (0, 3), (5, 7) gives one entry for
    /// characters 0-4 formatted from rgc(3) and one for 5-10 from rgc(7). If the first run started
    /// at offset 2 instead, a head entry for characters 0-1 would be added, using targetWb's
    /// default rules.
    /// </summary>
    internal void ParseEntries(byte[] sourceRow, Cell targetWb) {
        // The row is dropped before parsing. A null source leaves an empty entry list, which
        // BuildEntries treats as having no entries, so it returns null.
        this.row = null;
        if (sourceRow == null) { 
            this.entries = new System.Collections.ArrayList();
            return; 
        }

        var lstNew = new System.Collections.ArrayList();
        for (int iRow = 0; iRow < sourceRow.Length; iRow += 4) {
            int ichFmla = System.BitConverter.ToUInt16(sourceRow, iRow);
            // A terminator run ends parsing early and keeps the entries built so far.
            if (ichFmla >= this.Name.Length) {
                SetEntries(lstNew);
                return;
            }
            if (iRow == 0 && ichFmla != 0) {
                var crHead = new CellReference(0, ichFmla,
                        targetWb.Context().Context(),
                        false);
                crHead.Target().CopyFrom(targetWb.GetRecord2().Rules());
                lstNew.Add(crHead);
            }
            var firstCol = System.BitConverter.ToUInt16(sourceRow, iRow + 2);
            // A run's length is the next run's offset minus its own; the last run extends to the
            // end of Name.
            int length = iRow + 4 < sourceRow.Length
                ? System.BitConverter.ToUInt16(sourceRow, iRow + 4) - ichFmla
                : this.Name.Length - ichFmla;
            var cr = new CellReference(
                    ichFmla,
                    length,
                    targetWb.Context().Context(),
                    false);
            cr.Target().CopyFrom(targetWb.Context().Context().rgc(firstCol));
            lstNew.Add(cr);
        }
        this.entries = lstNew;
    }

    /// <summary>
    /// Converts this object's own row to entries bound to require's context.
    /// </summary>
    internal void ExtractEntries(Cell require) {
        ParseEntries(row, require);
        row = null;
    }

    /// <summary>
    /// Copies Name and the built entries from others, recreating each CellReference in wbTo's
    /// context with a copy of its current target; the row is left null. BuildEntries works on
    /// others' list directly, so this call can reorder and extend the source's entries as well.
    /// </summary>
    internal void CloneFrom(Cell wbFrom, PayloadResource others, Cell wbTo) {
        this.Name = others.Name;
        this.entries = new System.Collections.ArrayList();
        this.row = null;

        var crsTmps = others.BuildEntries(wbFrom.Context().Context(), wbFrom);
        for (int i = 0; i < crsTmps.Count; ++i) {
            var crTmp = (CellReference)crsTmps[i];
            var cr = new CellReference(crTmp.Row(), crTmp.Column(), wbTo.Context().Context(), false);
            cr.Target().CopyFrom(crTmp.CurrentTarget());
            this.entries.Add(cr);
        }
    }

    /// <summary>
    /// When the entry list is non-empty, returns that same list after
    /// SortedIndexBuilder.RebuildRanges, first adding a head entry from offset 0 if the first entry
    /// starts later. Otherwise decodes the row into a new list, or returns null when there is no
    /// row.
    /// </summary>
    internal System.Collections.ArrayList BuildEntries(WorkbookContext sst, Cell wb) {
        if (entries != null && entries.Count != 0) {
            SortedIndexBuilder.RebuildRanges(entries, wb.DisplayText().Length, wb.CloneRange().Rules(), false);
            var crsLast = (CellReference)entries[0];
            if (crsLast.Row() > 0) {
                var crNew = new CellReference(0, crsLast.Row(), sst, false);
                crNew.Target().CopyFrom(wb.CloneRange().Rules());
                entries.Insert(0, crNew);
            }
            return entries;
        }
        if (this.row == null) { return null; }

        var cRows = new System.Collections.ArrayList();
        for (int iRow = 0; iRow < this.row.Length; iRow += 4) {
            int ichFmla = System.BitConverter.ToUInt16(this.row, iRow);
            if (ichFmla >= Name.Length) {
                // A row whose first run is already a terminator yields one entry spanning all of
                // Name with wb's default rules; an empty row yields an empty list.
                if (iRow == 0) {
                    var crAll = new CellReference(0, Name.Length,
                        sst,
                        false);
                    crAll.Target().CopyFrom(wb.GetRecord2().Rules());
                    cRows.Add(crAll);
                }
                return cRows;
            }
            if (iRow == 0 && ichFmla != 0) {
                var crHead = new CellReference(0, ichFmla, sst, false);
                crHead.Target().CopyFrom(wb.GetRecord2().Rules());
                cRows.Add(crHead);
            }
            int firstCol = System.BitConverter.ToUInt16(this.row, iRow + 2);
            int length = iRow + 4 < this.row.Length
                ? System.BitConverter.ToUInt16(this.row, iRow + 4) - ichFmla
                : this.Name.Length - ichFmla;
            // Runs that overshoot Name are clamped to its end, and runs with zero or negative
            // length are skipped, such as a run whose next offset is equal to or below its own.
            if (ichFmla + length > this.Name.Length) {
                length = this.Name.Length - ichFmla;
            }
            if (length > 0) {
                // Format ids above 4 are lowered by one before indexing sst.rht(), so id 6 reads
                // element 5 while id 4 reads element 4. An index past the end falls back to
                // element 0, and a null element leaves the entry's target uncopied.
                if (firstCol > 4) {
                    firstCol--;
                }
                FontInfo2 sdh;
                if (firstCol < sst.rht().Count) {
                    sdh = (FontInfo2)sst.rht()[firstCol];
                } else {
                    sdh = (FontInfo2)sst.rht()[0];
                }
                var cr = new CellReference(
                    ichFmla,
                    length,
                    sst,
                    false);
                if (sdh != null) {
                    cr.Target().CopyFrom(sdh);
                }

                cRows.Add(cr);
            }
        }
        return cRows;
    }
    /// <summary>
    /// True only when Name equals value and the stored row has the same bytes in the same order; a
    /// null stored row never matches.
    /// </summary>
    internal bool MatchesPayload(string value, byte[] row) {
        if (this.Name != value) { return false; }

        var thisRow = this.row;
        if (thisRow == null) { return false; }
        if (thisRow.Length != row.Length) { return false; }
        for (int i = 0; i < row.Length; ++i) {
            if (thisRow[i] != row[i]) { return false; }
        }

        return true;
    }
}
