using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents the CSS animation-name property.
/// </summary>
internal class AnimationNameProperty : PropertyBase<CssKeywordValue>
{
    /// <summary>
    /// Creates a new instance of the <see cref="AnimationNameProperty"/> class.
    /// </summary>
    internal AnimationNameProperty(CssToken none, IList<CssToken> names) : base(PropertyType.AnimationName, none, names)
    {
        
    }

    /// <summary>
    /// Private, so empty instances come only through CreateProperty.
    /// </summary>
    private AnimationNameProperty() : base()
    {

    }

    internal AnimationNameProperty(CssKeywordValue none) : base(PropertyType.AnimationName, none)
    {
        
    }
    
    internal override CssKeywordValue CreateValue(IList<CssToken> values)
    {
        // Only the first token becomes the value and any later tokens are ignored, so callers must
        // pass at least one.
        return new CssKeywordValue(values[0]);
    }

    protected override PropertyBase<CssKeywordValue> CreateProperty()
    {
        // Returns an empty instance with no type or value.
        return new AnimationNameProperty();
    }

    /// <summary>
    /// Creates an instance of the <see cref="AnimationNameProperty"/> class that contains none.
    /// </summary>
    public static AnimationNameProperty CreateDefault()
    {
        return new AnimationNameProperty(CssKeywordValue.None());
    }
}
