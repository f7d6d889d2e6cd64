/*
 * Holds a parsed border-left-color value as a gn, which can be built from tokens, a Color or a
 * sprᾰ. TypedValue reads one token through spr᫃, converts it with sprᰙ and wraps the result
 * together with that token. CreateInstance gives the base class empty copies.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// Border-Left-Color property.
/// </summary>
internal class BorderLeftColorProperty : TypedStyleProperty<gn>
{
    #region Constructors

    internal BorderLeftColorProperty(TokenReader source, IList<TokenReader> tokens)
        : base(PropertyType.BorderLeftColor, source, tokens)
    {
    }

    internal BorderLeftColorProperty(Color color)
        : base(PropertyType.BorderLeftColor, new gn(TokenReader.ᜀ(), color))
    {
    }

    internal BorderLeftColorProperty(sprᾰ p)
        : base(PropertyType.BorderLeftColor, new gn(TokenReader.ᜀ(), p))
    {
    }

    private BorderLeftColorProperty()
    {
    }

    #endregion

    #region Public Methods

    internal override gn TypedValue(IList<TokenReader> A_0)
    {
        spr᫃ a = new spr᫃(ᜊ(), A_0);
        a.ᜀ();

        var near = a.ᜂ();
        sprᾰ p;

        // If sprᰙ cannot convert the token, parsing stops with a CssParseException that names that
        // token.
        if (!new sprᰙ().ᜀ(near, out p))
        {
            throw new CssParseException(near);
        }

        // This step runs only after a successful conversion, so a rejected token never reaches ᜀ.
        ᜀ(a.ᜁ());

        return new gn(near, p);
    }

    #endregion

    #region Private Methods

    protected override TypedStyleProperty<gn> CreateInstance()
    {
        return new BorderLeftColorProperty();
    }

    #endregion

    internal static BorderLeftColorProperty CreateDefault()
    {
        return new BorderLeftColorProperty(new sprᾰ());
    }
}
