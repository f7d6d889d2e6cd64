/*
 * A value type that pairs an integer key with a native-sized pointer value.
 */
using System;
using System.Web;
using System.Web.SessionState;

internal struct PointerPair
{
	public int Key;

	public nint Value;
}
