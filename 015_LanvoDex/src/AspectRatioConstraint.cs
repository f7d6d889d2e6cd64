/*
 * Media-feature constraint that parses an aspect-ratio token into a width and a height in its
 * constructor, and throws CssParseException for any other token kind. MatchesAspectRatio compares
 * that ratio with the candidate viewport's width divided by its height.
 */
using LanvoDex.General.Paper.Css.Parser;

		internal partial class AspectRatioConstraint : CssValueFactory, IMediaFeature
		{
			public AspectRatioConstraint(TokenReader name, TokenReader value) : base(name, value)
			{
				if (value.Kind == TokenType.AspectRatio)
				{
					using (TokenStream numbers = CssNumberParser.Parse(value.Value, CssNumberParser.NumberType.Number))
					{
						numbers.MoveNext();
						ratioWidth = new LengthParser(true).Parse(numbers.CurrentToken()).ToFloat();
						numbers.MoveNext();
						ratioHeight = new LengthParser(true).Parse(numbers.CurrentToken()).ToFloat();
					}
					return;
				}
				throw new CssParseException(value);
			}

			public override bool MatchesAspectRatio(Candidate candidate)
			{
				// Both sides are float divisions, so a 16/9 ratio matches a 1920x1080 viewport
				// because both quotients round to the same float.
				return ratioWidth / ratioHeight == (float)candidate.ViewportSize().Width / (float)candidate.ViewportSize().Height;
			}
		}
