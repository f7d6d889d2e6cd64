using System.Collections.Generic;
using System.Linq;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents parser for rect (crop) property.
/// </summary>
internal class CropProperty : CssProperty<PropertyValue>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CropProperty"/> class.
    /// </summary>
    /// <param name="defaultValue">Default value for property.</param>
    /// <param name="inheritValue">Parent value for inherit property.</param>
    internal CropProperty(CssValue defaultValue, IList<CssValue> inheritValue)
        : base(PropertyType.Crop, defaultValue, inheritValue)
    {
    }

 /// <summary>
 /// Parameterless so CreateEmpty can build a blank copy; base state is left to the base class.
 /// </summary>
 private CropProperty()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CropProperty"/> class.
    /// </summary>
    /// <param name="parentPropertyValue">Parent value for inherit property.</param>
    internal CropProperty(PropertyValue parentPropertyValue)
        : base(PropertyType.Crop, parentPropertyValue)
    {
    }

    /// <summary>
    /// Makes a parsing from tokens list.
    /// </summary>
    /// <param name="tokens">List of tokens to parse.</param>
    /// <returns>Parsed objects.</returns>
    internal override PropertyValue BuildValue(IList<CssValue> tokens)
    {
        // The parser starts from GetInitialValue(), so whatever the tokens leave unset keeps the
        // initial value instead of being empty.
        var arrayTokenizer = new PerspectiveExpression(GetInitialValue(), tokens);
        // Parse must run before Make; Make builds the crop value from what Parse collected.
        arrayTokenizer.Parse();
        return new PropertyValue(arrayTokenizer.Make());
    }

    /// <summary>
    /// Gets new empty instance.
    /// </summary>
    /// <returns><see cref="CssProperty{PropertyValue}"/></returns>
    protected override CssProperty<PropertyValue> CreateEmpty()
    {
        return new CropProperty();
    }

    /// <summary>
    /// Gets the initial value.
    /// </summary>
    /// <returns></returns>
    public static CropProperty CreateDefault()
    {
        // The default is built through the inherit constructor, so it starts from PropertyValue's
        // initial value rather than from parsed tokens.
        return new CropProperty(PropertyValue.GetInitialValue());
    }
}
