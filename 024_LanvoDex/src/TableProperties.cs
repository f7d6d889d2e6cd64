/*
 * Decodes a list of table sprms into table-level settings such as width, indent, layout, look,
 * shading, margins, borders and cell alignment. BuildChildren exposes these settings as nine named
 * children, and WriteContent writes a subset of them to an ElementContainer2. ApplySprms creates
 * the cell, margin and border handlers, and WriteContent skips whatever is still null.
 */
using System;
using System.Collections;
using System.ComponentModel;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal	class	TableProperties	:	PropertyBase
{
#region Enums

internal	enum	WtableLayoutTypeType
{
[Description("Auto")]	Auto	=	0,
[Description("Fixed")]	Fixed	=	1,
[Description("null value")]	NullValue	=	2,
}

#endregion Enums
#region Properties

public	TableWidthProperty	PreferredWidth
{
get
{
return	preferredWidth;
}
set
{
preferredWidth	=	value;
}
}

public	PropertyAlignmentHandler	Cells
{
get
{
return	cells;
}
set
{
cells	=	value;
}
}

public	TableWidthProperty	LeftWidth
{
get
{
return	leftWidth;
}
set
{
leftWidth	=	value;
}
}

public	TableWidthProperty	IndentWidth
{
get
{
return	indentWidth;
}
set
{
indentWidth	=	value;
}
}

public	TableBorderHandler	CellBorders
{
get
{
return	cellBorders;
}
set
{
cellBorders	=	value;
}
}

public	ShadingStyle	Shading
{
get
{
return	shading;
}
set
{
shading	=	value;
}
}

public	TableProperties.WtableLayoutTypeType	Layout
{
get
{
return	layout;
}
set
{
layout	=	value;
}
}

public	TableProperties2	Margins
{
get
{
return	margins;
}
set
{
margins	=	value;
}
}

public	ShortValue2	TableLook
{
get
{
return	tableLook;
}
set
{
tableLook	=	value;
}
}

#endregion Properties
#region Methods

/// <summary>
/// Each call replaces cells, margins and cellBorders and resets layout to Fixed, but shading, the
/// widths and tableLook keep any earlier value unless a matching sprm arrives.
/// </summary>
internal	virtual	void	ApplySprms(DocumentContext2	context,	ArrayList	sprms)
{
short	gapHalf	=	0;
cells	=	new	PropertyAlignmentHandler();
layout	=	TableProperties.WtableLayoutTypeType.Fixed;
margins	=	new	TableProperties2();
cellBorders	=	new	TableBorderHandler();
foreach	(PrlEntry	prl	in	sprms)
{
// The three handlers are tried in order and short-circuit, so a sprm claimed by cells never
// reaches margins, borders or the switch below.
if	(cells.ParseSprm(prl)	||	margins.ReadSprm(prl)	||	cellBorders.ReadBorderSprms(prl))
{
continue;
}
switch	((SprmEnum)prl.Sprm.aafc())
{
case	SprmEnum.sprmTFAutofit:
// Only a first byte of 1 switches to Auto, and any other value keeps Fixed.
if	(prl.RawData[0]	==	1)
{
layout	=	TableProperties.WtableLayoutTypeType.Auto;
}
break;
case	SprmEnum.sprmTTlp:
// The Int16 is read from byte offset 2, so the first two bytes are skipped.
tableLook	=	new	ShortValue2(BitConverter.ToInt16(prl.RawData,	2));
break;
case	SprmEnum.sprmTDxaGapHalf:
gapHalf	=	BitConverter.ToInt16(prl.RawData,	0);
break;
case	SprmEnum.sprmTSetShdTable:
shading	=	new	ShadingStyle(prl);
break;
case	SprmEnum.sprmTTableWidth:
// Byte 0 is the width type and bytes 1 and 2 are the width, so raw bytes 3, 100, 0 give type 3 and
// width 100 on a little-endian host.
preferredWidth	=	new	TableWidthProperty((TableWidthProperty.OmltableWidthPropertyType)prl.RawData[0],	BitConverter.ToInt16(prl.RawData,	1));
break;
case	SprmEnum.sprmTWidthIndent:
indentWidth	=	new	TableWidthProperty((TableWidthProperty.OmltableWidthPropertyType)prl.RawData[0],	BitConverter.ToInt16(prl.RawData,	1));
break;
}
}
// When no margin sprm set anything, cell spacing and right padding both take the gap-half value:
// 108 each if sprmTDxaGapHalf held 108, or 0 if that sprm was absent.
if	(!margins.HasValues())
{
margins.CellSpacing	=	new	TableWidthProperty(TableWidthProperty.OmltableWidthPropertyType.Nil,	gapHalf);
margins.RightPadding	=	new	TableWidthProperty(TableWidthProperty.OmltableWidthPropertyType.Nil,	gapHalf);
}
}

public	ChildNode[]	BuildAttributes()
{
return	new	ChildNode[0];
}

public	NamedActionItem[]	BuildChildren()
{
ArrayList	items;
// All nine children share the name from key 19 and are added in a fixed order even when their
// field is null.
int	key	=	19;
items	=	new	ArrayList();
items.Add(new	NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("",	key),	preferredWidth));
items.Add(new	NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("",	key),	cells));
items.Add(new	NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("",	key),	leftWidth));
items.Add(new	NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("",	key),	indentWidth));
items.Add(new	NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("",	key),	cellBorders));
items.Add(new	NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("",	key),	shading));
items.Add(new	NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("",	key),	layout));
items.Add(new	NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("",	key),	margins));
items.Add(new	NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("",	key),	tableLook));
return	(NamedActionItem[])items.ToArray(typeof(NamedActionItem));
}

internal	void	WriteContent(ElementContainer2	container)
{
int	key	=	12;
if	(margins	!=	null)
{
margins.WriteSprms(container);
}
if	(shading	!=	null)
{
shading.WriteColors(container);
}
// Formats the type and converted width from the IndentWidth property under the name from key 12;
// preferredWidth, leftWidth, layout, tableLook and cellBorders are not written here.
if	(indentWidth	!=	null)
{
container.AddDrawing(new	PdfEntry(LanvoDex.Actions.PdfNamedAction.b("",	key),	TableLayoutProperties.FormatWidth(IndentWidth.WidthType,	IndentWidth.Width.amne())));
}
if	(cells	!=	null)
{
cells.ExportAlignment(container);
}
}

#endregion Methods
#region Fields

private	WtableLayoutTypeType	layout	=	WtableLayoutTypeType.NullValue;
private	TableWidthProperty	preferredWidth;
private	PropertyAlignmentHandler	cells;
private	TableWidthProperty	leftWidth;
private	TableWidthProperty	indentWidth;
private	TableBorderHandler	cellBorders;
private	ShadingStyle	shading;
private	TableProperties2	margins;
private	ShortValue2	tableLook;

#endregion Fields
}
