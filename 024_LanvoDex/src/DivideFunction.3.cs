/// <summary>
/// Pops the divisor, then the dividend, converts both through hbk, and pushes dividend / divisor,
/// so pushing 6 then 3 yields 2.
/// </summary>
internal class DivideFunction : StackInstruction, IStackInstruction
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        object obj = stack.Pop();
        object obj2 = stack.Pop();
        double divisor = this.hbk(obj);
        double dividend = this.hbk(obj2);
        stack.Push(dividend / divisor);
    }
}
