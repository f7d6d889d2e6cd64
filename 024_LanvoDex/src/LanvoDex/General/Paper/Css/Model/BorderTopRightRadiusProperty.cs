/*
 * Models the CSS border-top-right-radius property as a PropertyBase over CssValue, built either
 * from parsed component terms or from a ready value. FromTerms wraps any non-empty term list,
 * CreateEmpty uses the private parameterless constructor, and Default wraps the initial value.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.ValueMapper;
using LanvoDex.General.Paper.Css.ValueParser;

namespace LanvoDex.General.Paper.Css.Model
{
	/// <summary>
	/// 代表着一个"border-top-right-radius"属性类型。
	/// </summary>
	internal class BorderTopRightRadiusProperty : PropertyBase<CssValue>
	{
		/// <summary>
		/// 通过一个属性值叶节点和属性值节点片段初始化当前类的实例。
		/// </summary>
		internal BorderTopRightRadiusProperty(ComponentValue value, IList<ComponentValue> terms)
			: base(PropertyType.BorderTopRightRadius, value, terms)
		{ }
		/// <summary>
		/// 通过一个属性值节点实例初始化当前类的实例。
		/// </summary>
		internal BorderTopRightRadiusProperty(CssValue value)
			: base(PropertyType.BorderTopRightRadius, value)
		{ }
		/// <summary>
		/// 初始化当前类的实例。
		/// </summary>
		private BorderTopRightRadiusProperty()
		{ }

		/// <summary>
		/// 通过一个属性值节点片段初始化属性值节点类的实例。
		/// </summary>
		internal override CssValue FromTerms(IList<ComponentValue> terms)
		{
			// An empty term list means no value was written, so parsing fails instead of yielding
			// an empty value.
			if (terms.Count == 0)
			{
				throw new CssParseException(CreateErrorMessage());
			}

			// The terms are not checked against radius syntax here and go into the CssValue as
			// given.
			return new CssValue(terms);
		}
		/// <summary>
		/// 创建一个当前类的实例。
		/// </summary>
		/// <returns>
		/// 返回一个当前类的实例。
		/// </returns>
		protected override PropertyBase<CssValue> CreateEmpty()
		{
			return new BorderTopRightRadiusProperty();
		}
		/// <summary>
		/// 此属性类型的默认属性类型实例。
		/// </summary>
		public static BorderTopRightRadiusProperty Default()
		{
			// Each call returns a new instance holding the CSS initial value.
			return new BorderTopRightRadiusProperty(CssValue.CreateInitial());
		}
	}
}
