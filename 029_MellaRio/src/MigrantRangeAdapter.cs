/// <summary>
/// Adapts a multi-sheet range so callers can collapse it onto one cell, given row then column.
/// </summary>
internal class MigrantRangeAdapter : MultiSheetRange, MellaRio.Core.IMigrantRange {
    public MigrantRangeAdapter(IApplicationContext A_0, object A_1) : base(A_0, A_1) {
    }
    public void ResetRowColumn(int A_0, int A_1) {
        LeftColumn = RightColumn = A_1;
        TopRow = BottomRow = A_0;
    }
}
