/*
 * Pops the right then the left operand and pushes their exclusive or: bitwise when the left is an
 * int (6 and 3 give 5), otherwise logical after casting both to bool.
 */
using System.Collections.Generic;

internal class XorOperator : OperatorBase, IOperator
{
    public override void Execute(Stack<object> stack)
    {
        object right = stack.Pop();
        object left = stack.Pop();

        if (left.GetType() == typeof(int))
        {
            int num = (int)ToNumber(left);
            int num2 = (int)ToNumber(right);
            stack.Push(num ^ num2);
        }
        else
        {
            bool leftValue = (bool)left;
            bool rightValue = (bool)right;
            stack.Push(leftValue ^ rightValue);
        }
    }

    void IOperator.Execute(Stack<object> stack)
    {
        Execute(stack);
    }
}
