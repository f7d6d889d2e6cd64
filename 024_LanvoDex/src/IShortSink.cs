/*
 * An interface that accepts signed 16-bit values one at a time.
 */
using System.Web;
using System.Web.SessionState;

internal interface IShortSink
{
	void Write(short value);
}
