/*
 * An interface exposing the four edges of a box as doubles, through methods rather than
 * properties.
 */
using System.Web;
using System.Web.SessionState;

internal interface IBoundingBox
{
	double Left();

	double Top();

	double Right();

	double Bottom();
}
