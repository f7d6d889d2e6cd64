// 015 GlyfTable2's scrambled names on the 'loca' table: __n434c9b5ae514646bbd91b500() the offset list (the Offsets property),
// and on that list zzv() its count and zzv(index) the offset at an index (GlyfTable2 reads start/end of each glyph, loops to
// the count); 015 OffsetIndex sets an entry with zzv(index, offset).
internal partial class LocaTable
{
    internal LocaTable.OffsetList __n434c9b5ae514646bbd91b500() { return Offsets; }

    internal partial class OffsetList
    {
        public int zzv() { return Count; }

        public uint zzv(int index) { return this[index]; }

        public void zzv(int index, uint value) { this[index] = value; }
    }
}
