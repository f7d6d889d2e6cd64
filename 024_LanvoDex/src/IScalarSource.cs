/*
 * An interface that supplies a single double value on request.
 */
using System.Web;
using System.Web.SessionState;

internal interface IScalarSource
{
	double GetValue();
}
