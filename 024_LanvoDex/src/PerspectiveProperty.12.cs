using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// This class is used to create PerspectiveProperty.
/// </summary>
internal class PerspectiveProperty : CssProperty<PerspectiveValue>
{
	#region Constructors
	/// <summary>
	/// Initialize with CSS code.
	/// </summary>
	internal PerspectiveProperty(CssTerm name, IList<CssTerm> value)
		: base(PropertyType.Perspective, name, value)
	{
	}

	/// <summary>
	/// Initialize with CSS value.
	/// </summary>
	internal PerspectiveProperty(PerspectiveValue value)
		: base(PropertyType.Perspective, value)
	{
	}
    #endregion
    /// <summary>
    /// Needed by CreateInstance so the base class can build an empty instance and call Parse on it.
    /// </summary>
    private PerspectiveProperty() : base() { } //constructor for CreateInstance()

    #region Protected methods

    /// <summary>
    /// The terms are read by a CssValueReader, and whatever it returns is wrapped in a
    /// PerspectiveValue.
    /// </summary>
    internal override PerspectiveValue Parse(IList<CssTerm> values)
	{
        var expression = new CssValueReader(isr(), values);
        return new PerspectiveValue(expression.abgd());
	}

	protected override CssProperty<PerspectiveValue> CreateInstance()
	{
		return new PerspectiveProperty();
	}
	#endregion

	/// <summary>
	/// Gets initial value.
	/// </summary>
	public static PerspectiveProperty CreateDefault()
	{
		return new PerspectiveProperty(PerspectiveValue.iuk());
	}
}
