/*
 * Pops a procedure, then the boolean beneath it, and runs the procedure on the same stack only
 * when that boolean is true.
 */
using System.Collections.Generic;

internal class ConditionalOperator : ArgumentConverterBase, IStackVisitor
{
    public override void ProcessStack(Stack<object> stack)
    {
        object procedure = stack.Pop();
        object value = stack.Pop();
        bool condition = (bool)value;
        if (condition)
            ((StringOperand)procedure).ProcessStack(stack);
    }
}
