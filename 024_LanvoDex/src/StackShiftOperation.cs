/*
 * Pops a shift count, then a value, and pushes the value shifted right for positive counts and
 * left by the magnitude otherwise.
 */
using System;
internal   class StackShiftOperation  : StackOperationBase, IUndoStack
{
    public     override   void __n5feceb66ffc86f38d952786c (System.Collections.Generic.Stack<object>  stack)
    {
        int shift = (System.Int32) hwv( stack.Pop());
        int value = (System.Int32) hwv( stack.Pop());
        // A zero count takes the left branch and pushes the value unchanged; a count of -2 on 3
        // pushes 12.
        if (shift > 0)
        {
            stack.Push(value >> shift);
        }
        else
        {
            stack.Push(value << -shift);
        }
    }
    public StackShiftOperation ()
    {

    }
}
