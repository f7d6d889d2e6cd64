/// <summary>
/// Pops two values, converts each through evz, and pushes whether the deeper value is less than or
/// equal to the top one.
/// </summary>
internal class LessOrEqualOperation : StackOperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        double num;
        double num2;
        num = this.evz(stack.Pop());
        num2 = this.evz(stack.Pop());
        stack.Push(num2 <= num);
    }
}
