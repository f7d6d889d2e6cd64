/*
 * Carries a value together with its Type in FlagEventArgs. Handlers can replace Value, but Type
 * stays fixed.
 */
using System;

internal sealed class ValueHolder : FlagEventArgs
{
	public ValueHolder(object value, Type type)
	{
		this.type = type;
		this.value = value;
	}

	public object Value
	{
		get
		{
			return this.value;
		}
		set
		{
			this.value = value;
		}
	}

	public Type Type
	{
		get
		{
			return this.type;
		}
	}

	private Type type;

	private object value;
}
