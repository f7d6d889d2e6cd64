// Written from its callers: the fields of the formula number value NumberValue2 (CellFormatWriter.cs) that its own
// members and static constructor use but no file declares.
internal partial class NumberValue2
{
    private double number;

    internal static readonly NumberValue2 Zero;
}
