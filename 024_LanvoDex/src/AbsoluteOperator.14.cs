/// <summary>
/// Pops one value from the operand stack, converts it with gyc to a double, and pushes back its
/// absolute value.
/// </summary>
internal class AbsoluteOperator : OperationBase, IStackOperation
{
    
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<System.Object> arr)
    {
        double fA = gyc(arr.Pop());
        arr.Push(System.Math.Abs(fA));
    }
}
