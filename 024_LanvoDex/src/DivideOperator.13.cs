/*
 * Pops the divisor first and the dividend second, then pushes their quotient. For a stack holding
 * 6 and then 3, with 3 on top, it pushes 2.
 */
#pragma warning disable 1591

using System.Collections.Generic;

internal class DivideOperator : StackInstruction, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack) {
        double num1 = hbq(stack.Pop());
        double num2 = hbq(stack.Pop());
        stack.Push((object)(num2 / num1));
    }
}
