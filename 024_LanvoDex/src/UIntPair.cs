/*
 * A pair of unsigned 32-bit halves. It is marked non-CLS-compliant because uint is not a CLS type.
 */
using System;
using System.Web;
using System.Web.SessionState;

[CLSCompliant(false)]
internal struct UIntPair
{
	public uint Low;

	public uint High;
}
