/*
 * Tags a class, possibly several times, with a name and an integer code, both fixed at
 * construction.
 */
using System;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
internal sealed class RecordCodeAttribute2 : Attribute
{
	private string name = string.Empty;

	private int code;

	public string Name => name;

	public int Code => code;

	private RecordCodeAttribute2()
	{
	}

	public RecordCodeAttribute2(string name, int code)
	{
		this.name = name;
		this.code = code;
	}
}
