// Written from its callers (TableStyleFactory.3.cs: the colour name it hands CellsColor.b with its key, where the
// twins TableStyleFactory.10/.2/.11 pass ""): the holder of that hidden string, in no folder; not written: "" (as spr151).
internal static class spr2960
{
    internal static readonly string bz = "";
}
