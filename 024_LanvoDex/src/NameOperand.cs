/*
 * Holds a name made from a non-empty string when it is built, and Execute pushes that name onto
 * the given stack through ObjectConverter.
 */
using System;
using System.Collections.Generic;
internal partial class NameOperand : Operand, IOperand
{
	public NameOperand(string A_0)
	{
		int key = 11;
		if (A_0 == null || A_0 == string.Empty)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", key));
		}
		nameValue = ObjectConverter.FromName(A_0);
	}

	public override void Execute(Stack<object> A_0)
	{
		ObjectConverter.PushValue(nameValue, A_0);
	}
}
