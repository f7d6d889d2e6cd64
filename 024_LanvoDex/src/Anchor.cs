/*
 * A plain value type that pairs a packed point with an integer index.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Drawing.Design;
using System.ComponentModel.Design;

internal struct Anchor
{
	public PackedPoint Point;

	public int Index;
}
