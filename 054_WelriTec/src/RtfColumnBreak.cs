/*
 * A leaf element shown as "column" with empty text, locked at construction so AddChild and
 * SetAttribute throw.
 */
using System;
using System.Runtime.CompilerServices;

internal class RtfColumnBreak : ElementBase2
{
	[SpecialName]
	public override String GetText()
	{
		return "";
	}

	public override String ToString()
	{
		return "column";
	}

	public RtfColumnBreak() 
	{
		SetLocked(true);
	}
}
