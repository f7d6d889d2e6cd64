/*
 * Filter that multiplies the second channel by the parameter and passes the other three channels
 * through unchanged.
 */
namespace LanvoDex.Graphics
{
	internal class ScaleFilter : ColorFilter
	{
		public override FilterColor Transform(FilterColor A_0)
		{
			// A parameter of 2 turns 40 into 80 before ToChannel.
			return new FilterColor(A_0.GetFirst(), ChannelConverter.ToChannel(A_0.GetSecond() * GetParameter().GetValue()), A_0.GetThird(), A_0.GetFourth());
		}

		protected override ColorFilter CreateCopy()
		{
			return new ScaleFilter();
		}
	}
}
