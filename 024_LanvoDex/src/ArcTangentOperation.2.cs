/// <summary>
/// Replaces the top two stack values with one arctangent in degrees.
/// </summary>
internal class ArcTangentOperation : StackOperation, IStackOperator {
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0) {
		double num = gvv(A_0.Pop());
		double num2 = gvv(A_0.Pop());
		// Radians become degrees: next-to-top 1 over top 1 gives 45.
		A_0.Push((object)(System.Math.Atan(num2 / num) * 57.29577951308232));
	}
}
