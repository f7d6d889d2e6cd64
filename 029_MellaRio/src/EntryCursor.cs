/// <summary>
/// Tracks a position in the host worksheet's differential format list, starting at -1 for none.
/// LocateIndex finds or adds a format and stores its position. Current returns null while the index
/// is -1 or past the list's count.
/// </summary>
internal class EntryCursor {
    private EntryCollection3 owner;
    internal byte state;
    internal int index;
    internal BorderSettings borders;
    internal EntryCursor(EntryCollection3 owner) {
        state = 1;
        index = -1;
        borders = new BorderSettings();
        this.owner = owner;
    }
    internal void LocateIndex(CellFormat7 shape) {
        index = owner.host.emy.rlm.jsn().DifferentialFormats().IndexOfOrAdd(shape);
    }
    internal CellFormat7 Current() {
        if (index != -1 && index < owner.host.emy.rlm.jsn().DifferentialFormats().Count) {
            return owner.host.emy.rlm.jsn().DifferentialFormats()[index];
        }
        return null;
    }
}
