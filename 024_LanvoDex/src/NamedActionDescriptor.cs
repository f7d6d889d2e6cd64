/*
 * Describes named-action elements: both labels are resolved through PdfNamedAction.ResolveString,
 * with key 17 for the primary and key 16 for the secondary label.
 */
using System;

internal class NamedActionDescriptor :  ElementDescriptor
{
	[System.Runtime.CompilerServices.SpecialName]
	public override  string PrimaryLabel()
	{
		int key = 17;
		while (1 != 0)
		{
			return LanvoDex.Actions.PdfNamedAction.ResolveString("", key);
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override  string SecondaryLabel()
	{
		int key = 16;
		while (1 != 0)
		{
			return LanvoDex.Actions.PdfNamedAction.ResolveString("", key);
		}
	}
	/// <summary>
	/// Every constructor passes its arguments unchanged to the matching ElementDescriptor
	/// constructor, pairing a name with an element, a string, a bool or an enum value.
	/// </summary>
	internal NamedActionDescriptor(string name, ElementBase element) : base(name, element)
	{
	}
	internal NamedActionDescriptor(string name, string value, ElementBase element) : base(name, value, element)
	{
	}
	internal NamedActionDescriptor(string name, string value) : base(name, value)
	{
	}
	internal NamedActionDescriptor(string name, bool value) : base(name, value)
	{
	}
	internal NamedActionDescriptor(string name, Enum value) : base(name, value)
	{
	}
}
