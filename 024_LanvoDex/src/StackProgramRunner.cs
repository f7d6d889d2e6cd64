/// <summary>
/// Rotates the topmost items of the stack by a given number of positions. It pops a shift and then
/// a count, each either an int or a double truncated to int, and throws if fewer than count items
/// remain. Those items are popped into an array with the topmost item last. They are rotated one
/// step per unit of shift, without reducing shift modulo count, and pushed back in their new order.
/// A positive shift moves each item one place toward the top and wraps the topmost to the bottom,
/// so a b c (bottom to top) with count 3 and shift 1 becomes c a b.
/// </summary>
internal class StackProgramRunner : StackOperation, IStackConsumer
{
    #region Public Methods

    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        object shiftValue = stack.Pop();
        object countValue = stack.Pop();
        int shift = shiftValue is int ? (int)shiftValue : (int)(double)shiftValue;
        int count = countValue is int ? (int)countValue : (int)(double)countValue;
        if (stack.Count < count) {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }
        
        object[] operands = new object[count + 2];
        for (int index = count - 1; index >= 0; index--) {
            operands[index] = stack.Pop();
        }
        operands[count] = count;
        operands[count + 1] = shift;
        object countObject = operands[operands.Length - 2];
        object shiftObject = operands[operands.Length - 1];
        shift = shiftObject is int ? (int)shiftObject : (int)(double)shiftObject;
        count = countObject is int ? (int)countObject : (int)(double)countObject;
        
        object[] items = new object[count];
        for (int index = 0; index < count; index++) {
            items[index] = operands[index];
        }
        
        if (shift >= 0) {
            while (shift > 0) {
                object last = items[count - 1];
                for (int index = count - 1; index >= 1; index--) {
                    items[index] = items[index - 1];
                }
                items[0] = last;
                shift--;
            }
        }
        else {
            int steps = System.Math.Abs(shift);
            while (steps > 0) {
                object first = items[0];
                for (int index = 0; index < count - 1; index++) {
                    items[index] = items[index + 1];
                }
                items[count - 1] = first;
                steps--;
            }
        }
        
        foreach (object item in items) {
            stack.Push(item);
        }
    }
    #endregion
}
