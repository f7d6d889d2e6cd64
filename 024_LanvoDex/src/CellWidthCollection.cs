/*
 * Holds one CellWidth per column, built from short twip widths, and exposes them as named child
 * items or writes them to an ElementContainer2 with 1-based indexes.
 */
using System.Collections;

internal	class	CellWidthCollection	:	PropertyBase
{
#region Constructors

/// <summary>
/// Leaves cellWidths null, so CellWidths must be assigned before BuildChildren or WriteCells
/// iterate it.
/// </summary>
internal	CellWidthCollection()
{
}

#endregion Constructors
#region Properties

public	CellWidth[]	CellWidths
{
get
{
return	cellWidths;
}
set
{
cellWidths	=	value;
}
}

#endregion Properties

#region Constructors

internal	CellWidthCollection(short[]	widths)
{
// Each short width is cast to uint and wrapped in a TwipsValue before it is handed to its new
// CellWidth.
cellWidths	=	new	CellWidth[widths.Length];
for	(int	i	=	0;	i	<	widths.Length;	i++)
{
cellWidths[i]	=	new	CellWidth();
cellWidths[i].akfn(new	TwipsValue((uint)widths[i]));
}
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
int	key	=	11;
items	=	new	ArrayList();
foreach	(CellWidth	cellWidth	in	cellWidths)
{
items.Add(new	NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("",	key),	cellWidth));
}
return	(NamedActionItem[])items.ToArray(typeof(NamedActionItem));
}

internal	void	WriteCells(ElementContainer2	container)
{
for	(int	i	=	0;	i	<	cellWidths.Length;	i++)
{
// The index passed on is 1-based, so the first cell gets 1.
cellWidths[i].akfn(container,	i	+	1);
}
}

#endregion Methods
#region Fields

private	CellWidth[]	cellWidths;

#endregion Fields
}
