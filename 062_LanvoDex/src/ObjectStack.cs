/*
 * A stack of LayoutSlot entries that can be unwound down to the slot with a given index.
 */
using System;
using System.Collections;

internal class ObjectStack
{
    private readonly Stack items = new Stack();

    public void Push(LayoutSlot slot)
    {
        items.Push(slot);
    }

    public LayoutSlot PopById(int A)
    {
        // Every slot above the match is discarded, and the match is removed too. With indices 1,
        // 2, 3 pushed, PopById(2) returns slot 2 and leaves only 1. With no match the stack ends
        // empty and null is returned.
        while (items.Count > 0)
        {
            var slot = (LayoutSlot) items.Pop();
            if (slot.Index == A)
            {
               return slot;
            }
        }

       return null;
    }
}
