/*
 * Pops the divisor and then the dividend, converts both to double and pushes dividend % divisor;
 * the interface method forwards here.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class ModuloOperation : OperationBase, sprᾑ
{
	public ModuloOperation()
	{
	}

	public override void Serialize(Stack<object> A_0)
	{
		double num = this.ConvertToDouble(A_0.Pop());
		double num2 = this.ConvertToDouble(A_0.Pop());
		// The top of the stack is the divisor: pushing 7 and then 3 leaves 7 % 3 = 1.
		double item = num2 % num;
		A_0.Push(item);
	}

	void sprᾑ.Serialize(Stack<object> A_0)
	{
		this.Serialize(A_0);
	}
}
