/*
 * Pops the right then the left operand; an int left operand gives a bitwise AND of both as ints,
 * and any other left operand gives a logical AND of both as bools.
 */
using System.Collections.Generic;

internal class BitwiseAndOperator : ArgumentConverterBase, IStackVisitor
{
    public override void ProcessStack(Stack<object> stack)
    {
        object right = stack.Pop();
        object left = stack.Pop();
        // Only the left operand's type picks the branch, so the right operand is converted
        // numerically whatever its type.
        if (left.GetType() == typeof(int))
        {
            int leftValue = (int)ConvertNumeric(left);
            int rightValue = (int)ConvertNumeric(right);
            stack.Push(leftValue & rightValue);
            return;
        }
        bool leftFlag = (bool)left;
        bool rightFlag = (bool)right;
        stack.Push(leftFlag && rightFlag);
    }

    public BitwiseAndOperator()
    {
    }
}
