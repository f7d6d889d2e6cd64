/*
 * Corner styles where stroked segments meet, with MitterJoin at 0 as the default.
 */
namespace LanvoDex.General.Render.ViewLayer.Entities
{
	internal enum LineJoin
	{
		MitterJoin,
		RoundJoin,
		BevelJoin
	}
}
