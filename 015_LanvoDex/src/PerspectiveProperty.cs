using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// 表示<a href="http://www.w3.org/TR/css3-transforms/#perspective">perspective</a>属性。
/// </summary>
internal class PerspectiveProperty : CssPropertyValue<NumberProperty>
{
	/// <summary>
	/// 初始化 <see cref="PerspectiveProperty"/>类的实例。
	/// </summary>
	/// <param name="token">词。</param>
	/// <param name="list">词的集合。</param>
	internal PerspectiveProperty(Token token, IList<Token> list)
		: base(PropertyType.Perspective, token, list)
	{ }

	/// <summary>
	/// 初始化 <see cref="PerspectiveProperty"/>类的实例。
	/// </summary>
	/// <param name="perspective">属性值。</param>
	internal PerspectiveProperty(NumberProperty perspective)
		: base(PropertyType.Perspective, perspective)
	{ }

	private PerspectiveProperty() { }

	internal override NumberProperty ParseValue(IList<Token> list)
	{
		var dim = new DeclarationValues(Reader(), list);

		return new NumberProperty(dim.FirstValue);
	}

	protected override CssPropertyValue<NumberProperty> CreateInstance()
	{
		return new PerspectiveProperty();
	}

	/// <summary>
	/// 初始化 <see cref="PerspectiveProperty"/>类的默认实例。
	/// </summary>
	/// <returns>默认的 <see cref="PerspectiveProperty"/>实例。</returns>
	public static PerspectiveProperty CreateNone()
	{
		return new PerspectiveProperty(NumberProperty.CreateInitial());
	}
}
