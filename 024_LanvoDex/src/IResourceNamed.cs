/*
 * Extends IContextProvider with a method that returns its items as one string.
 */
using System.Web;
using System.Web.SessionState;

internal interface IResourceNamed : IContextProvider
{
	string GetItems();
}
