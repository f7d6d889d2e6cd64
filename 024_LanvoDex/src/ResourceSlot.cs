/*
 * A value type holding a kind code, a length, and three native-sized handle values.
 */
using System;
using System.Web;
using System.Web.SessionState;

internal struct ResourceSlot
{
	public int Kind;

	public nint Handle;

	public int Length;

	public nint Data;

	public nint Context;
}
