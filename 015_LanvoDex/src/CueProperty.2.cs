/*
 * Expands the cue shorthand into a cue-before and a cue-after declaration, each built from a
 * one-token array taken from the input.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class CueProperty : CompositeProperty
{
    internal CueProperty(CssToken item, IList<CssToken> items)
		: base (PropertyType.Cue, item, items)
	{
	}
	
	protected override DeclarationList ParseInto(IList<CssToken> items, DeclarationList list)
	{
		// One token sets both sides, and two tokens set before then after. For example, [a] gives
		// before=a and after=a, while [a, b] gives before=a and after=b. An empty list or three or
		// more tokens throws CssUnexpectedTokenException carrying the owner token.
		if (items.Count == 1)
		{
			list.Add (new CueBeforeProperty(GetOwner(), new[] { items[0] }));
			list.Add (new CueAfterDeclaration(GetOwner(), new[] { items[0] }));
		}
		else if (items.Count == 2)
		{
			list.Add (new CueBeforeProperty(GetOwner(), new[] { items[0] }));
			list.Add (new CueAfterDeclaration(GetOwner(), new[] { items[1] }));
		}
		else
		{
			throw new CssUnexpectedTokenException(GetOwner());
		}
		
		return list;
	}
	
	/// <summary>
	/// The default declarations come from CreateDefault on each side's type, before first, then
	/// after.
	/// </summary>
	protected override DeclarationList GetDefaultDeclarations()
	{
		var list = new DeclarationList();
		list.Add (CueBeforeProperty.CreateDefault());
		list.Add (CueAfterDeclaration.CreateDefault());
		return list;
	}
	
	CueProperty ()
	{
	}
	
	protected override PropertyBase<PropertyValue> CreateDefault()
	{
		return new CueProperty();
	}
}
