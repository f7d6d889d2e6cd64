/*
 * Mutable holder for header values of the node database: file end offset, last allocation map
 * offset, two signed offsets, allocation and page map free space, the roots of the node and block
 * trees, and allocation map validity. Every property is a plain get/set with no validation or
 * cross-checks.
 */
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures.Enums;

internal class PstNodeInfo
{
    private ulong fileEndOffset;
    private ulong lastAllocationMapOffset;
    /// <summary>
    /// The two signed offsets start at -1 rather than 0, so reading them before assignment yields
    /// -1; the unsigned fields start at zero.
    /// </summary>
    private long primaryOffset = -1;
    private long secondaryOffset = -1;
    private ulong allocationMapFreeSpace;
    private ulong pageMapFreeSpace;
    private BlockReference nodeTreeReference;
    private BlockReference blockTreeReference;
    private AMapValid allocationMapState;

    public AMapValid AllocationMapState
    {
        get { return allocationMapState; }
        set { allocationMapState = value; }
    }

    public long PrimaryOffset
    {
        get { return primaryOffset; }
        set { primaryOffset = value; }
    }

    public BlockReference BlockTreeReference
    {
        get { return blockTreeReference; }
        set { blockTreeReference = value; }
    }

    public BlockReference NodeTreeReference
    {
        get { return nodeTreeReference; }
        set { nodeTreeReference = value; }
    }

    public ulong PageMapFreeSpace
    {
        get { return pageMapFreeSpace; }
        set { pageMapFreeSpace = value; }
    }

    public ulong AllocationMapFreeSpace
    {
        get { return allocationMapFreeSpace; }
        set { allocationMapFreeSpace = value; }
    }

    public long SecondaryOffset
    {
        get { return secondaryOffset; }
        set { secondaryOffset = value; }
    }

    public ulong LastAllocationMapOffset
    {
        get { return lastAllocationMapOffset; }
        set { lastAllocationMapOffset = value; }
    }

    public ulong FileEndOffset
    {
        get { return fileEndOffset; }
        set { fileEndOffset = value; }
    }
}
