/*
 * Pops two operands, converts each through ᜀ, and pushes their product as a double. The interface
 * method forwards to Execute.
 */
using System.Collections.Generic;

internal class MultiplyOperation : Operation, sprᾸ
{
    public override void Execute(System.Collections.Generic.Stack<object> stack)
    {
        double right = ᜀ(stack.Pop());
        double left = ᜀ(stack.Pop());
        stack.Push(left * right);
    }

    void sprᾸ.ᜉ(Stack<object> stack)
    {
        this.Execute(stack);
    }
}
