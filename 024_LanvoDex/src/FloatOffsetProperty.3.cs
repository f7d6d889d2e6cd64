using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// This class is used to create FloatOffsetProperty.
/// </summary>
internal class FloatOffsetProperty : CssProperty<FloatOffsetValue>
{
	#region Constructors
	/// <summary>
	/// Initialize with CSS code.
	/// </summary>
	internal FloatOffsetProperty(CssTerm name, IList<CssTerm> value)
		: base(PropertyType.FloatOffset, name, value)
	{
	}

	/// <summary>
	/// Initialize with Enum value.
	/// </summary>
	internal FloatOffsetProperty(FloatOffsetValue value)
		: base(PropertyType.FloatOffset, value)
	{
	}
    #endregion

    /// <summary>
    /// Parameterless constructor kept private for CreateInstance, which lets the base class parse
    /// into a fresh object.
    /// </summary>
    private FloatOffsetProperty() : base() { } //constructor for CreateInstance()

    #region Protected methods


    internal override FloatOffsetValue Parse(IList<CssTerm> values)
	{
		// The whole term list goes to FloatOffsetValue, so both checking the terms and reading
		// them happen there.
		return new FloatOffsetValue(values);
	}
	/// <summary>
	/// Create a new instance of concrete type with default constructor so the new object can be used to call Parse(IList&lt;CssTerm&gt;).
	/// </summary>
	/// <returns>New instance of same type.</returns>
	protected override CssProperty<FloatOffsetValue> CreateInstance()
	{
		return new FloatOffsetProperty();
	}
	#endregion

	/// <summary>
	/// Gets the CSS initial value.
	/// </summary>
	public static FloatOffsetProperty CreateDefault()
	{
		return new FloatOffsetProperty(FloatOffsetValue.wxs());
	}
}
