/// <summary>
/// Replaces the top stack value, taken as degrees, with its cosine.
/// </summary>
internal class CosineOperator : OperationBase, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0) {
        // Dividing by 180/pi turns degrees into the radians that Math.Cos expects.
        A_0.Push(System.Math.Cos(hcz(A_0.Pop()) / 57.29577951308232));
    }
    public CosineOperator() {
    }
}
