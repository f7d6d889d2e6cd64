/// <summary>
/// Pops the divisor, then the dividend, converts each with gxb, and pushes their quotient.
/// </summary>
internal class DivideOperation : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        double a = gxb(stack.Pop());
        double b = gxb(stack.Pop());
        // The value pushed first is divided by the value pushed last, so pushing 6 then 3 gives 2.
        stack.Push(b / a);
    }
}
