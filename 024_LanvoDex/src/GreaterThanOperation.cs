using System.Collections.Generic;


#nullable disable

internal class GreaterThanOperation : StackOperation, IStackOperator
{
    /// <summary>
    /// Return true if first operand is greater than second.
    /// </summary>
    /// <param name="stack"> The execution stack to be manipulated.</param>
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        double num = hdn(stack.Pop());
        // The second pop yields the earlier-pushed operand, so it must sit on the left of the
        // comparison; swapping the pops would invert the result.
        double a1 = hdn(stack.Pop());
        // The result is pushed as a boxed bool.
        stack.Push((object) (a1 > num));
    }

    /// <summary>Initializes a new instance of the <see cref="GreaterThanOperation" /> class.</summary>
    public GreaterThanOperation()
    {
    }
}
