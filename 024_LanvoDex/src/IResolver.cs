/*
 * An interface that looks up a child provider by its string name.
 */
using System.Web;
using System.Web.SessionState;

internal interface IResolver
{
	IChildProvider Resolve(string name);
}
