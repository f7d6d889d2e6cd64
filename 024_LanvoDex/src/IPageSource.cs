/*
 * An interface that returns a transform matrix from Page and a line shape from Line.
 */
using System.Web;
using System.Web.SessionState;

internal interface IPageSource
{
	TransformMatrix Page();

	LineShape Line();
}
