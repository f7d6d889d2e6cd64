/// <summary>
/// Pops the top two stack values and pushes their AND: bitwise when the lower value is an int,
/// otherwise logical after casting both values to bool.
/// </summary>
internal class AndOperation : StackOperationBase, IStackInstruction {
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0) {
		object obj = A_0.Pop();
		object obj2 = A_0.Pop();
		if (obj2.GetType() == typeof(int)) {
			int val = (int)base.gvj(obj2);
			int val2 = (int)base.gvj(obj);
			A_0.Push(val & val2);
			return;
		}
		bool flag = (bool)obj2;
		bool flag2 = (bool)obj;
		A_0.Push(flag && flag2);
	}
}
