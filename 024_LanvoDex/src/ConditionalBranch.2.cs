/*
 * Pops a procedure and then a boolean, and runs the procedure on the same stack only when the
 * boolean is true.
 */
using System.Collections.Generic;

internal class ConditionalBranch : StackOperation, IStackOperator
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        object procedure = stack.Pop();
        bool condition = (bool)(stack.Pop());

        if (condition == true)
        {
            ((FieldBase)procedure).__nb17ef6d19c7a5b1ee83b907c(stack);
        }
    }
}
