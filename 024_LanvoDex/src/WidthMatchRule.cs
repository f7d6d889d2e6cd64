/// <summary>
/// Matches when the scaled metrics width does not exceed the context's available width.
/// </summary>
internal class WidthMatchRule : SizeMatchRule
	{
		public WidthMatchRule(TokenReader A_0, TokenReader A_1) : base(A_0, A_1)
		{
		}

		public override bool MatchesWidth(FitContext A_0)
		{
			return this.GetMetrics().ScaledWidth() <= A_0.GetAvailableSize().Width;
		}
	}
