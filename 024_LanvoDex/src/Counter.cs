/*
 * A struct that wraps a single integer. Because it is a value type, copies never share a count.
 */
using System.Web;
using System.Web.SessionState;
using System.Windows.Forms;

internal struct Counter
{
	public int Value;
}
