/// <summary>
/// Pops two values, converts them with ConvertNumeric, and pushes the lower one minus the top one,
/// so pushing 5 then 3 leaves 2.
/// </summary>
internal class SubtractOperator : ArgumentConverterBase, IStackVisitor
{
    public override void ProcessStack(System.Collections.Generic.Stack<object> stack)
    {
        double right = ConvertNumeric(stack.Pop());
        double left = ConvertNumeric(stack.Pop());
        stack.Push(left - right);
    }
}
