using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Parsing of 'target-name' values.
/// </summary>
internal class TargetNameProperty : PropertyBase2<TargetNameValue>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="TargetNameProperty"/> class.
    /// </summary>
    /// <param name="current">The current token.</param>
    /// <param name="values">The values.</param>
    internal TargetNameProperty(CssToken current, IList<CssToken> values)
      : base(PropertyType.TargetName, current, values)
    {
    }

    internal TargetNameProperty(TargetNameValue value)
      : base(PropertyType.TargetName, value)
    {
    }

    private TargetNameProperty()
    {
    }

    /// <summary>
    /// The whole value is read as one token and wrapped unchanged as the target name.
    /// </summary>
    internal override TargetNameValue ParseValue(IList<CssToken> values)
    {
        return new TargetNameValue(new ValueReader(Current, values).Parsed);
    }

    /// <summary>
    /// Returns a blank instance of this type for the base class to fill in.
    /// </summary>
    protected override PropertyBase2<TargetNameValue> CreateEmpty(
      )
    {
        return (PropertyBase2<TargetNameValue>)new TargetNameProperty();
    }

    /// <summary>
    /// Gets the initial value.
    /// </summary>
    /// <returns>
    /// 'target-name' will be empty by default.
    /// </returns>
    public static TargetNameProperty Initial
    {
        // Each read builds a fresh property around the empty target name value.
        get
        {
            return new TargetNameProperty(TargetNameValue.Empty);
        }
    }
}
