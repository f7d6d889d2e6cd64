/*
 * Holds a defined name's attributes as plain fields; Name and SetName only read and write the name
 * field, with no checks or side effects.
 */
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using System;


internal class DefinedName3
{
	internal bool IsHidden;
	internal bool IsFunction;
	internal int Index;
	internal string name;
	internal bool IsVolatile;
	internal bool IsStatic;
	internal string Comment;
	internal string Prefix;
	internal bool IsExternal;
	internal CellLabel Scope;

	public string Name()
	{
		return this.name;
	}

	public void SetName(string value)
	{
		this.name = value;
	}
}
