// Written from its callers: other names under which the cell-range files name a type that stands once.
// The paste (copy range) options enum: DisplayOptions.Target, CellRange2.PasteRange and Cell3.9 name it PasteType;
// its twin CellRange6.PasteCore tests the same Target against the same member set as MergeState.
global using PasteType = global::MergeState;
