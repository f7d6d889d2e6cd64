/// <summary>
/// Pops two stack values and pushes true when they differ.
/// </summary>
internal class NotEqualInstruction : OperationBase, IStackOperation {
  public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0) {
    // The top value's Equals decides the result, so a null top value throws
    // NullReferenceException.
    A_0.Push(!A_0.Pop().Equals(A_0.Pop()));
  }
}
