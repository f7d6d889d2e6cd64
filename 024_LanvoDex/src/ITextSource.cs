/*
 * An interface that gives its text whole, split into lines, and also returns its delimiter
 * characters.
 */
using System.Web;
using System.Web.SessionState;

internal interface ITextSource
{
	string GetText();

	string[] GetLines();

	char[] GetDelimiters();
}
