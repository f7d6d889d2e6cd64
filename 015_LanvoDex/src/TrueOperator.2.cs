/*
 * Pushes the boolean true onto the stack; the interface member forwards to the same method.
 */
using System.Collections.Generic;

internal class TrueOperator : sprᶆ, sprḒ
{
    public override void ᜌ(Stack<object> stack)
    {
        stack.Push(true);
    }

    void sprḒ.ᜌ(Stack<object> stack)
    {
        ᜌ(stack);
    }
}
