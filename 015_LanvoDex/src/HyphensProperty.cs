using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
/// <summary>
/// 表示<a href="http://www.w3.org/TR/css3-text/#hyphens0">hyphens</a>属性。
/// </summary>
internal class HyphensProperty : CssStructValue<Hyphens>
{
	/// <summary>
	/// 初始化 <see cref="HyphensProperty"/>类的实例。
	/// </summary>
	/// <param name="token">词。</param>
	/// <param name="list">词的集合。</param>
	internal HyphensProperty(Token token, IList<Token> list)
		: base(PropertyType.Hyphens, token, list)
	{ }

	/// <summary>
	/// 初始化 <see cref="HyphensProperty"/>类的实例。
	/// </summary>
	/// <param name="prefix">属性值。</param>
	internal HyphensProperty(Hyphens prefix)
		: base(PropertyType.Hyphens, prefix)
	{ }

	private HyphensProperty() { }

	protected override CssPropertyValue<StructValue<Hyphens>> CreateInstance()
	{
		return new HyphensProperty();
	}

	/// <summary>
	/// 初始化 <see cref="HyphensProperty"/>类的默认实例。
	/// </summary>
	/// <returns>默认的 <see cref="HyphensProperty"/>实例。</returns>
	public static HyphensProperty CreateManual()
	{
		return new HyphensProperty(Hyphens.Manual);
	}
}
