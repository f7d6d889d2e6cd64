/*
 * Parses the target property into a list of target values by classifying each token on its own.
 * Position keywords become TargetPositionValue; window, tab and none become TargetNewValue; a
 * string or the parent, new, modal, current and root keywords become TargetNameValue. Each value
 * wraps a one-token array together with the property's source token. CreateDefault supplies one
 * default of each kind, and CreateInstance gives the prototype a blank copy.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

#region TargetParser

internal class TargetParser : AnimationPropertyBase
{
    #region constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="TargetParser"/> class.
    /// </summary>
    /// <param name="source">The source token.</param>
    /// <param name="values">The css values.</param>
    internal TargetParser(CssTokenReader source, IList<CssTokenReader> values) : base(PropertyType.Target, source, values)
    {
    }

    /// <summary>
    /// Prevents a default instance of the <see cref="TargetParser"/> class from being created.
    /// </summary>
    private TargetParser()
    {
    }
    #endregion


    /// <summary>
    /// Appends to the list it was given and returns that same list. Order follows the tokens, and
    /// neither duplicates nor the number of values are checked, so above above gives two position
    /// values.
    /// </summary>
    protected override PropertyList2 ParseValues(IList<CssTokenReader> values, PropertyList2 list)
    {
        foreach (CssTokenReader value in values)
        {
            switch (value.GetTokenType())
            {
                case TokenType.KeywordAbove:
                case TokenType.KeywordBehind:
                case TokenType.KeywordFront:
                case TokenType.KeywordBack:
                    list.Add(new TargetPositionValue(GetSource(), new CssTokenReader[] { value }));
                    break;
                case TokenType.KeywordWindow:
                case TokenType.KeywordTab:
                case TokenType.KeywordNone:
                    list.Add(new TargetNewValue(GetSource(), new CssTokenReader[] { value }));
                    break;
                case TokenType.String:
                case TokenType.KeywordParent:
                case TokenType.KeywordNew:
                case TokenType.KeywordModal:
                case TokenType.KeywordCurrent:
                case TokenType.KeywordRoot:
                    list.Add(new TargetNameValue(GetSource(), new CssTokenReader[] { value }));
                    break;
                // An unknown token throws at once, after any earlier tokens have already been
                // added to the list.
                default:
                    throw new UrlParseException(value);
            }
        }

        return list;
    }

    protected override PropertyList2 CreateDefault()
    {
        // The defaults are listed as name, new, then position.
        return new PropertyList2 { TargetNameValue.Default(), TargetNewValue.Default(), TargetPositionValue.Default() };
    }

    protected override TypedCssProperty<CssNode> CreateInstance()
    {
        return new TargetParser();
    }
}

#endregion
