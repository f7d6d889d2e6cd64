/*
 * A value type holding unsigned 16-bit major and minor numbers and an unsigned 32-bit length.
 */
using System.Web;
using System.Web.SessionState;
using System.Windows.Forms;

internal struct VersionInfo2
{
	public ushort Major;

	public ushort Minor;

	public uint Length;
}
