/// <summary>
/// Adds ibg().afbe() to the cursor's aftw() reading, then builds a new ColorStop from yby() and the
/// adjusted aftv(); the other override returns a fresh OffsetFilter.
/// </summary>
internal class OffsetFilter : FilterBase {
    public override ColorStop __n5feceb66ffc86f38d952786c(ColorStop stop) {
        PacketCursor cursor = new PacketCursor(stop);
        cursor.aftu(cursor.aftw() + ibg().afbe());
        return new ColorStop(stop.yby(), cursor.aftv());
    }

    protected override FilterBase __n5feceb66ffc86f38d952786c() {
        return new OffsetFilter();
    }
}
