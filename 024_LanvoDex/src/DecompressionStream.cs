/*
 * Stack operations that pop their operands as doubles through hcz and push one result: the integer
 * part by truncation, or the value pushed first modulo the top value.
 */
using System;
using System.Collections.Generic;

internal class TruncateOperation : OperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        stack.Push(Math.Truncate(hcz(stack.Pop())));
    }
}

internal class ModuloOperation : OperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        double divisor = hcz(stack.Pop());
        double dividend = hcz(stack.Pop());
        stack.Push(dividend % divisor);
    }
}
