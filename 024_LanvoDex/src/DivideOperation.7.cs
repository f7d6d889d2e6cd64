/// <summary>
/// Pops the divisor first, then the dividend, and pushes their double quotient, so pushing 6 then 3
/// yields 2.
/// </summary>
internal class DivideOperation : StackOperationBase, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> A_0) {
        double a = ToDouble(A_0.Pop());
        double b = ToDouble(A_0.Pop());
        A_0.Push((object)(b / a));
    }

    public DivideOperation() {
    }
}
