/// <summary>
/// Pops the top number a and the one beneath it b, then pushes the boolean b &lt; a.
/// </summary>
internal class LessThanOperator: OperatorBase, IStackConsumer
{
    public override void Execute(System.Collections.Generic.Stack<object> A_0)
    {
        double a = ToDouble(A_0.Pop());
        double b = ToDouble(A_0.Pop());

        A_0.Push(b < a);
    }
}
