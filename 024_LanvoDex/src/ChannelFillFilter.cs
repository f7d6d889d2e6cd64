    internal class ChannelFillFilter : ColorFilter
    {
        public override Color Transform(Color color)
        {
            // The third channel ignores its input: amount 1 gives 255, and amount 0 gives 0.
            return new Color(color.Channel1(), color.Channel2(), MathUtil.ClampToByte(255.0 * Amount().Value()), color.Channel4());
        }

        protected override ColorFilter CreateInstance()
        {
            return new ChannelFillFilter();
        }
    }
