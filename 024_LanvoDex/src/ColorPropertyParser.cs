using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;

class ColorPropertyParser : TypedProperty<ColorValue5>
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ColorPropertyParser"/> class.
    /// </summary>
    /// <param name="importance">The importance.</param>
    /// <param name="tokens">The tokens.</param>
    internal ColorPropertyParser(
        TokenReader importance,
        IList<TokenReader> tokens )
        : base(
            PropertyType.Color,
            importance,
            tokens )
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ColorPropertyParser" /> class.
    /// </summary>
    /// <param name="value">The value.</param>
    internal ColorPropertyParser(
        ColorData value )
        : base(
            PropertyType.Color,
            new ColorValue5( TokenReader.Empty(), value ) )
    {
    }

    /// <summary>
    /// Prevents a default instance of the <see cref="ColorPropertyParser"/> class from being created.
    /// </summary>
    private ColorPropertyParser()
    {
    }

    #endregion
    #region Methods

    /// <summary>
    /// Parses the tokens
    /// </summary>
    /// <param name="tokens">The tokens.</param>
    /// <returns></returns>
    internal override ColorValue5 Header(IList<TokenReader> tokens)
    {
        var list = new ValueParser2(GetImportance(), tokens);
        list.Parse();

        ColorData border;
        if (new ColorResolver().TryResolve(list.GetValueToken(), out border) == false)
        {
            throw new CssParseException(list.GetValueToken());
        }

        base.SetImportance(list.GetImportanceToken());
        return new ColorValue5(list.GetValueToken(), border);
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Gets the clone without value.
    /// </summary>
    /// <returns></returns>
    protected override TypedProperty<ColorValue5> CreateEmpty()
  {
     return new ColorPropertyParser();
    }

    #endregion

    #region Fields

    /// <summary>
    /// Gets a new instance whose colour is black.
    /// </summary>
    public static ColorPropertyParser CreateBlack()
    {
        return new ColorPropertyParser(new ColorData(Color.Black));
    }
    #endregion
}
