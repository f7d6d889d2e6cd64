// Slice D type-name joins (global using aliases).
// MetafileReader: the 015/024 name of the binary metafile record reader (BinaryReader) that 062 names MetafileBinaryReader.
global using MetafileReader = global::MetafileBinaryReader;
