/// <summary>
/// Holds one section record; Read takes five consecutive 32-bit values from the reader, SortKey
/// through Size, and leaves Reserved and Data unset.
/// </summary>
internal class SectionEntry2
{
		internal uint SortKey;
		internal uint Length;
		internal uint Offset;
		internal uint Flags;
		internal uint Size;
		internal uint Reserved;
		internal byte[] Data;

		internal void Read(FontDataReader A_0)
		{
			this.SortKey = A_0.ReadUInt32();
			this.Length = A_0.ReadUInt32();
			this.Offset = A_0.ReadUInt32();
			this.Flags = A_0.ReadUInt32();
			this.Size = A_0.ReadUInt32();
		}
}
