// Written from its callers (ComboBoxShapeSerializer writes the drop style of a combo box by name): the
// drop-down styles of a combo box, [MS-XLS] LbsDropData wStyle; the one value the callers name takes its value there
// (0, a combo drop-down).
internal static class ComboBoxKinds
{
    internal enum DropStyles
    {
        Combo = 0
    }
}
