using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Setting of 'ruby-position'.
/// </summary>
internal class RubyPositionProperty : CssProperty<RubyPosition>
{
    #region 'Constructors'
    /// <summary>
    /// Initializes a new instance of the 'RubyPositionProperty' class by using the specified terms.
    /// </summary>
    /// <param name="rootEngine">A value, which indicates the root term of this property setting.</param>
    /// <param name="formulaItems">A value, which indicates the terms contained by <paramref name="rootEngine"/>.</param>
    internal RubyPositionProperty(CssTerm rootEngine, IList<CssTerm> formulaItems)
        : base(PropertyType.RubyPosition, rootEngine, formulaItems)
    { }

    /// <summary>
    /// Initializes a new instance of the 'RubyPositionProperty' class by using the <see cref="RubyPosition"/> instance.
    /// </summary>
    /// <param name="rubyPositionValue">A value, which indicates the <see cref="RubyPosition"/> instance that want to be used to initialize.</param>
    internal RubyPositionProperty(RubyPosition rubyPositionValue)
        : base(PropertyType.RubyPosition, rubyPositionValue)
    { }

    /// <summary>
    /// Private so that only the class itself can make an instance without a value; used by
    /// CreateDefault to give an empty setting.
    /// </summary>
    private RubyPositionProperty()
    { }
    #endregion

    #region 'CssProperty'
    /// <summary>
    /// Gets a new instance with no value set.
    /// </summary>
    /// <returns>A new instance with no value set.</returns>
    protected override CssPropertyGeneric<CssValue<RubyPosition>> CreateDefault()
    {
        // Returns a fresh instance on each call, so a caller can set a value on the result without
        // changing any other default.
        return new RubyPositionProperty();
    }
    #endregion

    #region 'Factory'
    /// <summary>
    /// Returns an instance of 'RubyPositionProperty' class which value is 'Before'.
    /// </summary>
    /// <returns>An instance of 'RubyPositionProperty' class which value is 'Before'.</returns>
    public static RubyPositionProperty CreateBefore()
    {
        // Each call builds a new instance holding Before, so callers never share one preset
        // object.
        return new RubyPositionProperty(RubyPosition.Before);
    }
    #endregion
}
