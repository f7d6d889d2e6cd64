/// <summary>
/// Holds eleven values as public fields: three uint pairs, a 64-bit holder, a Guid, five uints and
/// a string label. The constructor copies each argument into the field of the same name without
/// checks.
/// </summary>
internal struct ClassStorageInfo {
 public UIntPair2 Header;
 public UInt64Holder Tag;
 public System.Guid ClassId;
 public UIntPair2 Range;
 public uint Kind;
 public uint Flags;
 public uint Reserved;
 public UIntPair2 Extent;
 public string Label;
 public uint Depth;
 public uint Revision;
 public ClassStorageInfo(UIntPair2 header, UInt64Holder tag, System.Guid classId, UIntPair2 range, uint kind, uint flags, uint reserved, UIntPair2 extent, string label, uint depth, uint revision) {
	 Header = header;
	 Tag = tag;
	 ClassId = classId;
	 Range = range;
	 Kind = kind;
	 Flags = flags;
	 Reserved = reserved;
	 Extent = extent;
	 Label = label;
	 Depth = depth;
	 Revision = revision;
 }
}
