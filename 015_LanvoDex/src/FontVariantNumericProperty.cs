using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// 表示<a href="http://www.w3.org/TR/css3-fonts/#font-variant-numeric-prop">font-variant-numeric</a>属性。
/// </summary>
internal class FontVariantNumericProperty : CssStructValue<FontVariantNumeric>
{
	/// <summary>
	/// 初始化 <see cref="FontVariantNumericProperty"/>类的实例。
	/// </summary>
	/// <param name="token">词。</param>
	/// <param name="list">词的集合。</param>
	internal FontVariantNumericProperty(Token token, IList<Token> list)
		: base(PropertyType.FontVariantNumeric, token, list)
	{ }

	/// <summary>
	/// 初始化 <see cref="FontVariantNumericProperty"/>类的实例。
	/// </summary>
	/// <param name="prefix">属性值。</param>
	internal FontVariantNumericProperty(FontVariantNumeric prefix)
		: base(PropertyType.FontVariantNumeric, prefix)
	{ }

	private FontVariantNumericProperty() { }

	protected override CssPropertyValue<StructValue<FontVariantNumeric>> CreateInstance()
	{
		return new FontVariantNumericProperty();
	}

	/// <summary>
	/// 初始化 <see cref="FontVariantNumericProperty"/>类的默认实例。
	/// </summary>
	/// <returns>默认的 <see cref="FontVariantNumericProperty"/>实例。</returns>
	public static FontVariantNumericProperty CreateNormalFontVariantNumeric()
	{
		return new FontVariantNumericProperty(FontVariantNumeric.Normal);
	}
}
