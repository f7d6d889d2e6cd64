/// <summary>
/// Pops one value, converts it to double through hbk, and pushes its absolute value back.
/// </summary>
internal class AbsoluteFunction : StackInstruction, IStackInstruction
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        object obj = stack.Pop();
        double value = this.hbk(obj);
        stack.Push(System.Math.Abs(value));
    }
}
