/*
 * Expression that carries an extra value type. The pl interface returns the stored valueType,
 * while GetDefault ignores its index and returns spr〲.const_1 for every position.
 */
using System.Collections.Generic;

internal sealed class DefaultExpression : spr〧<ny>, spr〫, pl
{
	private readonly spr〲 valueType;

	public DefaultExpression(string name, bool flag, int position, spr〲 type, spr〲 valueType, Dictionary<mp, mo> properties, ny definition, spr〵 scope)
		: base(name, flag, position, type, properties, scope, definition)
	{
		this.valueType = valueType;
	}

	public override spr〲 GetDefault(int index)
	{
		return spr〲.const_1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	spr〲 pl.imethod_4()
	{
		return valueType;
	}
}
