// Written from its callers (TableStyleFactory.CreateAccent1Style.cs: the colour name it hands CellsColor.b with its key, where the
// twins TableStyleFactory.CreateStyleSetV1/.CreateStyleFromPalette15/.BuildDefaultBorderRows pass ""): the holder of that hidden string, in no folder; not written: "" (as spr151).
internal static class spr2960
{
    internal static readonly string bz = "";
}
