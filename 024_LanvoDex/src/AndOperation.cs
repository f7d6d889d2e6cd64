/*
 * Pops two operands and pushes their AND: bitwise for integers, logical otherwise. The interface
 * method simply forwards to Execute.
 */
using System.Collections.Generic;

internal class AndOperation : Operation, sprᾸ
{
    public override void Execute(Stack<object> stack)
    {
        object right = stack.Pop();
        object left = stack.Pop();
        // Only the left operand's runtime type picks the branch. A left value that is neither int
        // nor bool makes the bool cast throw.
        if (left.GetType() == typeof(int))
        {
            int leftValue = (int)ᜀ(left);
            int rightValue = (int)ᜀ(right);
            stack.Push(leftValue & rightValue);
        }
        else
        {
            bool leftFlag = (bool)left;
            bool rightFlag = (bool)right;
            stack.Push(leftFlag && rightFlag);
        }
    }

    void sprᾸ.ᜉ(Stack<object> stack)
    {
        this.Execute(stack);
    }
}
