/*
 * Converts between RepeatType and the keywords repeat, repeat-x, repeat-y and no-repeat in three
 * directions: enum to text, token type to enum, and text to enum.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class RepeatTypeConverter : ConverterBase<RepeatType>
{
    #region ConverterBase Members

    /// <summary>
    /// Each of the four members maps to its hyphenated keyword. Any other value, such as an
    /// undefined integer cast to RepeatType, throws ArgumentException.
    /// </summary>
    public override string __n5feceb66ffc86f38d952786c(RepeatType value)
    {
        switch (value)
        {
            case RepeatType.RepeatX:
                return "repeat-x";
            case RepeatType.RepeatY:
                return "repeat-y";
            case RepeatType.Repeat:
                return "repeat";
            case RepeatType.NoRepeat:
                return "no-repeat";
            default:
                throw new ArgumentException("value");
        }
    }

    /// <summary>
    /// Matches on the token type from wid(), not on the token text. An unrecognised token sets
    /// RepeatX only so the out parameter is assigned and returns false, so symbol must not be used
    /// then.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(CssToken token, out RepeatType symbol)
    {
        switch (token.wid())
        {
            case TokenType.KeywordRepeat:
                {
                    symbol = RepeatType.Repeat;
                }
                break;
            case TokenType.KeywordRepeatX:
                {
                    symbol = RepeatType.RepeatX;
                }
                break;
            case TokenType.KeywordRepeatY:
                {
                    symbol = RepeatType.RepeatY;
                }
                break;
            case TokenType.KeywordNoRepeat:
                {
                    symbol = RepeatType.NoRepeat;
                }
                break;
            default:
                {
                    symbol = RepeatType.RepeatX;
                    return false;
                }
        }

        return true;
    }

    /// <summary>
    /// Lowercases first, so "Repeat-X" matches "repeat-x". Unlike the token overload, an unknown
    /// word throws ArgumentException instead of returning false, so whenever this returns, it
    /// returns true.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(string value, out RepeatType symbol)
    {
        switch (value.ToLower())
        {
            case "repeat":
                {
                    symbol = RepeatType.Repeat;
                }
                break;
            case "repeat-x":
                {
                    symbol = RepeatType.RepeatX;
                }
                break;
            case "repeat-y":
                {
                    symbol = RepeatType.RepeatY;
                }
                break;
            case "no-repeat":
                {
                    symbol = RepeatType.NoRepeat;
                }
                break;
            default:
                throw new ArgumentException("token");
        }

        return true;
    }

    #endregion

}
