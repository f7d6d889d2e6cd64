/// <summary>
/// Replaces the top two stack values, each passed through hum, with the lower divided by the top.
/// </summary>
internal class DivideOperation : StackOperation, IStackConsumer {
    public override void Execute(System.Collections.Generic.Stack<object> A_0) {
        double a = hum(A_0.Pop());
        double b = hum(A_0.Pop());
        // With 8 pushed then 2, a is 2 and b is 8, so 4 is pushed.
        A_0.Push((object)(b / a));
    }

    public DivideOperation() {}
}
