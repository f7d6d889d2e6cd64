/*
 * Holds a color name. An empty name resolves to transparent; otherwise the ColorParser.ParseRgb
 * result is used with its top eight bits forced on.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

internal	partial class	NamedColor
:	ColorBase
{
	public string Value()
	{
		// Null is replaced by an empty string and stored, so Value() never returns null.
		return this.value ?? (this.value = string.Empty);
	}

	public void Value(string name)
	{
		this.value = name;
	}

	public NamedColor()
	{
	}

	public NamedColor(string name)
	{
		this.Value(name);
	}

	public override BrushSource Duplicate()
	{
		var copy	=new NamedColor();
		copy.Value(this.Value());
		this.CopyTo(copy);
		return copy;
	}

	protected override ArgbColor ResolveColor(ColorContext context)
	{
		if (this.Value().Length == 0)
		{
			return ArgbColor.Transparent;
		}
		return NamedColor.Parse(this.Value());
	}

	internal static ArgbColor Parse(string name)
	{
		int num = ColorParser.ParseRgb(name) | -16777216;
		return new ArgbColor(num);
	}
}
