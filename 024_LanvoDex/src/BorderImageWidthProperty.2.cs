internal class BorderImageWidthProperty : CssProperty<BorderImageWidthValue>
{
	internal BorderImageWidthProperty(ComponentValue2 value, System.Collections.Generic.IList<ComponentValue2> parsedValues)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageWidth, value, parsedValues)
	{
	}

	internal BorderImageWidthProperty(BorderImageWidthValue propertyValue)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageWidth, propertyValue)
	{
	}

	/// <summary>
	/// Ctor
	/// </summary>
	private BorderImageWidthProperty()
	{
	}

	#region Private methods

	/// <summary>
	/// Gets the specified type property value 
	/// </summary>
	/// <param name="parsedValues">Css value token list</param>
	/// <returns>The border image width value instance</returns>
	internal override BorderImageWidthValue __n5feceb66ffc86f38d952786c(System.Collections.Generic.IList<ComponentValue2> parsedValues)
	{
		if (parsedValues.Count == 0)
		{
			throw new CssParseException(this.ilz());
		}
		return new BorderImageWidthValue(parsedValues);
	}

	/// <summary>
	/// Create new style declaration instance
	/// </summary>
	/// <returns>Style declaration instance</returns>
	protected override CssProperty<BorderImageWidthValue> __n5feceb66ffc86f38d952786c()
	{
		return new BorderImageWidthProperty();
	}

	#endregion

	#region Public methods

	/// <summary>
	/// Creates the property with its initial value.
	/// </summary>
	public static BorderImageWidthProperty CreateDefault()
	{
		return new BorderImageWidthProperty(BorderImageWidthValue.CreateDefault());
	}

	#endregion
}
