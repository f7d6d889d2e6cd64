/*
 * Rebuilds a color in its own color space after setting a buffer channel from the filter
 * parameter.
 */
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Widget;

internal class ChannelFilter : ColorFilter
{
  public override Color Apply(Color A_0)
  {
    PixelBuffer buffer = new PixelBuffer(A_0);
    buffer.SetChannel(GetParameter().GetValue());
    return new Color(A_0.GetColorSpace(), buffer.GetComponents());
  }

  protected override ColorFilter Duplicate()
  {
    return new ChannelFilter();
  }
}
