/*
 * An interface that computes a value between a start and an end from a fraction.
 */
using System.Web;
using System.Web.SessionState;

internal interface IInterpolator
{
	double Interpolate(double start, double end, double fraction);
}
