/*
 * Pops a shift amount and then the value beneath it, and pushes the value shifted right for a
 * positive amount or left by its negation otherwise.
 */
using System.Collections.Generic;

internal class BitShiftOperation : BaseOperation, IStackOperation
{
    public override void Evaluate( Stack<object> stack )
    {
        int shift = (int)ᜀ( stack.Pop() );
        int value = (int)ᜀ( stack.Pop() );

        if( shift > 0 )
            stack.Push( value >> shift );
        else
            stack.Push( value << -shift );
    }

    void IStackOperation.Evaluate( Stack<object> stack )
    {
        Evaluate( stack );
    }
}
