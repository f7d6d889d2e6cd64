/*
 * An interface that reports which compression type an implementation uses.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Web.SessionState;

internal interface ICompressible
{
	LanvoDex.CompressionType Compression();
}
