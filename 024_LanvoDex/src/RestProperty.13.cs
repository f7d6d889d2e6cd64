/*
 * Expands the rest shorthand into an spr4761 part and an spr5295 part. With one term, that term
 * feeds both parts. With two terms, the first goes to spr4761 and the second to spr5295.
 * CreateDefaultValues builds the same two parts from their own defaults.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Parses the rest value.
/// </summary>
internal class RestProperty : AnimationPropertyBase
{
    /// <summary>
    /// Constructor with parse action.
    /// </summary>
    /// <param name="tokens">Tokens to deal with.</param>
    internal RestProperty(CssTerm term, IList<CssTerm> tokens)
        : base(PropertyType.Rest, term, tokens)
    {

    }

    /// <summary>
    /// Default constructor.
    /// </summary>
    private RestProperty() { }

    protected override AnimationPartList ExpandValues(IList<CssTerm> tokens, AnimationPartList parts)
    {
        // An empty value is reported against the property through ikh().
        if (tokens.Count == 0)
        {
            throw new CssValueException(ikh());
        }
        else if (tokens.Count == 1)
        {
            parts.Add(new spr4761(ikh(), new CssTerm[] { tokens[0] }));
            parts.Add(new spr5295(ikh(), new CssTerm[] { tokens[0] }));
        }
        else if (tokens.Count == 2)
        {
            parts.Add(new spr4761(ikh(), new CssTerm[] { tokens[0] }));
            parts.Add(new spr5295(ikh(), new CssTerm[] { tokens[1] }));
        }
        else
        {
            // Three or more terms are rejected, and the exception names the third term as the
            // first one that does not fit.
            throw new CssValueException(tokens[2]);
        }
        return parts;
    }

    protected override AnimationPartList CreateDefaultValues()
    {
        AnimationPartList arrayList = new AnimationPartList();
        arrayList.Add(spr4761.ikv());
        arrayList.Add(spr5295.ahfq());
        return arrayList;
    }

    protected override PropertyBase<AnimationValue> CreateProperty()
    {
        return new RestProperty();
    }
}
