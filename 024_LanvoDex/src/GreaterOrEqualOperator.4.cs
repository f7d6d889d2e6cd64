/// <summary>
/// Pops the top two values and pushes whether the lower one is at least the top one.
/// </summary>
internal class GreaterOrEqualOperator : PostScriptOperator, IArithmeticOperation
{
    public override void Execute(System.Collections.Generic.Stack<object> A_0)
    {
        double a = ToDouble(A_0.Pop());
        double b = ToDouble(A_0.Pop());
        A_0.Push(b >= a);
    }

    public GreaterOrEqualOperator()
    {
    }
}
