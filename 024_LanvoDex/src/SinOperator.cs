/*
 * Pops an angle in degrees, converts it to radians, and pushes its sine.
 */
using System;
using System.Collections.Generic;

internal class SinOperator : StackOperation, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        // Dividing by 180/π turns degrees into the radians that Math.Sin expects, so an input of
        // 90 gives 1.
        stack.Push((object)System.Math.Sin(ᜀ(stack.Pop()) / 57.29577951308232));
    }
    public SinOperator() {
    }
}
