/// <summary>
/// Snapshot that ignores any SnapshotData passed to it, copies itself as a new instance and answers
/// every colour query with BrushColor.ycs.
/// </summary>
internal class SnapshotState : SnapshotBase, ISnapshot
{
    public SnapshotState()
    {
    }

    public override void __n5feceb66ffc86f38d952786c(SnapshotData data)
    {
    }

    public override SnapshotBase __n5feceb66ffc86f38d952786c()
    {
        return new SnapshotState();
    }

    public override BrushColor __n5feceb66ffc86f38d952786c(SnapshotQuery query)
    {
        return BrushColor.ycs;
    }
}
