/*
 * Holds a CSS background position as a horizontal and a vertical length. It is built either from
 * one or two parsed tokens or as a 0% 0% default. The token constructor passes each token to
 * ParseToken and shares a State value with it by reference, so the second token knows which axis
 * the first one set. When only one token is given, the axis it did not set becomes 50%.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;

internal partial class CssBackgroundPositionProperty : CssValueNode
{
    /// <summary>
    /// Example: "top" sets vertical to 0% with state Vertical, so horizontal becomes 50%. For "10px
    /// 20px", horizontal is 10px and then vertical is 20px. Tokens after the second are never read.
    /// </summary>
    internal CssBackgroundPositionProperty(IList<CssToken> tokens) : base(CssToken.CreateEmpty())
    {
        IEnumerator<CssToken> enumerator = tokens.GetEnumerator();
        State undefined = State.Undefined;
        // The result of this first MoveNext is not checked, so at least one token is expected.
        enumerator.MoveNext();
        this.ParseToken(enumerator.Current, ref undefined);
        if (!enumerator.MoveNext())
        {
            // "center" leaves the state Undefined and so takes the else branch, where both axes
            // are already 50%.
            if (undefined == State.Horizontal)
            {
                this.vertical = new CssLength(50f, CssUnitType.Percent);
            }
            else
            {
                this.horizontal = new CssLength(50f, CssUnitType.Percent);
            }
        }
        else
        {
            this.ParseToken(enumerator.Current, ref undefined);
        }
    }

    internal CssBackgroundPositionProperty() : base(CssToken.CreateEmpty())
    {
        this.horizontal = this.vertical = new CssLength(0f, CssUnitType.Percent);
    }

    /// <summary>
    /// A keyword sets its own axis, and center sets both. Any other token is parsed as a length: it
    /// goes to horizontal while no axis has been set, otherwise to vertical. Example: "center 10px"
    /// resets the state to Undefined, so 10px becomes horizontal and vertical stays 50%.
    /// </summary>
    private void ParseToken(CssToken token, ref State state)
    {
        switch (token.Type())
        {
            case TokenType.KeywordLeft:
                this.horizontal = new CssLength(0f, CssUnitType.Percent);
                state = State.Horizontal;
                break;

            case TokenType.KeywordCenter:
                this.horizontal = new CssLength(50f, CssUnitType.Percent);
                this.vertical = new CssLength(50f, CssUnitType.Percent);
                state = State.Undefined;
                break;

            case TokenType.KeywordRight:
                this.horizontal = new CssLength(100f, CssUnitType.Percent);
                state = State.Horizontal;
                break;

            case TokenType.KeywordTop:
                this.vertical = new CssLength(0f, CssUnitType.Percent);
                state = State.Vertical;
                break;

            case TokenType.KeywordBottom:
                this.vertical = new CssLength(100f, CssUnitType.Percent);
                state = State.Vertical;
                break;

            default:
                if (state == State.Undefined)
                {
                    this.horizontal = CssLength.FromValue(new CssLengthParser(true).Parse(token));
                    state = State.Horizontal;
                }
                else
                {
                    this.vertical = CssLength.FromValue(new CssLengthParser(true).Parse(token));
                    state = State.Vertical;
                }
                break;
        }
    }

    protected override string ToString()
    {
        return string.Format(LanvoDex.Actions.PdfNamedAction.Decrypt("聻銕鏗鍙鏯鷱䟲䳴弶痸胺粼", 0x10), this.horizontal, this.vertical);
    }

    public static CssBackgroundPositionProperty CreateDefaultBackgroundPosition()
    {
        return new CssBackgroundPositionProperty();
    }

    public CssLength HorizontalPosition()
    {
        return this.horizontal;
    }

    public CssLength VerticalPosition()
    {
        return this.vertical;
    }
}
