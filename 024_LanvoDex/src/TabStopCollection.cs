/*
 * Wraps an array of TabStop objects and exposes each one, in array order, as a named child item,
 * with no attributes.
 */
using System.Collections;

internal	class	TabStopCollection	:	PropertyBase
{
#region Constructors

/// <summary>
/// The array reference is stored as given, and BuildChildren iterates it, so null here fails there.
/// </summary>
public	TabStopCollection(TabStop[]	tabStops)
{
this.tabStops	=	tabStops;
}

#endregion Constructors
#region Methods

public	ChildNode[]	BuildAttributes()
{
return	new	ChildNode[0];
}

public	NamedActionItem[]	BuildChildren()
{
ArrayList	items;
int	key	=	15;
items	=	new	ArrayList();
foreach	(TabStop	tabStop	in	tabStops)
{
items.Add(new	NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("",	key),	tabStop));
}
return	(NamedActionItem[])items.ToArray(typeof(NamedActionItem));
}

#endregion Methods
#region Fields

private	TabStop[]	tabStops;

#endregion Fields
}
