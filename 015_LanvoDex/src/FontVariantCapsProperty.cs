using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// 表示<a href="http://www.w3.org/TR/css3-fonts/#font-variant-caps-prop">font-variant-caps</a>属性。
/// </summary>
internal class FontVariantCapsProperty : CssStructValue<FontVariantCaps>
{
	/// <summary>
	/// 初始化 <see cref="FontVariantCapsProperty"/>类的实例。
	/// </summary>
	/// <param name="token">词。</param>
	/// <param name="list">词的集合。</param>
	internal FontVariantCapsProperty(Token token, IList<Token> list)
		: base(PropertyType.FontVariantCaps, token, list)
	{ }

	/// <summary>
	/// 初始化 <see cref="FontVariantCapsProperty"/>类的实例。
	/// </summary>
	/// <param name="prefix">属性值。</param>
	internal FontVariantCapsProperty(FontVariantCaps prefix)
		: base(PropertyType.FontVariantCaps, prefix)
	{ }

	private FontVariantCapsProperty() { }

	protected override CssPropertyValue<StructValue<FontVariantCaps>> CreateInstance()
	{
		return new FontVariantCapsProperty();
	}

	/// <summary>
	/// 初始化 <see cref="FontVariantCapsProperty"/>类的默认实例。
	/// </summary>
	/// <returns>默认的 <see cref="FontVariantCapsProperty"/>实例。</returns>
	public static FontVariantCapsProperty CreateNormalFontVariantCaps()
	{
		return new FontVariantCapsProperty(FontVariantCaps.Normal);
	}
}
