using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Setting of 'justify-content'.
/// </summary>
internal class JustifyContentProperty : CssProperty<JustifyContent>
{
    #region 'Constructors'
    /// <summary>
    /// Initializes a new instance of the 'JustifyContentProperty' class by using the specified terms.
    /// </summary>
    /// <param name="rootEngine">A value, which indicates the root term of this property setting.</param>
    /// <param name="formulaItems">A value, which indicates the terms contained by <paramref name="rootEngine"/>.</param>
    internal JustifyContentProperty(CssTerm rootEngine, IList<CssTerm> formulaItems)
        : base(PropertyType.JustifyContent, rootEngine, formulaItems)
    { }

    /// <summary>
    /// Initializes a new instance of the 'JustifyContentProperty' class by using the <see cref="JustifyContent"/> instance.
    /// </summary>
    /// <param name="justifyContentValue">A value, which indicates the <see cref="JustifyContent"/> instance that want to be used to initialize.</param>
    internal JustifyContentProperty(JustifyContent justifyContentValue)
        : base(PropertyType.JustifyContent, justifyContentValue)
    { }

    /// <summary>
    /// Private so that an instance with no value set can only come from CreateDefault; outside code
    /// must supply terms or a JustifyContent value.
    /// </summary>
    private JustifyContentProperty()
    { }
    #endregion

    #region 'CssProperty'
    /// <summary>
    /// Gets a new instance with no value set.
    /// </summary>
    /// <returns>A new instance with no value set.</returns>
    protected override CssPropertyGeneric<CssValue<JustifyContent>> CreateDefault()
    {
        // A new object is made on every call, so the empty default returned here is never shared
        // between settings.
        return new JustifyContentProperty();
    }
    #endregion

    #region 'Factory'
    /// <summary>
    /// Returns an instance of 'JustifyContentProperty' class which value is 'FlexStart'.
    /// </summary>
    /// <returns>An instance of 'JustifyContentProperty' class which value is 'FlexStart'.</returns>
    public static JustifyContentProperty CreateFlexStart()
    {
        // Builds a new instance holding FlexStart on each call; no cached preset is kept, so
        // changing the result affects no other setting.
        return new JustifyContentProperty(JustifyContent.FlexStart);
    }
    #endregion
}
