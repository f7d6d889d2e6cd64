using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// This class is used to create FitPositionProperty.
/// </summary>
internal class FitPositionProperty : CssProperty<FitPositionValue>
{
	#region Constructors
	/// <summary>
	/// Initialize with CSS code.
	/// </summary>
	internal FitPositionProperty(CssTerm name, IList<CssTerm> value)
		: base(PropertyType.FitPosition, name, value)
	{
	}

	/// <summary>
	/// Initialize with Enum value.
	/// </summary>
	internal FitPositionProperty(FitPositionValue value)
		: base(PropertyType.FitPosition, value)
	{
	}

    #endregion

    /// <summary>
    /// Parameterless constructor kept private for CreateInstance, which lets the base class parse
    /// into a fresh object.
    /// </summary>
    private FitPositionProperty() : base() { } //constructor for CreateInstance()

    #region Protected methods


    internal override FitPositionValue Parse(IList<CssTerm> values)
	{
		// The whole term list goes to FitPositionValue, so both checking the terms and reading
		// them happen there.
		return new FitPositionValue(values);
	}
	/// <summary>
	/// Create a new instance of concrete type with default constructor so the new object can be used to call Parse(IList&lt;CssTerm&gt;).
	/// </summary>
	/// <returns>New instance of same type.</returns>
	protected override CssProperty<FitPositionValue> CreateInstance()
	{
		return new FitPositionProperty();
	}
	#endregion

	/// <summary>
	/// Gets the CSS initial value.
	/// </summary>
	public static FitPositionProperty CreateDefault()
	{
		return new FitPositionProperty(FitPositionValue.wwt());
	}

}
