/*
 * Pops two operands and pushes their AND result: a bitwise AND when the left operand is an int, a
 * logical AND otherwise.
 */
using System.Collections.Generic;

internal class AndOperator : Operator, IEvaluable
{
    public override void Execute(Stack<object> stack)
    {
        bool leftFlag;
        bool rightFlag;
        // The right operand was pushed last, so it is popped first.
        object right = stack.Pop();
        object left = stack.Pop();
        if (left.GetType() == typeof(int))
        {
            int leftValue = (int)ToNumber(left);
            int rightValue = (int)ToNumber(right);
            stack.Push(leftValue & rightValue);
        }
        else
        {
            leftFlag = (bool)left;
            rightFlag = (bool)right;
            stack.Push(leftFlag && rightFlag);
        }
    }
}
