/*
 * Inverts colors channel by channel. Red, green and blue each become 255 minus their value, and
 * alpha is kept. Clone returns a new, stateless instance.
 */
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.Decrypt;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.Decoder;
using LanvoDex.Graphics;
using LanvoDex.General.Render.ViewLayer.Entities;

class InvertColorTransform : ColorTransform
{
	#region 实现中间基类方法

    public override ArgbColor InvertColor(ArgbColor color)
    {
        // Example: ARGB (128, 200, 0, 55) becomes (128, 55, 255, 200).
        return new ArgbColor(
            color.GetAlpha(), 255 - color.GetRed(), 255 - color.GetGreen(), 255 - color.GetBlue());
    }

    public override TransformBase Clone()
    {
        return new InvertColorTransform();
    }

    #endregion
}
