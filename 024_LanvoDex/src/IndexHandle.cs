/*
 * A value type that pairs an integer index with a native-sized handle.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Windows.Forms;

internal struct IndexHandle
{
	public int Index;

	public nint Handle;
}
