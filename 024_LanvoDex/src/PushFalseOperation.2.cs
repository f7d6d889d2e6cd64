/*
 * Pushes boolean false onto a caller-supplied object stack, as one instruction among the shared
 * instruction and stack-operation types.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Reflection.Emit;
using System.Resources;
using Spire.License;
internal class PushFalseOperation : InstructionBase, IStackOperation {
	
	public override void __n5feceb66ffc86f38d952786c(
		System.Collections.Generic.Stack<object> A_0){
		// The stack holds objects, so false is boxed.
		A_0.Push(false);
	}
}
