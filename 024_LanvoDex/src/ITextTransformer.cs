/*
 * An interface that maps one string to another, the same shape as the StringTransform delegate.
 */
using System.Web;
using System.Web.SessionState;

internal interface ITextTransformer
{
	string Transform(string text);
}
