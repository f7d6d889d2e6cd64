/*
 * An interface that receives a transformation matrix through its Transform method.
 */
using System.Web;
using System.Web.SessionState;

internal interface IEventSink
{
	void Transform(TransformMatrix matrix);
}
