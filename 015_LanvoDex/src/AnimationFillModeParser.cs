/*
 * Converts the animation-fill-mode keywords none, forwards, backwards and both to and from
 * Model.AnimationFillMode. It follows the same three paths as the other Definition subclasses:
 * lowercased text, enum to keyword, and current token type.
 */
using System;

using LanvoDex.Xmp;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Property;
using Model = LanvoDex.General.Paper.Css.Model;

class AnimationFillModeParser : Definition<Model.AnimationFillMode>
{
	#region MyRegion
	public override bool TryParse(string text, out Model.AnimationFillMode value)
    {
        // Input is lowercased before comparison, so mixed-case text can match only keyword
        // constants written in lower case, and a null text throws here.
        switch (text.ToLower())
        {
            case Keywords.None:
                value = Model.AnimationFillMode.None;
                return true;

            case Keywords.Forwards:
                value = Model.AnimationFillMode.Forwards;
                return true;

            case Keywords.Backwards:
                value = Model.AnimationFillMode.Backwards;
                return true;

            case Keywords.Both:
                value = Model.AnimationFillMode.Both;
                return true;
        }

        // This path has no false return: any other string throws ArgumentException with the text
        // as its message.
        throw new ArgumentException(text);
    }

    public override string Format(Model.AnimationFillMode value)
    {
        switch (value)
        {
            case Model.AnimationFillMode.None:
                return Keywords.None;

            case Model.AnimationFillMode.Forwards:
                return Keywords.Forwards;

            case Model.AnimationFillMode.Backwards:
                return Keywords.Backwards;

            case Model.AnimationFillMode.Both:
                return Keywords.Both;
        }

        // Only values outside the four declared members reach this throw.
        throw new ArgumentException(value.ToString());
    }

    public override bool TryParse(TokenReader tokens, out Model.AnimationFillMode result)
    {
        // The reader's position stays the same whether or not a keyword token matches.
        switch (tokens.CurrentType())
        {
            case TokenType.KeywordNone:
                result = Model.AnimationFillMode.None;
                return true;

            case TokenType.KeywordForwards:
                result = Model.AnimationFillMode.Forwards;
                return true;

            case TokenType.KeywordBackwards:
                result = Model.AnimationFillMode.Backwards;
                return true;

            case TokenType.KeywordBoth:
                result = Model.AnimationFillMode.Both;
                return true;
        }

        // None doubles as the failure placeholder, so a caller must check the return value to tell
        // a real none from no match.
        result = Model.AnimationFillMode.None;
        return false;
    } 
	#endregion
}
