/*
 * Names two rendering back-ends, with GDIPlus at 0 as the default.
 */
namespace LanvoDex.General.Render.ViewLayer
{
	internal enum LayerType
	{
		GDIPlus,
		PS
	}
}
