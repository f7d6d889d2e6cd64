		/// <summary>
		/// Boolean media-feature test: operator 1 matches when candidate.HasFeature() is true and
		/// operator 0 when it is false. The two-argument constructor throws CssParseException for
		/// any other operator.
		/// </summary>
		internal class ParseConstraint : ComparisonBase, IMediaFeature
		{
			public ParseConstraint(TokenReader name, TokenReader value) : base(name, value)
			{
				if (Operator() != 0 && Operator() != 1)
				{
					throw new CssParseException(value);
				}
			}

			public ParseConstraint(TokenReader name) : base(name, 1)
			{
			}

			public override bool Matches(Candidate candidate)
			{
				if (Operator() == 1)
				{
					if (candidate.HasFeature())
					{
						return true;
					}
				}
				else if (Operator() == 0)
				{
					return !candidate.HasFeature();
				}
				return false;
			}
		}
