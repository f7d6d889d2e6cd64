/*
 * A fixed block of eight 64-bit integers, 64 bytes in total, laid out sequentially in field order
 * by default.
 */
using System.Web;
using LanvoDex.Native;
using System.Web.SessionState;

internal struct LongOctet
{
	public long Value0;

	public long Value1;

	public long Value2;

	public long Value3;

	public long Value4;

	public long Value5;

	public long Value6;

	public long Value7;
}
