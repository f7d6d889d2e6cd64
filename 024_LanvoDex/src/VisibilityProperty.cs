/*
 * Defines the visibility CSS property on EnumProperty<Visibility>, adding only constructors, a
 * blank-instance factory and a default of Visibility.Visible.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class VisibilityProperty : EnumProperty<Visibility> {
	internal VisibilityProperty(ComponentValue2 stylesheet, IList<ComponentValue2> properties) : base(PropertyType.Visibility, stylesheet, properties) { }
	internal VisibilityProperty(Visibility initialValue) : base(PropertyType.Visibility, initialValue) { }
	private VisibilityProperty() { }

	/// <summary>
	/// The return type follows the base, which declares this factory as returning
	/// CssProperty&lt;CssValue2&lt;Visibility&gt;&gt;.
	/// </summary>
	protected override CssProperty<CssValue2<Visibility>> __n5feceb66ffc86f38d952786c() {
		return new VisibilityProperty();
	}

	public static VisibilityProperty CreateDefault {
		get {
			return new VisibilityProperty(Visibility.Visible);
		}
	}
}
