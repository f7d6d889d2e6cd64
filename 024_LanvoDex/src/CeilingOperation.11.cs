internal class CeilingOperation : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0)
    {
        // Pops one operand; a boxed double is pushed.
        A_0.Push((object)(System.Math.Ceiling(System.Convert.ToDouble(A_0.Pop()))));
    }
}
