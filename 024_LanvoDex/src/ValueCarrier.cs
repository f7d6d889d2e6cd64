/*
 * A struct with a single field that wraps an IntSize2 size value.
 */
using System.Security;
using System.Security.Permissions;
using System.Security.Policy;
using System.Web;
using System.Web.SessionState;

internal struct ValueCarrier
{
	public IntSize2 Value;
}
