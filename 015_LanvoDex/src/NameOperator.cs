/*
 * Resolves the name once through StackHelper at construction; Execute then passes that resolved
 * name with the operand stack to StackHelper.Execute.
 */
using System;
using System.Collections.Generic;

using LanvoDex.Actions;

internal partial class NameOperator : Operator, IOperator
{
	public NameOperator(string name)
	{
		int stringKey = 6;
		// An empty name is rejected just like null, both with ArgumentNullException.
		if (name == null || name == string.Empty)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", stringKey));
		}
		this.name = StackHelper.Resolve(name);
	}

	public override void Execute(Stack<object> stack)
	{
		StackHelper.Execute(this.name, stack);
	}
}
