/*
 * A struct with a single field that wraps a packed point value.
 */
using System.Web;
using System.Web.SessionState;

internal struct ValueHolder
{
	public PackedPoint Value;
}
