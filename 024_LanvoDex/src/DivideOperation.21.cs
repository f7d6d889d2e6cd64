/// <summary>
/// Pops two stack values and pushes the lower value divided by the top value.
/// </summary>
internal class DivideOperation : OperatorBase, IStackOperation
{
    public override void Execute(System.Collections.Generic.Stack<object> A_0)
    {
        // The top value is the divisor, so the pop order matters.
        double a = ToDouble(A_0.Pop());
        double b = ToDouble(A_0.Pop());
        // Double division by zero gives infinity or NaN instead of throwing.
        A_0.Push(b / a);
    }
}
