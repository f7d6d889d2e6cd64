/*
 * Gives one element style's list-style values, each resolved by the base class against a new
 * default property.
 */
using LanvoDex.General.Paper.Css.Model;

internal class ListStyleProperties : PropertyResolverBase
{
	internal ListStyleProperties(ElementStyle A_0) : base(A_0)
	{
	}

	public UrlValue ListStyleImage
	{
		get
		{
			// Unlike the other two getters, this one does not unwrap further and returns the
			// UrlValue object itself.
			return base.Resolve<ListStyleImageProperty>(PropertyType.ListStyleImage, ListStyleImageProperty.CreateDefault()).Value();
		}
	}

	public ListStylePosition ListStylePosition
	{
		get
		{
			return base.Resolve<ListStylePositionProperty>(PropertyType.ListStylePosition, ListStylePositionProperty.Initial()).Value().GetValue();
		}
	}

	public ListStyleType ListStyleType
	{
		get
		{
			return base.Resolve<ListStyleTypeProperty>(PropertyType.ListStyleType, ListStyleTypeProperty.Initial()).Value().GetValue();
		}
	}
}
