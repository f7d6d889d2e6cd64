using System;

/// <summary>
/// Color filter which adjusts every color component by the filter's amount.
/// </summary>
internal class GammaFilter : sprᶅ
{
    /// <summary>
    /// Constructor.
    /// </summary>
    public GammaFilter()
    {
    }

    /// <summary>
    /// Constructor that takes the color definition of the filter.
    /// </summary>
    /// <param name="definition">The color definition.</param>
    public GammaFilter(ColorDefinition definition)
    {
        ᜀ(definition);
    }

    #region Filter Members

    /// <summary>
    /// Applies the filter to the specified color.
    /// </summary>
    /// <param name="rgb">The color.</param>
    /// <returns>The filtered color.</returns>
    public override ColorValue Apply(ColorValue rgb)
    {
        int c = AdjustComponent(rgb.ᜂ());
        int m = AdjustComponent(rgb.ᜄ());
        int y = AdjustComponent(rgb.ᜅ());
        return new ColorValue(rgb.ᜁ(), c, m, y);
    }

    /// <summary>
    /// Adjusts one color component.
    /// </summary>
    /// <param name="component">Component to adjust.</param>
    /// <returns>The adjusted component.</returns>
    private int AdjustComponent(int component)
    {
        double value = sprᵼ.ᜀ(component);
        double amount = ᜂ().ᜁ();
        if (amount > 0.0)
        {
            value = value * amount + (1.0 - amount);
        }
        else
        {
            value *= 1.0 + amount;
        }
        return sprᵼ.ᜀ(value);
    }

    #endregion

    #region ICloneable Members

    /// <summary>
    /// Creates a deep copy of current instance.
    /// </summary>
    /// <returns>Instance, which is deep copy of current instance.</returns>
    protected override sprᶅ Duplicate()
    {
        return new GammaFilter();
    }

    #endregion
}
