// The item list of the page tree's Bezier point node 024 BezierPointList (ActionCollection.cs, its class renamed from the name of the built 015 action list), which no file declares, written from that file's members.
using System.Collections;

internal partial class BezierPointList
{
    private ArrayList items;
}
