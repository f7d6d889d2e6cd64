/// <summary>
/// Pops the denominator (top), then the numerator, and pushes the arctangent of their quotient
/// converted to degrees; numerator 1, denominator 1 gives 45.
/// </summary>
internal class ArcTangentOperation : StackOperationBase, IUndoStack
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        double denominator = hwv(stack.Pop());
        double numerator = hwv(stack.Pop());
        stack.Push((object)(System.Math.Atan(numerator / denominator) * 57.29577951308232));
    }
}
