/*
 * A value type that describes raster image layout and format alongside its byte data. Copies of
 * the struct share the same data array.
 */
using System.Web;
using System.Web.SessionState;

internal struct ImageHeader
{
	public int Width;

	public int Height;

	public int BitsPerComponent;

	public int Components;

	public int Stride;

	public int Format;

	public byte[] Data;
}
