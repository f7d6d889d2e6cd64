/// <summary>
/// Pops the divisor first and then the dividend, and pushes dividend / divisor as a double.
/// </summary>
internal class DivideOperator : OperationBase, IStackOperation
{    
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<System.Object> arr)
    {
        double doubleB = gyc(arr.Pop());
        double doubleA = gyc(arr.Pop());

        arr.Push(doubleA / doubleB);
    }
}
