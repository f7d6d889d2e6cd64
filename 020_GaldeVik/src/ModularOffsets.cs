/*
 * Turns a grid of dark and light modules into a flat list of codeword values by matching run
 * widths against lookup tables. BuildTokens walks each row segment by segment. SearchAll matches
 * the first segment's runs to a row address, and ModularOffset turns that address into a cluster.
 * ProcessBlocks then matches each codeword segment against the cell table for that cluster.
 * PathScorer.SelectCandidates does all of the width matching.
 */
using System.Drawing.Imaging;
using System.Drawing.Design;
using System.Windows.Forms;

class ModularOffsets {
    public static int ModularOffset(int rowAddress) {
        // Addresses 1 to 52 cycle through the clusters 0, 3 and 6. For example, address 5 gives
        // ((5 - 1) % 3) * 3 = 3, and any address outside the range gives -1.
        if (rowAddress >= 1 && rowAddress <= 52) return ((rowAddress - 1) % 3) * 3;
        return -1;
    }

    public static int SearchAll(int[] widths, LookupTables.Orientation orientation) {
        WidthList measured = new WidthList(widths);
        PathList candidates = new PathList();
        foreach (LookupTables.RowPattern pattern in LookupTables.RowPatterns) {
            WidthList reference = new WidthList(pattern.Values());
            candidates.Add(reference);
        }
        WidthList best = PathScorer.SelectCandidates(measured, candidates);
        if (best == null) return -1;
        // The chosen widths are mapped back to a pattern index for the given orientation; -1 means
        // no pattern was close enough.
        return LookupTables.RowPatterns.FindPatternIndex(best.ToIntArray(), orientation);
    }
    public static int ProcessBlocks(int[] widths, int cluster) {
        LookupTables.CellList cells = new LookupTables.CellList();
        // Cluster values other than 0, 3 and 6 leave the cell list empty.
        if (cluster == 3) cells = LookupTables.Secondary;
        else if (cluster == 6) cells = LookupTables.Tertiary;
        else if (cluster == 0) cells = LookupTables.Primary;
        WidthList measured = new WidthList(widths);
        PathList candidates = new PathList();
        foreach (LookupTables.Cell cell in cells) {
            candidates.Add(new WidthList(cell.Values()));
        }
        WidthList best = PathScorer.SelectCandidates(measured, candidates);

        if (best == null) return -1;
        return cells.FindCellIndex(best.ToIntArray());
    }

    public static int FindValueIndex(int groupId, int key) {
        foreach (LookupTables.Bucket bucket in LookupTables.GroupTable) {
            if (bucket.Id() != groupId) continue;
            // Keys and Values are read as parallel arrays. The first bucket with a matching id and
            // key wins, and -1 means no match.
            for (int i = 0; i < bucket.Keys().Length; i++) {
                if (bucket.Keys()[i] != key) continue;
                return bucket.Values()[i];
            }
        }
        return -1;
    }
    public static int[] GetBlockData(int groupId) {
        foreach (LookupTables.Bucket bucket in LookupTables.GroupTable) {
            if (bucket.Id() != groupId) continue;
            return bucket.Keys();
        }
        return null;
    }
    public static WidthList BuildTokens(BitGrid grid, BoundedRegion region) {
        BarcodeSegment[] segments = region.Segments;
        int totalWidth = 0;
        foreach (BarcodeSegment segment in segments) {
            // A row address segment spans 10 modules and a codeword spans 17, so one address and
            // two codewords need 44 grid columns. Any mismatch returns null before a bit is read.
            if (segment == BarcodeSegment.RowAddress) totalWidth += 10;
            else if (segment == BarcodeSegment.Codeword) totalWidth += 17;
        }
        if (totalWidth != grid.ColumnCount()) return null;

        WidthList tokens = new WidthList();
        for (int row = 0; row < grid.RowCount(); row++) {
            // cluster is reset for each row, then set from that row's address and used by all of
            // its codewords.
            int column = 0, index = 0, cluster = -1;
            while (column < grid.ColumnCount() || index < segments.Length) {
                // Only the first segment of a row is decoded as its address. If either lookup
                // fails, break abandons the rest of that row without adding tokens, and decoding
                // moves to the next row.
                if (index == 0) {
                    bool previousDark = false;
                    WidthList addressRuns = new WidthList();
                    for (int x = column; x < column + 10; x++) {
                        int bit = grid.GetBit(row, x) ? 1 : 0;
                        if (addressRuns.Length() != 0) {
                            if (previousDark == (bit > 0)) {
                                addressRuns.Set(addressRuns.Count - 1, addressRuns.Get(addressRuns.Count - 1) + 1);
                            } else {
                                // Each colour change starts a new run, so bits 1,1,0,1 give widths
                                // 2,1,1. The widths do not record whether the first run is dark.
                                addressRuns.Add(1);
                            }
                        } else {
                            // The first entry starts a run of length 1, light or dark;
                            // later entries count runs.
                            addressRuns.Add(1);
                        }
                        previousDark = bit > 0;
                    }
                    int rowAddress = SearchAll(addressRuns.ToIntArray(), LookupTables.Orientation.Horizontal);
                    cluster = ModularOffset(rowAddress);
                    if (rowAddress < 0) break;
                    if (cluster < 0) break;
                }

                if (segments[index] == BarcodeSegment.Codeword) {
                    bool previousDark = false;
                    WidthList codewordRuns = new WidthList();
                    for (int x = column; x < column + 17; x++) {
                        int bit = grid.GetBit(row, x) ? 1 : 0;
                        if (codewordRuns.Length() != 0) {
                            if (previousDark == (bit > 0)) {
                                codewordRuns.Set(codewordRuns.Count - 1, codewordRuns.Get(codewordRuns.Count - 1) + 1);
                            } else {
                                codewordRuns.Add(1);
                            }
                        } else {
                            codewordRuns.Add(1);
                        }
                        previousDark = bit > 0;
                    }
                    int value = ProcessBlocks(codewordRuns.ToIntArray(), cluster);
                    // A codeword that matches no cell still adds 0, keeping one token per codeword
                    // segment in each decoded row.
                    tokens.Add(value < 0 ? 0 : value);
                }

                if (segments[index] == BarcodeSegment.RowAddress) column += 10;
                else if (segments[index] == BarcodeSegment.Codeword) column += 17;
                index++;
            }
        }
        return tokens;
    }
}
