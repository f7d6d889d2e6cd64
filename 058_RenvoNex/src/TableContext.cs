/*
 * Extends BlockBase with a page map offset, set by the constructor or SetPageMapOffset and
 * returned by __n5feceb66ffc86f38d952786c, and a 128-entry FillLevel array exposed by reference
 * for in-place changes.
 */
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ltp.Structures.Enums;

internal class TableContext : BlockBase
{
    private ushort pageMapOffset;
    private readonly FillLevel[] fillLevels = new FillLevel[128];

    public TableContext(ushort pageMapOffset)
    {
        this.pageMapOffset = pageMapOffset;
    }

    public FillLevel[] FillLevels
    {
        get { return fillLevels; }
    }

    public ushort __n5feceb66ffc86f38d952786c()
    {
        return pageMapOffset;
    }

    public void SetPageMapOffset(ushort value)
    {
        pageMapOffset = value;
    }

    /// <summary>
    /// Always returns 66.
    /// </summary>
    public int __n6b86b273ff34fce19d6b804e()
    {
        return 66;
    }
}
