/*
 * Brush kinds numbered 0 to 4 explicitly, so reordering members keeps their values.
 */
namespace LanvoDex.Graphics.Images.Metafiles
{
	internal enum BrushType
	{
		SolidBrush = 0,
		HatchBrush = 1,
		TextureBrush = 2,
		PathGradientBrush = 3,
		LienarGradientBrush = 4
	}
}
