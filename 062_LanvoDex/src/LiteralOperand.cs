/*
 * Turns a literal token into a value that each Serialize call pushes: exactly "true" or "false"
 * becomes a boolean, and anything else is parsed as a double.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal class LiteralOperand : OperationBase, IOperation
{
	private readonly bool isBoolean;

	private readonly bool booleanValue;

	private readonly double numberValue;

	public LiteralOperand(string value)
	{
		if (value == "true" || value == "false")
		{
			isBoolean = true;
			booleanValue = ParseBool(value);
		}
		else
		{
			// Invariant culture makes "1.5" parse as 1.5 under any locale; text such as "True" is
			// not matched above and reaches this call, where double.Parse throws.
			numberValue = ParseDouble(value);
		}
	}

	public override void Serialize(Stack<object> stack)
	{
		if (isBoolean)
		{
			stack.Push(booleanValue);
			return;
		}
		stack.Push(numberValue);
	}

	void IOperation.Serialize(Stack<object> stack)
	{
		Serialize(stack);
	}

	public int ParseInt(string value)
	{
		return int.Parse(value);
	}

	public double ParseDouble(string value)
	{
		return double.Parse(value, CultureInfo.InvariantCulture);
	}

	public bool ParseBool(string value)
	{
		if (value == "true")
		{
			return true;
		}
		if (value == "false")
		{
			return false;
		}
		throw new InvalidCastException();
	}
}
