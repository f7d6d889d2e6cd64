    internal class OpacityFilter : ColorFilter
    {
        public override Color Transform(Color color)
        {
            // Scales only the second channel, so 200 at amount 0.5 gives 100.
            return new Color(color.Channel1(), MathUtil.ClampToByte(color.Channel2() * Amount().Value()), color.Channel3(), color.Channel4());
        }

        protected override ColorFilter CreateInstance()
        {
            return new OpacityFilter();
        }
    }
