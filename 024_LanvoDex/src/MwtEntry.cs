/*
 * A value type that pairs an affine matrix with an MWT_DATA record.
 */
using System.Web;
using LanvoDex.Native;
using System.Web.SessionState;

internal struct MwtEntry
{
	public AffineMatrix Region;

	public MWT_DATA Data;
}
