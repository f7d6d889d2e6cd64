/*
 * Converts CSS keyword values between text, tokens and enums for two properties: word wrapping and
 * target names. Each converter has three paths that must agree: TryParse matches lower-cased text,
 * TryRead matches the token type the reader is currently on, and ToText writes the same keyword
 * spellings back out. Because the spellings match, text written by ToText parses back to the same
 * value.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class WordWrapParser : CssValueConverter<WordWrap>
{
    public override bool TryParse(string value, out WordWrap result)
    {
        // Lower-casing makes the match case-insensitive, so "Break-Word" becomes "break-word" and
        // yields BreakWord.
        switch (value.ToLower())
        {
            case "normal":
                result = WordWrap.Normal;
                return true;
            case "break-word":
                result = WordWrap.BreakWord;
                return true;
            default:
                throw new ArgumentException();
        }
    }


    public override bool TryRead(CssTokenReader tokenList, out WordWrap result)
    {
        // Only the current token's type is inspected; nothing in this method moves the reader
        // forward.
        switch (tokenList.CurrentType())
        {
            case TokenType.KeywordNormal:
                result = WordWrap.Normal;
                return true;
            case TokenType.KeywordBreakWord:
                result = WordWrap.BreakWord;
                return true;
            // An out parameter must be assigned on every path, so the false result still carries
            // Normal, which the caller should not use.
            default: result = WordWrap.Normal;
                return false;
        }
    }

    public override string ToText(WordWrap value)
    {
        switch (value)
        {
            case WordWrap.Normal:
                return "normal";
            case WordWrap.BreakWord:
                return "break-word";
            // A value outside the two named members, such as an integer cast to WordWrap, has no
            // keyword and throws.
            default:
                throw new ArgumentException();
        }
    }
}

internal class TargetNameParser : CssValueConverter<TargetName>
{
    public override bool TryParse(string value, out TargetName result)
    {
        // The same lower-casing applies here, so "MODAL" yields Modal.
        switch (value.ToLower())
        {
            case "current":
                result = TargetName.Current;
                return true;
            case "root":
                result = TargetName.Root;
                return true;
            case "parent":
                result = TargetName.Parent;
                return true;
            case "new":
                result = TargetName.New;
                return true;
            case "modal":
                result = TargetName.Modal;
                return true;
            default:
                throw new ArgumentException();
        }
    }


    public override bool TryRead(CssTokenReader tokenList, out TargetName result)
    {
        switch (tokenList.CurrentType())
        {
            case TokenType.KeywordCurrent:
                result = TargetName.Current;
                return true;
            case TokenType.KeywordRoot:
                result = TargetName.Root;
                return true;
            case TokenType.KeywordParent:
                result = TargetName.Parent;
                return true;
            case TokenType.KeywordNew:
                result = TargetName.New;
                return true;
            case TokenType.KeywordModal:
                result = TargetName.Modal;
                return true;
            // Current is only a placeholder to satisfy the out parameter; the false return marks
            // the token as unrecognised.
            default: result = TargetName.Current;
                return false;
        }
    }

    /// <summary>
    /// Each keyword written here matches a case in TryParse, so every named member round-trips
    /// through text.
    /// </summary>
    public override string ToText(TargetName value)
    {
        switch (value)
        {
            case TargetName.Current:
                return "current";
            case TargetName.Root:
                return "root";
            case TargetName.Parent:
                return "parent";
            case TargetName.New:
                return "new";
            case TargetName.Modal:
                return "modal";
            default:
                throw new ArgumentException();
        }
    }
}
