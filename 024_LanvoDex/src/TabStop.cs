/*
 * Describes one tab stop by its alignment, leader and position, decoded from byte codes and
 * offered as three named attributes with no children.
 */
using System;
using System.Collections;
using System.ComponentModel;

internal	class	TabStop	:	PropertyBase
{
#region Enums

internal	enum	WtabJCValue
{
[Description("clear")]	Clear	=	0,
[Description("left")]	Left	=	1,
[Description("center")]	Center	=	2,
[Description("right")]	Right	=	3,
[Description("decimal")]	Decimal	=	4,
[Description("bar")]	Bar	=	5,
[Description("list")]	List	=	6,
[Description("null value")]	NullValue	=	7,
}

internal	enum	WtabTLCValue
{
[Description("none")]	None	=	0,
[Description("dot")]	Dot	=	1,
[Description("hyphen")]	Hyphen	=	2,
[Description("underscore")]	Underscore	=	3,
[Description("heavy")]	Heavy	=	4,
[Description("middle-dot")]	Middle_dot	=	5,
[Description("null value")]	NullValue	=	6,
}

#endregion Enums
#region Constructors

internal	TabStop()
{
}

/// <summary>
/// Codes are mapped case by case, not cast: justification 1 gives Center although Center is 2, and
/// 2 gives Right. A justification or leader above 5 matches no case and leaves that field at
/// NullValue, and no code yields Clear.
/// </summary>
internal	TabStop(byte	justification,	byte	leaderCode)
{
switch	(justification)
{
case	1:
alignment	=	TabStop.WtabJCValue.Center;
break;
case	0:
alignment	=	TabStop.WtabJCValue.Left;
break;
case	5:
alignment	=	TabStop.WtabJCValue.List;
break;
case	2:
alignment	=	TabStop.WtabJCValue.Right;
break;
case	3:
alignment	=	TabStop.WtabJCValue.Decimal;
break;
case	4:
alignment	=	TabStop.WtabJCValue.Bar;
break;
}
// Leader codes 0 to 5 land on the member with the same number, so 3 gives Underscore.
switch	(leaderCode)
{
case	0:
leader	=	TabStop.WtabTLCValue.None;
break;
case	2:
leader	=	TabStop.WtabTLCValue.Hyphen;
break;
case	1:
leader	=	TabStop.WtabTLCValue.Dot;
break;
case	4:
leader	=	TabStop.WtabTLCValue.Heavy;
break;
case	3:
leader	=	TabStop.WtabTLCValue.Underscore;
break;
case	5:
leader	=	TabStop.WtabTLCValue.Middle_dot;
break;
}
}

#endregion Constructors
#region Properties

public	TabStop.WtabJCValue	Alignment
{
get
{
return	alignment;
}
set
{
alignment	=	value;
}
}

public	TabPosition	Position
{
get
{
return	position;
}
set
{
position	=	value;
}
}

#endregion Properties
#region Methods

public	ChildNode[]	BuildAttributes()
{
ArrayList	items;
// All three attributes get their name from PdfNamedAction.b with the same key 16, in the order
// alignment, leader, position.
int	key	=	16;
items	=	new	ArrayList();
items.Add(new	ChildNode(LanvoDex.Actions.PdfNamedAction.b("",	key),	alignment));
items.Add(new	ChildNode(LanvoDex.Actions.PdfNamedAction.b("",	key),	leader));
items.Add(new	ChildNode(LanvoDex.Actions.PdfNamedAction.b("",	key),	position));
return	(ChildNode[])items.ToArray(typeof(ChildNode));
}

public	NamedActionItem[]	BuildChildren()
{
return	new	NamedActionItem[0];
}

#endregion Methods
#region Fields

/// <summary>
/// Stays NullValue when the object is built without codes or given an unmatched justification code.
/// </summary>
private	TabStop.WtabJCValue	alignment	=	TabStop.WtabJCValue.NullValue;
private	TabStop.WtabTLCValue	leader	=	TabStop.WtabTLCValue.NullValue;
private	TabPosition	position;

#endregion Fields
}
