/*
 * Represents the CSS hyphens property as an enum-valued property, built either from CSS tokens or
 * from a Hyphens value, always tagged with PropertyType.Hyphens.
 */
using System.Collections.Generic;

/// <summary>
/// The CSS hyphens property.
/// </summary>
internal class HyphensProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.Hyphens>
{
#region Constructors.

	internal HyphensProperty(CssToken A_0, IList<CssToken> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Hyphens, A_0, A_1)
	{
	}

	internal HyphensProperty(LanvoDex.General.Paper.Css.Model.Hyphens A_0) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Hyphens, A_0)
	{
	}

	private HyphensProperty()
	{
	}

#endregion

	/// <summary>
	/// Returns a new empty HyphensProperty, so the base class gets this concrete type rather than a
	/// generic one.
	/// </summary>
	protected override PropertyBase<EnumValue<LanvoDex.General.Paper.Css.Model.Hyphens>> CreateInstance()
	{
		return new HyphensProperty();
	}

	/// <summary>
	/// Shortcut for a property set to Hyphens.Manual.
	/// </summary>
	public static HyphensProperty CreateManual()
	{
		return new HyphensProperty(LanvoDex.General.Paper.Css.Model.Hyphens.Manual);
	}

}
