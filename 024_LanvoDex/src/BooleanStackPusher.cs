/*
 * Stack instruction whose only effect is pushing boxed true onto the given object stack.
 */
using System.Collections.Generic;
internal class BooleanStackPusher : StackInstruction, IStackInstruction {
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack) {
        stack.Push(true);
    }
}
