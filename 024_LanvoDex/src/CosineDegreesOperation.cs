/// <summary>
/// Pops the top value, treats it as degrees (dividing by 180/π gives radians) and pushes its
/// cosine, so 60 gives about 0.5.
/// </summary>
internal class CosineDegreesOperation : OperationBase, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
        stack.Push((object)System.Math.Cos(gyc(stack.Pop()) / 57.29577951308232));
    }
    public CosineDegreesOperation() {
    }
}
