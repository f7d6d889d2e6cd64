/// <summary>
/// Pushes the boolean false onto the stack without popping anything.
/// </summary>
internal class PushFalseOperator: OperatorBase, IStackConsumer
{
    public override void Execute(System.Collections.Generic.Stack<object> A_0)
    {
        A_0.Push(false);
    }
}
