/// <summary>
/// Matches when the metrics' scaled width is at most the context's available width, equality
/// included.
/// </summary>
internal class AvailableWidthFilter : AlternateWidthFilter
	{
		public AvailableWidthFilter(TokenReader A_0, TokenReader A_1) : base(A_0, A_1)
		{
		}

		public override bool MatchesAlternateWidth(FitContext A_0)
		{
			return this.GetMetrics().ScaledWidth() <= A_0.GetAvailableSize().Width;
		}
	}
