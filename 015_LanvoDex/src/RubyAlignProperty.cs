using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// 表示<a href="http://www.w3.org/TR/css3-ruby/#ruby-align">ruby-align</a>属性。
/// </summary>
internal class RubyAlignProperty : CssStructValue<RubyAlign>
{
	/// <summary>
	/// 初始化 <see cref="RubyAlignProperty"/>类的实例。
	/// </summary>
	/// <param name="token">词。</param>
	/// <param name="list">词的集合。</param>
	internal RubyAlignProperty(Token token, IList<Token> list)
		: base(PropertyType.RubyAlign, token, list)
	{ }

	/// <summary>
	/// 初始化 <see cref="RubyAlignProperty"/>类的实例。
	/// </summary>
	/// <param name="prefix">属性值。</param>
	internal RubyAlignProperty(RubyAlign prefix)
		: base(PropertyType.RubyAlign, prefix)
	{ }

	private RubyAlignProperty() { }

	protected override CssPropertyValue<StructValue<RubyAlign>> CreateInstance()
	{
		return new RubyAlignProperty();
	}

	/// <summary>
	/// 初始化 <see cref="RubyAlignProperty"/>类的默认实例。
	/// </summary>
	/// <returns>默认的 <see cref="RubyAlignProperty"/>实例。</returns>
	public static RubyAlignProperty CreateAuto()
	{
		return new RubyAlignProperty(RubyAlign.Auto);
	}
}
