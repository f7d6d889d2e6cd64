/*
 * Holds a paragraph's tab stops and turns a horizontal position into the distance to the next tab.
 * BuildTabs fills the stop list from the style or paragraph tabs, then merges the paragraph's own
 * tabs over them. ComputeTabPosition sorts the stops and picks the first one past the position; if
 * there is none, it steps to the next multiple of Width. CurrentTab records the chosen stop for
 * Justification and Leader.
 */
using System;
using System.Collections.Generic;
using WelriTec.Formatting;
using Spire.Layouting;
using WelriTec.Interface;
using WelriTec.Documents;
using TabJustification = Spire.Layouting.TabJustification;
using TabLeader = Spire.Layouting.TabLeader;

internal class TabStopLayout : LayoutNode, IDisposable
{
protected double CachedWidth;
protected double IndentValue;
private float gapValue;
public double Width

{
get { return CachedWidth; }
}



internal List<TabStop> TabStopItems = new List<TabStop>();

internal List<WelriTec.Tab> DocumentTabs = new List<WelriTec.Tab>();


internal System.Collections.Generic.List<WelriTec.Tab> DocumentTabList
{
get { return DocumentTabs; }
}

internal System.Collections.Generic.List<TabStop> TabStops
{
get { return TabStopItems; }
}
internal double Indent
{
get { return IndentValue; }
set { IndentValue = value; }
}

internal float Gap
{
get { return gapValue; }
set { gapValue = value; }
}

internal TabStop CurrentTab = new TabStop();

public TabJustification Justification
{
get { return CurrentTab.Justification; }
}



public TabLeader Leader
{
get { return CurrentTab.Leader; }
}

public TabStopLayout(ChildrenLayoutDirection A_0)
: base(A_0)
{
}

/// <summary>
/// Only non-empty lists are cleared and set to null, so a list that held items cannot be used after
/// disposal.
/// </summary>
public void Dispose()
{
if (TabStopItems.Count > 0)
{
TabStopItems.Clear();
TabStopItems = null;
}

if (DocumentTabs.Count > 0)
{
DocumentTabs.Clear();
DocumentTabs = null;
}

}

/// <summary>
/// Returns a distance from A_0, not an absolute position; a stays equal to A_0 whenever no explicit
/// stop applies.
/// </summary>
public double ComputeTabPosition(double A_0, Paragraph A_1 = null)
{
double a = A_0;

bool b = false;

SortTabStops();

if (TabStopItems.Count > 0)
{
int c = TabStopItems.Count - 1;
// Walks down from the last stop until c is the last stop at or before A_0. With stops 36, 72 and
// 108 and A_0 50, c ends at 0, so stop 72 is the target.
while (c > -1 && (TabStopItems[c].Position > A_0 || (c > 0 && TabStopItems[c - 1].Position > A_0)))
c--;

if (c > -1)
{
if (c != TabStopItems.Count - 1)
{
// A bar stop is never a target, so the default tab step is used instead.
if (TabStopItems[c + 1].Justification == TabJustification.Bar)
{
a = A_0;
}
else
{
a = TabStopItems[c + 1].Position;
CurrentTab = TabStopItems[c + 1];
}
}
b = true;
}

// When every stop lies after A_0, the first stop is the target unless it is a bar.
if (!b && TabStopItems[0].Justification != TabJustification.Bar)
{
a = TabStopItems[0].Position;
CurrentTab = TabStopItems[0];
}
}

if (a == A_0)
{
CurrentTab = new TabStop();
float d = 0;
A_0 = A_0 - IndentValue;
if (Width > 0)
{
// Truncating division on values rounded to two decimals. With Width 36 and A_0 50 after the
// indent, p is 1 and a is 72, which gives 22; a negative A_0 below one step gives a target of 0.
double p = (System.Math.Round(A_0, 2) - System.Math.Round(A_0, 2) % System.Math.Round(Width, 2)) / System.Math.Round(Width, 2);
if (p > 0 || (p == 0 && A_0 >= 0))
a = (p + 1) * Width;
else
a = 0;
}

if (TabStopItems.Count == 1)
{
float s = System.Math.Abs(TabStopItems[0].Position);
double @do = Indent > Width ? s - Indent : s - Width;
d = (float)@do;
// With one stop, a stop beyond the larger of Indent and Width moves A_0 forward by the excess, but
// only when Width rounds above 36.
if (d > 0 && System.Math.Round(Width) > 36)
A_0 += d;
}
}

// A gap under one unit becomes a full Width step.
if (Math.Abs(a - A_0) < 1)
return Width;

return a - A_0;
}

/// <summary>
/// In-place exchange sort by ascending Position; stops with equal positions keep their order
/// relative to each other.
/// </summary>
internal void SortTabStops()
{
int b = 0, c;
while (b < TabStopItems.Count - 1)
{
c = b + 1;
while (c < TabStopItems.Count)
{
if (TabStopItems[b].Position > TabStopItems[c].Position)
{
TabStop a = TabStopItems[b];
TabStopItems[b] = TabStopItems[c];
TabStopItems[c] = a;
}
c++;
}
b++;
}
}

public void AddTab(float A_0, TabJustification A_1, TabLeader A_2)
{
TabStopItems.Add(new TabStop(A_0, A_1, A_2));
}

internal void BuildTabs(Paragraph A_0, float A_1, TabStopLayout A_2)
{
WelriTec.Tab dt;
float defaultTab = 20.0f;
double dbpos;
double dbdp;
A_2.DocumentTabList.Clear();
A_2.TabStopItems.Clear();
int b;
bool d;
bool a;
var p = A_0.Format;
IParagraphStyle s = A_0.GetStyle();
if (s == null)
s = A_0.Document.Styles.FindByName(BuiltinStyle.Normal.ToString().Replace("_", ""), StyleType.ParagraphStyle) as IParagraphStyle;

if (s == null)
s = (ParagraphStyle)Style.CreateBuiltinStyle(BuiltinStyle.Normal, A_0.Document);

ParagraphFormat u = p;
// The style's tabs replace the paragraph's as the base set only when the style has any; otherwise
// the second pass revisits the same tabs and only rewrites them.
if (s.ParagraphFormat.Tabs.Count>0)
{
u = s.ParagraphFormat;
}

int q = 0;
int t = u.Tabs.Count;
while (q < t)
{
dt = u.Tabs[q];
// A tab with Position 0 and a nonzero DeletePosition adds no stop but is still recorded in
// DocumentTabList.
if (dt.Position != 0 || dt.DeletePosition == 0)
{
A_2.AddTab((dt.Position != 0 ? dt.Position : dt.DeletePosition / defaultTab) + A_1, (TabJustification)dt.Justification, (TabLeader)dt.TabLeader);
}
A_2.DocumentTabList.Add(dt);
q++;
}

int p1 = 0;
int s1 = p.Tabs.Count;

while (p1 < s1)
{
dt = p.Tabs[p1];
d = false;
a = false;
b = 0;
dbdp = (float)(dt.DeletePosition / defaultTab) + A_1;
dbpos = dt.Position + A_1;
// The first stop whose truncated position matches either the tab position or the scaled delete
// position decides the case; DeletePosition 1440 with A_1 10 matches a stop at 82.
for (int dc = 0; dc < A_2.TabStopItems.Count; dc++)
{
if (Math.Truncate((double)A_2.TabStopItems[dc].Position) == Math.Truncate(dbpos))
{
a = true;
b = dc;
break;
}
if (Math.Truncate((double)A_2.TabStopItems[dc].Position) == Math.Truncate(dbdp))
{
if (dt.DeletePosition != 0 && dt.Position == 0)
{
d = true;
b = dc;
break;
}

}
}

if ((dt.Position != 0 || dt.DeletePosition == 0) && !d && !a)
{
A_2.AddTab((dt.Position != 0 ? dt.Position : dt.DeletePosition / defaultTab) + A_1, (TabJustification)dt.Justification, (TabLeader)dt.TabLeader);
A_2.DocumentTabList.Add(dt);
}
else if (d)
{
// A deletion tab removes the inherited stop it matches.
A_2.TabStopItems.RemoveAt(b);
}
else
{
if (a)
{
A_2.TabStopItems[b].Justification = (TabJustification)dt.Justification;
A_2.TabStopItems[b].Position = (dt.Position != 0 ? dt.Position : dt.DeletePosition / defaultTab) + A_1;
A_2.TabStopItems[b].Leader = (TabLeader)dt.TabLeader;
}
}
p1++;
}

}
internal class TabStop
{
private TabJustification justification;
private TabLeader leader;
private float position;

public TabJustification Justification
{
get { return justification; }
set { if (value != justification)
justification = value;
}
}

public TabLeader Leader
{
get { return leader; }
set
{
if (value != leader)
leader = value;
}
}


public float Position
{
get { return position; }
set
{
if (value != position)
position = value;
}
}

internal TabStop()
: this(0, TabJustification.Left, TabLeader.NoLeader)
{
}
internal TabStop(float A_0, TabJustification A_1, TabLeader A_2)
{
position = A_0;
justification = A_1;
leader = A_2;
}
}
}
