/*
 * An interface with one predicate method that tells whether an implementation accepts a given
 * item.
 */
using System.Web;
using System.Web.SessionState;

internal interface IAcceptor
{
	bool Accepts(AcceptItem item);
}
