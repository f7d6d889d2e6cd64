using System.Collections.Generic;

internal class DivideOperation : StackOperation, IStackOperation
{
    /// <summary>
    /// Execute the command.
    /// </summary>
    /// <param name="stack">The operand stack.</param>
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        double divisor = this.hja(stack.Pop());
        double dividend = this.hja(stack.Pop());
        stack.Push(dividend / divisor);
    }
}
