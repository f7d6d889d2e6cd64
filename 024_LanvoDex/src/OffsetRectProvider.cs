    /// <summary>
    /// Filters a Color2 by adding the context's shift to its offset, returning a new Color2 with
    /// the original name; CreateNew gives a fresh instance.
    /// </summary>
    internal class OffsetRectProvider : BoundsFilter
    {
		public override Color2 Filter(Color2 value)
		{
			OffsetCalculator calculator = new OffsetCalculator(value);
			calculator.SetOffset(calculator.GetOffset() + GetContext().GetShift());
			return new Color2(value.GetName(), calculator.GetResult());
		}

		protected override BoundsFilter CreateNew()
		{
			return new OffsetRectProvider();
		}
    }
