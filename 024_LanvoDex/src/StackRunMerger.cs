/// <summary>
/// Pops a shift and then a count, each taken as an int or truncated from a double, and throws
/// ArgumentException if fewer than count items remain on the stack. It then pops count items while
/// keeping their stack order, rotates them, and pushes them back. A positive shift moves the
/// topmost item to the bottom once per step, and a negative shift moves items the other way. For
/// example, a, b, c with count 3 and shift 1 become c, a, b, leaving b on top.
/// </summary>
internal class StackRunMerger : OperationBase, IStackOperation {
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
		object shiftArgument = stack.Pop();
		object countArgument = stack.Pop();
		int shift = shiftArgument is int ? (int)shiftArgument : (int)(double)shiftArgument;
		int count = countArgument is int ? (int)countArgument : (int)(double)countArgument;
		if (stack.Count < count) {
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 11));
		}
		object[] values = new object[count + 2];
		for (int index = count - 1; index >= 0; index--) {
			values[index] = stack.Pop();
		}
		values[count] = count;
		values[count + 1] = shift;
		object storedCount = values[values.Length - 2];
		object storedShift = values[values.Length - 1];
		shift = storedShift is int ? (int)storedShift : (int)(double)storedShift;
		count = storedCount is int ? (int)storedCount : (int)(double)storedCount;
		object[] items = new object[count];
		for (int index = 0; index < count; index++) {
			items[index] = values[index];
		}
		if (shift < 0) {
			int remaining = System.Math.Abs(shift);
			while (remaining > 0) {
				object first = items[0];
				for (int index = 0; index < count - 1; index++) {
					items[index] = items[index + 1];
				}
				items[count - 1] = first;
				remaining--;
			}
		} else {
			while (shift > 0) {
				object last = items[count - 1];
				for (int index = count - 1; index >= 1; index--) {
					items[index] = items[index - 1];
				}
				items[0] = last;
				shift--;
			}
		}
		foreach (object item in items) {
			stack.Push(item);
		}
	}
	public StackRunMerger() {
	}
}
