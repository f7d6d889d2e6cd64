/*
 * Couples a Point2 value with a Dimensions2 value.
 */
using System.Drawing.Design;
using System.Resources;
using System.Windows.Forms;
using System.Security.Permissions;

internal struct Pair
{
	public Point2 First;
	public Dimensions2  Second;
}
