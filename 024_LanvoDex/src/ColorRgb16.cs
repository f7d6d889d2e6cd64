/*
 * A value type holding one colour as three unsigned 16-bit channels, each in the range 0 to 65535.
 */
using System.Windows.Forms;
using System.Web;
using System.Web.SessionState;

internal struct ColorRgb16
{
	public ushort Red;

	public ushort Green;

	public ushort Blue;
}
