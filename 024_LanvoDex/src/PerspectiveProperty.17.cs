using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Perspective.
/// </summary>
internal class PerspectiveProperty : PropertyBase<PerspectiveValue>
{
    #region Constructors

    /// <summary>
    /// Constructor with parse action.
    /// </summary>
    /// <param name="tokens">Tokens want to parse.</param>
    internal PerspectiveProperty(CssTerm term, IList<CssTerm> tokens)
        : base(PropertyType.Perspective, term, tokens)
    { }

    /// <summary>
    /// Constructor with value.
    /// </summary>
    /// <param name="value">Value of perspective.</param>
    internal PerspectiveProperty(PerspectiveValue value)
        : base(PropertyType.Perspective, value)
    { }

    private PerspectiveProperty() { }

    #endregion

    internal override PerspectiveValue ParseValue(IList<CssTerm> tokens)
    {
        spr3576 parser = new spr3576(ikh(), tokens);
        return new PerspectiveValue(parser.aanc());
    }

    protected override PropertyBase<PerspectiveValue> CreateProperty()
    {
        return new PerspectiveProperty();
    }

    /// <summary>
    /// Gets default value.
    /// </summary>
    public static PerspectiveProperty CreateDefault()
    {
        return new PerspectiveProperty(PerspectiveValue.ima());
    }
}
