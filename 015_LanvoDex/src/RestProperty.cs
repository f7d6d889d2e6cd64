/*
 * Parses the rest shorthand into a rest-before part and a rest-after part. One token sets both
 * parts. Two tokens set before and then after. No tokens, or three or more, throw
 * UnexpectedTokenException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// 表示 rest 属性。
/// </summary>
internal class RestProperty : MultiValueProperty
{
	/// <summary>
	/// 初始化 <see cref="RestProperty"/>类的实例。
	/// </summary>
	/// <param name="token">词。</param>
	/// <param name="list">词的集合。</param>
	internal RestProperty(Token token, IList<Token> list)
		: base(PropertyType.Rest, token, list)
	{ }

	private RestProperty() { }

	protected override ComponentList ParseValues(IList<Token> list, ComponentList compositor)
	{
		switch (list.Count)
		{
			case 0:
				throw new UnexpectedTokenException(Reader());

			case 1:
				compositor.Add(new RestBeforeProperty(Reader(), new[] { list[0] }));
				compositor.Add(new RestAfterProperty(Reader(), new[] { list[0] }));
				break;

			case 2:
				compositor.Add(new RestBeforeProperty(Reader(), new[] { list[0] }));
				compositor.Add(new RestAfterProperty(Reader(), new[] { list[1] }));
				break;

			default:
				// The error points at the third token, the first one that is not allowed.
				throw new UnexpectedTokenException(list[2]);
		}

		return compositor;
	}

	/// <summary>
	/// With no declared value, both parts take their own default instances.
	/// </summary>
	protected override ComponentList CreateItems()
	{
		var compositor = new ComponentList();

		compositor.Add(RestBeforeProperty.CreateDefault());
		compositor.Add(RestAfterProperty.CreateDefault);

		return compositor;
	}

	protected override CssPropertyValue<ValueListFormatter> CreateInstance()
	{
		return new RestProperty();
	}
}
