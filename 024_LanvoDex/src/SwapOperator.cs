/*
 * Exchanges the two topmost entries of an operand stack.
 */
using System.Collections.Generic;

internal class SwapOperator : Operation, IEncodingOperator
{
    public override void SwapTopTwo(Stack<object> _stack)
    {
        // Pops a and then b, then pushes a first, so b ends on top; a stack with fewer than two
        // items makes Pop throw.
        object a = _stack.Pop();
        object b = _stack.Pop();
        _stack.Push(a);
        _stack.Push(b);
    }
    void IEncodingOperator.SwapTopTwo(Stack<object> _stack) { this.SwapTopTwo(_stack); }
}
