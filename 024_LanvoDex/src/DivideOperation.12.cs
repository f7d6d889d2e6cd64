/// <summary>
/// Pops two values and pushes the lower one divided by the top one.
/// </summary>
internal class DivideOperation : InstructionBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0)
    {
        // The divisor is on top; dividing by zero gives Infinity or NaN, not an exception.
        double divisor = this.hbg(A_0.Pop());
        double dividend = this.hbg(A_0.Pop());
        A_0.Push(dividend / divisor);
    }

    public DivideOperation()
    {
    }
}
