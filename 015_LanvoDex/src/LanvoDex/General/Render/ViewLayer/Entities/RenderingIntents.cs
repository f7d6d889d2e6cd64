/*
 * Four color rendering intents, numbered 0 to 3 in the order declared.
 */
namespace LanvoDex.General.Render.ViewLayer.Entities
{
	internal enum RenderingIntents
	{
		AbsoluteColorimetric,
		RelativeColorimetric,
		Saturation,
		Perceptual,
	}
}
