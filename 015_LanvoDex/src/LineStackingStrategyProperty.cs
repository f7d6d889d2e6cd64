using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// 表示<a href="http://www.w3.org/TR/css3-linebox/#line-stacking">line-stacking-strategy</a>属性。
/// </summary>
internal class LineStackingStrategyProperty : CssStructValue<LineStackingStrategy>
{
	/// <summary>
	/// 初始化 <see cref="LineStackingStrategyProperty"/>类的实例。
	/// </summary>
	/// <param name="token">词。</param>
	/// <param name="list">词的集合。</param>
	internal LineStackingStrategyProperty(Token token, IList<Token> list)
		: base(PropertyType.LineStackingStrategy, token, list)
	{ }

	/// <summary>
	/// 初始化 <see cref="LineStackingStrategyProperty"/>类的实例。
	/// </summary>
	/// <param name="prefix">属性值。</param>
	internal LineStackingStrategyProperty(LineStackingStrategy prefix)
		: base(PropertyType.LineStackingStrategy, prefix)
	{ }

	private LineStackingStrategyProperty() { }

	protected override CssPropertyValue<StructValue<LineStackingStrategy>> CreateInstance()
	{
		return new LineStackingStrategyProperty();
	}

	/// <summary>
	/// 初始化 <see cref="LineStackingStrategyProperty"/>类的默认实例。
	/// </summary>
	/// <returns>默认的 <see cref="LineStackingStrategyProperty"/>实例。</returns>
	public static LineStackingStrategyProperty CreateInlineLineHeight()
	{
		return new LineStackingStrategyProperty(LineStackingStrategy.InlineLineHeight);
	}
}
