/*
 * An interface that maps a graphic element to a float rectangle giving its bounds.
 */
using System.Drawing;
using System.Security.Policy;
using System.Web;
using System.Web.SessionState;

internal interface IRectangleMapper
{
	RectangleF GetBounds(GraphicElement element);
}
