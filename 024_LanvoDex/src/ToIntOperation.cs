/*
 * Pops one operand, casts the result of ᜀ to int, and pushes it.
 */
using System.Collections.Generic;

internal class ToIntOperation : Operation, sprᾸ
{
    public override void Execute(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push((int)ᜀ(stack.Pop()));
    }

    void sprᾸ.ᜉ(Stack<object> stack)
    {
        this.Execute(stack);
    }
}
