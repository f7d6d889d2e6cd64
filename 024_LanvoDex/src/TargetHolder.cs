/*
 * A struct with a single field that wraps a target rectangle.
 */
using System.Web;
using System.Web.SessionState;

internal struct TargetHolder
{
	public IntRect2 Target;
}
