/*
 * Duplicates a block of stack entries: pops a count, pops that many items beneath it, then pushes
 * the block back twice in its original order. For example, a b c with count 2 on top becomes a b c
 * b c.
 */
using System;
using System.Collections.Generic;

internal class StackSorter : OperationBase, IStackOperator {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
        object top = stack.Pop();
        int count;
        if ((top is int)) {
            count = ((int)(top));
        } else {
            // A non-int count must be a boxed double, truncated toward zero, so 2.9 copies two
            // items.
            count = ((int)(((double)(top))));
        }
        if ((stack.Count < count)) {
            throw new System.ArgumentException("Block stack underflow");
        }
        object[] items = new object[(count + 1)];
        int index = (count - 1);
        // Filling backward keeps the block in bottom-to-top order.
        while ((index >= 0)) {
            items[index] = stack.Pop();
            index = (index - 1);
        }
        items[count] = count;
        int length = ((int)(items[count]));
        object[] copies = new object[(length * 2)];
        int position = 0;
        while ((position < length)) {
            copies[position] = items[position];
            copies[(length + position)] = items[position];
            position += 1;
        }
        object[] result = copies;
        int j = 0;
        while ((j < result.Length)) {
            object item = result[j];
            stack.Push(item);
            j += 1;
        }
    }
}
