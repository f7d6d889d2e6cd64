/*
 * A value type that pairs an integer index with brush style information.
 */
using System;
using System.Web;
using System.Web.SessionState;

internal struct Slot2
{
	public int Index;

	public BrushStyleInfo Style;
}
