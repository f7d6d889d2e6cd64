/// <summary>
/// Replaces the top stack value with its logarithm, taken with a literal base of e.
/// </summary>
internal class NaturalLogOperator : PostScriptOperator, IArithmeticOperation
{
    public override void Execute(System.Collections.Generic.Stack<object> A_0)
    {
        A_0.Push(System.Math.Log(ToDouble(A_0.Pop()), 2.718281828459045));
    }

    public NaturalLogOperator()
    {
    }
}
