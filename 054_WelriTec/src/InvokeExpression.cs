/*
 * Expression that also stores an owner, an argument array and a layout, all kept read-only. Only
 * the arguments take part in any logic.
 */
using System.Collections.Generic;

internal sealed class InvokeExpression : spr〧<nz>, spr〪, spr〫
{
	private readonly spr〬 owner;

	private readonly spr〲[] arguments;

	private readonly spr〩 layout;

	public InvokeExpression(string name, spr〬 owner, bool flag, int position, spr〲 type, spr〲[] arguments, Dictionary<mp, mo> properties, nz definition, spr〵 scope, spr〩 layout)
		: base(name, flag, position, type, properties, scope, definition)
	{
		this.owner = owner;
		this.arguments = arguments;
		this.layout = layout;
	}

	public spr〬 Owner
	{
		get
		{
			return owner;
		}
	}

	/// <summary>
	/// When arguments is null, every index yields spr〲.const_0. Otherwise the index goes straight
	/// to the array, so an out-of-range index throws IndexOutOfRangeException.
	/// </summary>
	public override spr〲 GetArgument(int index)
	{
		if (arguments == null)
		{
			return spr〲.const_0;
		}
		return arguments[index];
	}

	public spr〩 Layout
	{
		get
		{
			return layout;
		}
	}
}
