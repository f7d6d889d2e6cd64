/*
 * A value type that pairs an integer index with a font descriptor.
 */
using System;
using System.Web;
using System.Web.SessionState;

internal struct IndexedValue
{
	public int Index;

	public FontDescriptor3 Value;
}
