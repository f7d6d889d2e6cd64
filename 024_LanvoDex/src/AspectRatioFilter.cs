/*
 * Implements the aspect-ratio media condition. The constructor reads two numbers from an
 * aspect-ratio declaration. MatchesAspect compares their quotient with the viewport's client width
 * divided by its height.
 */
using LanvoDex.General.Paper.Css.Parser;

internal class AspectRatioFilter : BinaryCondition, IViewportCondition
{
	#region BinaryCondition Members

	public AspectRatioFilter(Argument feature, Argument decl)
		: base(feature, decl)
	{
		if (decl.Term == TokenType.AspectRatio)
		{
			using (TokenEnumerator prims = NumericConverter.GetPrimitives(decl.ValueExpression, NumericConverter.NumberType.Number))
			{
				// The first primitive becomes the numerator and the second becomes the
				// denominator. For example, 16/9 yields 16 and 9.
				prims.MoveNext();
				m_NumeratorItem = new Evaluator(true).Parse(prims.Current).ToNumberItem();

				prims.MoveNext();
				m_DenominatorItem = new Evaluator(true).Parse(prims.Current).ToNumberItem();
			}
		}
		else
		{
			throw new CssParseException(decl);
		}
	}

	public override bool MatchesAspect(Viewport viewport)
	{
		return ((m_NumeratorItem / m_DenominatorItem) == ((float)viewport.ClientSize.Width/(float)viewport.ClientSize.Height));
	}

	#endregion
}
