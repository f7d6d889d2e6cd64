/*
 * Filter that replaces the third channel with a value taken only from the parameter, keeping the
 * other channels.
 */
namespace LanvoDex.Graphics
{
	internal class FullRangeFilter : ColorFilter
	{
		public override FilterColor Transform(FilterColor A_0)
		{
			// A parameter of 0.5 gives 127.5, which goes to ToChannel.
			return new FilterColor(A_0.GetFirst(), A_0.GetSecond(), ChannelConverter.ToChannel(255.0 * GetParameter().GetValue()), A_0.GetFourth());
		}

		protected override ColorFilter CreateCopy()
		{
			return new FullRangeFilter();
		}
	}
}
