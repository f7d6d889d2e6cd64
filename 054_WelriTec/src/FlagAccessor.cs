/// <summary>
/// Reads and writes single bits of the flag word of one ChunkIndex entry, chosen by the key given
/// at construction. Every getter first checks that the key is present and returns false if it is
/// not, and every setter then does nothing. A getter masks the word returned by gfi and tests the
/// result. A setter clears its bit with the inverse mask, ORs in the new bit and passes the word to
/// gfj. ValidateFlags and SetGroupFlags combine bits 21, 22, 5 and 6 into one check and one write.
/// </summary>
internal class FlagAccessor
{
	#region CSharp2Java
    internal const uint Limit=(uint)(0x2e);
    #endregion

    /// <summary>
    /// Key of the entry in index whose flags are accessed; it is fixed at construction.
    /// </summary>
    private int key;
    private ChunkIndex index;

internal bool Exists()
{
    // Presence is checked again on every call, so an entry added or removed after construction
    // changes what later calls do.
    return index.ContainsKey(key);
}

internal bool ValidateFlags()
{
// The checks run in the order 21, 5, 22, 6 and stop at the first clear bit. A missing entry fails
// at the first check, since every getter returns false then.
if(!IsFlag21())
return false;
if(!IsFlag5())
return false;
if(!IsFlag22())
return false;

return IsFlag6();
}

internal void SetGroupFlags(bool value)
{
// Each setter looks up the entry and rewrites its word separately, so this makes four lookups and
// four read-modify-write steps. With a missing entry all four do nothing.
SetFlag6(value);
SetFlag22(value);
SetFlag5(value);
SetFlag21(value);
}

internal bool IsFlag25()
{
if(!this.Exists())
return false;

// 0x2000000 is 1 << 25, so the masked value is either 0 or 0x2000000, and shifting right by 25
// turns it into 0 or 1.
return ((((ItemFlags)index[key]).gfi() & (uint)(0x2000000))>>25)!=0;
}

internal void SetFlag25(bool value)
{
if(!this.Exists())
return;

ItemFlags item = (ItemFlags)index[key];
// 0xfdffffff has every bit set except bit 25, so the AND clears only that bit and the OR sets it
// again when value is true. For a word of 0x2000001 and value false the result is 0x1.
item.gfj((item.gfi() & 0xfdffffff) | ((value ? (uint)1 : (uint)0) << 25));
}

internal bool IsFlag22()
{
if(!this.Exists())
return false;

return ((((ItemFlags)index[key]).gfi() & (uint)(0x400000))>>22)!=0;
}

internal void SetFlag22(bool value)
{
if(!this.Exists())
return;

ItemFlags item = (ItemFlags)index[key];
// This follows the same pattern: 0xffbfffff is the inverse of 0x400000, so all other bits keep
// their values.
item.gfj((item.gfi() & 0xffbfffff) | ((value ? (uint)1 : (uint)0) << 22));
}

internal bool IsFlag21()
{
if(!this.Exists())
return false;

return ((((ItemFlags)index[key]).gfi() & (uint)(0x200000))>>21)!=0;
}

internal void SetFlag21(bool value)
{
if(!this.Exists())
return;

ItemFlags item = (ItemFlags)index[key];
item.gfj((item.gfi() & 0xffdfffff) | ((value ? (uint)1 : (uint)0) << 21));
}

internal bool IsFlag20()
{
if(!this.Exists())
return false;

return ((((ItemFlags)index[key]).gfi() & (uint)(0x100000))>>20)!=0;
}

internal void SetFlag20(bool value)
{
if(!this.Exists())
return;

ItemFlags item = (ItemFlags)index[key];
item.gfj((item.gfi() & 0xffefffff) | ((value ? (uint)1 : (uint)0) << 20));
}

internal bool IsFlag19()
{
if(!this.Exists())
return false;

return ((((ItemFlags)index[key]).gfi() & (uint)(0x80000))>>19)!=0;
}

internal void SetFlag19(bool value)
{
if(!this.Exists())
return;

ItemFlags item = (ItemFlags)index[key];
item.gfj((item.gfi() & 0xfff7ffff) | ((value ? (uint)1 : (uint)0) << 19));
}

internal bool IsFlag18()
{
if(!this.Exists())
return false;

return ((((ItemFlags)index[key]).gfi() & (uint)(0x40000))>>18)!=0;
}

internal void SetFlag18(bool value)
{
if(!this.Exists())
return;

ItemFlags item = (ItemFlags)index[key];
item.gfj((item.gfi() & 0xfffbffff) | ((value ? (uint)1 : (uint)0) << 18));
}

internal bool IsFlag17()
{
if(!this.Exists())
return false;

return ((((ItemFlags)index[key]).gfi() & (uint)(0x20000))>>17)!=0;
}

internal void SetFlag17(bool value)
{
if(!this.Exists())
return;

ItemFlags item = (ItemFlags)index[key];
item.gfj((item.gfi() & 0xfffdffff) | ((value ? (uint)1 : (uint)0) << 17));
}

internal bool IsFlag16()
{
if(!this.Exists())
return false;

return ((((ItemFlags)index[key]).gfi() & (uint)(0x10000))>>16)!=0;
}

internal void SetFlag16(bool value)
{
if(!this.Exists())
return;

ItemFlags item = (ItemFlags)index[key];
item.gfj((item.gfi() & 0xfffeffff) | ((value ? (uint)1 : (uint)0) << 16));
}

internal bool IsFlag9()
{
if(!this.Exists())
return false;

return ((((ItemFlags)index[key]).gfi() & (uint)(0x200))>>9)!=0;
}

internal void SetFlag9(bool value)
{
if(!this.Exists())
return;

ItemFlags item = (ItemFlags)index[key];
item.gfj((item.gfi() & 0xfffffdff) | ((value ? (uint)1 : (uint)0) << 9));
}

internal bool IsFlag6()
{
if(!this.Exists())
return false;

return ((((ItemFlags)index[key]).gfi() & (uint)(0x40))>>6)!=0;
}

internal void SetFlag6(bool value)
{
if(!this.Exists())
return;

ItemFlags item = (ItemFlags)index[key];
item.gfj((item.gfi() & 0xffffffbf) | ((value ? (uint)1 : (uint)0) << 6));
}

internal bool IsFlag5()
{
if(!this.Exists())
return false;

return ((((ItemFlags)index[key]).gfi() & (uint)(0x20))>>5)!=0;
}

internal void SetFlag5(bool value)
{
if(!this.Exists())
return;

ItemFlags item = (ItemFlags)index[key];
item.gfj((item.gfi() & 0xffffffdf) | ((value ? (uint)1 : (uint)0) << 5));
}

internal bool IsFlag4()
{
if(!this.Exists())
return false;

return ((((ItemFlags)index[key]).gfi() & (uint)(0x10))>>4)!=0;
}

internal void SetFlag4(bool value)
{
if(!this.Exists())
return;

ItemFlags item = (ItemFlags)index[key];
item.gfj((item.gfi() & 0xffffffef) | ((value ? (uint)1 : (uint)0) << 4));
}

internal bool IsFlag3()
{
if(!this.Exists())
return false;

return ((((ItemFlags)index[key]).gfi() & (uint)(0x8))>>3)!=0;
}

internal void SetFlag3(bool value)
{
if(!this.Exists())
return;

ItemFlags item = (ItemFlags)index[key];
item.gfj((item.gfi() & 0xfffffff7) | ((value ? (uint)1 : (uint)0) << 3));
}

internal bool IsFlag2()
{
if(!this.Exists())
return false;

return ((((ItemFlags)index[key]).gfi() & (uint)(0x4))>>2)!=0;
}

internal void SetFlag2(bool value)
{
if(!this.Exists())
return;

ItemFlags item = (ItemFlags)index[key];
item.gfj((item.gfi() & 0xfffffffb) | ((value ? (uint)1 : (uint)0) << 2));
}

internal bool IsFlag1()
{
if(!this.Exists())
return false;

return ((((ItemFlags)index[key]).gfi() & (uint)(0x2))>>1)!=0;
}

internal void SetFlag1(bool value)
{
if(!this.Exists())
return;

ItemFlags item = (ItemFlags)index[key];
item.gfj((item.gfi() & 0xfffffffd) | ((value ? (uint)1 : (uint)0) << 1));
}

internal bool IsFlag0()
{
if(!this.Exists())
return false;

// Bit 0 needs no shift, since the masked value is already 0 or 1.
return (((ItemFlags)index[key]).gfi() & (uint)(0x1))!=0;
}

internal void SetFlag0(bool value)
{
if(!this.Exists())
return;

ItemFlags item = (ItemFlags)index[key];
// There is no shift here either; when value is true, 1 is ORed straight into the cleared bit 0.
item.gfj((item.gfi() & 0xfffffffe) | (value ? (uint)1 : (uint)0));
}

internal FlagAccessor(ChunkIndex chunks, int entryKey)
{
    // Nothing checks that entryKey is in chunks. An accessor for an absent key is allowed, and its
    // calls return false or do nothing.
    index = chunks;
    key = entryKey;
}
} // class FlagAccessor
