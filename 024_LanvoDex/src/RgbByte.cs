/*
 * A value type holding one colour as three bytes, each in the range 0 to 255.
 */
using System.Web;
using System.Web.SessionState;

internal struct RgbByte
{
	public byte Red;

	public byte Green;

	public byte Blue;
}
