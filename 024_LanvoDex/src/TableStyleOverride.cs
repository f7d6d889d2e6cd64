/*
 * Groups paragraph, run, table, row and cell formatting for one region of a table, tagged by an
 * override type. BuildAttributes emits the type as the only attribute, and BuildChildren emits the
 * five formatting parts. ApplyTo writes only the paragraph, run and table parts to a container.
 */
using System.Collections;
using System.ComponentModel;

internal	class	TableStyleOverride	:	PropertyBase
{
#region Enums

internal	enum	WtStyleOverrideTypeValue
{
[Description("wholeTable")]	WholeTable	=	0,
[Description("firstRow")]	FirstRow	=	1,
[Description("lastRow")]	LastRow	=	2,
[Description("firstCol")]	FirstCol	=	3,
[Description("lastCol")]	LastCol	=	4,
[Description("band1Vert")]	Band1Vert	=	5,
[Description("band2Vert")]	Band2Vert	=	6,
[Description("band1Horz")]	Band1Horz	=	7,
[Description("band2Horz")]	Band2Horz	=	8,
[Description("neCell")]	NeCell	=	9,
[Description("nwCell")]	NwCell	=	10,
[Description("seCell")]	SeCell	=	11,
[Description("swCell")]	SwCell	=	12,
[Description("null value")]	NullValue	=	13,
}

#endregion Enums
#region Properties

public	CellFormat	RowFormat
{
get
{
return	rowFormat;
}
set
{
rowFormat	=	value;
}
}

public	TableCellFormatter	CellFormat
{
get
{
return	cellFormat;
}
set
{
cellFormat	=	value;
}
}

#endregion Properties
#region Methods

public	ChildNode[]	BuildAttributes()
{
int	key	=	9;
// The override type starts as NullValue and is emitted as that until something assigns it.
return	new	ChildNode[1]{
new	ChildNode(LanvoDex.Actions.PdfNamedAction.b("",	key),	overrideType)};
}

public	NamedActionItem[]	BuildChildren()
{
ArrayList	items;
// Child names all come from key 4, in the order paragraph, run, table, row, cell, and null parts
// are still added.
int	key	=	4;
items	=	new	ArrayList();
items.Add(new	NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("",	key),	paragraphProperties));
items.Add(new	NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("",	key),	runStyle));
items.Add(new	NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("",	key),	tableProperties));
items.Add(new	NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("",	key),	rowFormat));
items.Add(new	NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("",	key),	cellFormat));
return	(NamedActionItem[])items.ToArray(typeof(NamedActionItem));
}

/// <summary>
/// Parts are applied in the order paragraph, run, then table, and each is skipped when null;
/// rowFormat and cellFormat are left out here.
/// </summary>
internal	void	ApplyTo(ElementContainer2	container,	RenderContext	context)
{
if	(paragraphProperties	!=	null)
{
paragraphProperties.ApplyActions(container,	context);
}
if	(runStyle	!=	null)
{
runStyle.WriteActions(container,	context);
}
if	(tableProperties	!=	null)
{
tableProperties.WriteContent(container);
}
}

#endregion Methods
#region Fields

private	WtStyleOverrideTypeValue	overrideType	=	WtStyleOverrideTypeValue.NullValue;
private	ParagraphPropertyDecoder	paragraphProperties;
private	HtmlStyle	runStyle;
private	TableLayoutProperties	tableProperties;
private	CellFormat	rowFormat;
private	TableCellFormatter	cellFormat;

#endregion Fields
}
