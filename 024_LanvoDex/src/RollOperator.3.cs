/*
 * Rotates items on the operand stack: the top value is the shift count and the next is how many
 * items beneath it take part.
 */
using System;
using System.Collections.Generic;

internal class RollOperator : StackOperationBase, IUndoStack
{
	public override void __n5feceb66ffc86f38d952786c (Stack<object> operands)
	{
		object top = operands.Pop ();
		object next = operands.Pop ();
		int index = (top is int) ? (int)top : (int)(double)top;
		int len = (next is int) ? (int)next : (int)(double)next;
		// Fails when fewer than len items lie below the two popped counts.
		if (operands.Count < len)
			throw new ArgumentException ("");
		object[] arr = new object[len + 2];
		int m, n;
		object objm, objn;
		// Filling backward puts the deepest item at index zero.
		for (m = len - 1; m >= 0; m--) {
			arr [m] = operands.Pop ();
		}
		arr [len] = len;
		arr [len + 1] = index;
		objm = arr [arr.Length - 2];
		objn = arr [arr.Length - 1];
		if (!(objn is int)) {
			index = (int)(double)objn;
		} else {
			index = (int)objn;
		}
		if (!(objm is int)) {
			len = (int)(double)objm;
		} else {
			len = (int)objm;
		}
		object[] obj = new object[len];
		for (m = 0; m < len; m++) {
			obj [m] = arr [m];
		}
		// Positive counts move the top item beneath the rest: a b c, len 3, index 1 gives c a b.
		if (index >= 0) {
			while (index > 0) {
				object last = obj [len - 1];
				for (m = len - 1; m >= 1; m--) {
					obj [m] = obj [m - 1];
				}
				obj [0] = last;
				index--;
			}
		} else {
			int count = Math.Abs (index);
			while (count > 0) {
				object first = obj [0];
				for (m = 0; m < len - 1; m++) {
					obj [m] = obj [m + 1];
				}
				obj [len - 1] = first;
				count--;
			}
		}
		for (n = 0; n < obj.Length; n++) {
			operands.Push (obj [n]);
		}
	}
}
