/*
 * Extends IBoundingBox with minimum and maximum accessors and a setter for the left edge.
 */
using System.Web;
using System.Web.SessionState;

internal interface IMutableBounds : IBoundingBox
{
	double Minimum();

	double Maximum();

	void SetLeft(double value);
}
