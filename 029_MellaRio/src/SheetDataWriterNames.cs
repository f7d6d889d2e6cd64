// Written for the callers of the second rendering of the cell store: SheetDataWriter (its files
// SheetDataWriter*.cs and MellaRio.Wpf.8.2.cs are out, never constructed, owner type ChunkSource held nowhere) is
// Allocator, the cell store Worksheet2 builds, and Cell3 (Cell3*.cs out) is Cell, the cell it holds. The names the
// callers give their members are forwarders in Allocator and Cell partials among the written files.
global using SheetDataWriter = global::Allocator;
global using Cell3 = global::Cell;
