/*
 * An interface for chained elements. An element creates a pen for a style context and exposes the
 * following element through Next.
 */
using System.Web;
using System.Web.SessionState;
using System.Data.SqlClient;

internal interface IChainable
{
	Pen2 CreatePen(StyleContext context);

	IChainable Next();
}
