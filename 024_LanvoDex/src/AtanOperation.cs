/// <summary>
/// Pops two values and pushes the arctangent of their quotient in degrees; the top value is the
/// divisor.
/// </summary>
internal class AtanOperation : OperationBase, IOperation
{
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
	{
		double denominator = hhj(stack.Pop());
		double numerator = hhj(stack.Pop());
		// Scales radians by 180/pi, so 1 over 1 gives 45.
		stack.Push(System.Math.Atan(numerator / denominator) * 57.29577951308232);
	}
}
