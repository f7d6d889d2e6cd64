/*
 * Evaluates a named operand by resolving its name against a Canvas3 through OperandResolver, then
 * passing the value through the transform.
 */
using System;
using LanvoDex.Actions;

internal class NamedArgument : FunctionBase
{
	private readonly IValueTransform transform;

	private readonly string name;

	public NamedArgument(string[] parts, IValueTransform transform)
	{
		int num = 4;
		// The name is taken from index 1, so fewer than two parts throw.
		if (parts.Length < 2)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString("", num), PdfNamedAction.DecodeString("", num));
		}
		name = parts[1];
		this.transform = transform;
	}

	public string Name
	{
		get
		{
			return name;
		}
	}

	public double Evaluate(Canvas3 canvas)
	{
		return transform.Transform(OperandResolver.Resolve(Name, canvas));
	}
}
