/*
 * Parses an aspect-ratio token group into two numbers and matches a render context when their
 * quotient equals the opening viewport's width divided by its height.
 */
using LanvoDex.General.Paper.Css.Parser;

internal class AspectRatioPredicate : CssValueBase, IMediaFeature
{
	private float m_first;

	private float m_second;

	public AspectRatioPredicate(ITokenStream name, ITokenStream group)
		: base(name, group)
	{
		// Any group whose token type is not AspectRatio is rejected before its values are read.
		if (group.GetTokenType() != TokenType.AspectRatio)
		{
			throw new UnexpectedTokenException(group);
		}

		using (TokenEnumerator enumerator = NumberParser.CreateEnumerator(group.GetValues(), NumberParser.NumberType.Number))
		{
			enumerator.MoveNext();
			m_first = new NumberTokenReader(true).ParseNumber(enumerator.Current).ToAbsPixelValue();
			enumerator.MoveNext();
			m_second = new NumberTokenReader(true).ParseNumber(enumerator.Current).ToAbsPixelValue();
		}
	}

	public override bool Accept(IRenderContext context)
	{
		// The test is exact float equality, so 16 and 9 match only a viewport whose width/height
		// division gives the identical float.
		return m_first / m_second == (float)context.OpeningViewport.Width / (float)context.OpeningViewport.Height;
	}
}
