/*
 * An interface that returns a profile holder as its result.
 */
using System.Web;
using System.Web.SessionState;

internal interface IResultSource
{
	ProfileHolder Result();
}
