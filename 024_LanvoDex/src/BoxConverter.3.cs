/*
 * Converts the Box enum to and from its CSS keyword text and its keyword token types. Format
 * throws ArgumentException for any value outside the three members. The string Match lowercases
 * its input first, so "Border-Box" and "border-box" both give BorderBox, and it throws
 * ArgumentException for any other text.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/**
  border-box : The box edge of the box's border.
  padding-box : The box edge of the box's padding.
  content-box : The box edge of the box's content.
  */
internal class BoxConverter : EnumConverter<Box>
{
    public override string Format(Box value)
    {
        switch (value)
        {
            case Box.BorderBox:
                return "border-box";
            case Box.PaddingBox:
                return "padding-box";
            case Box.ContentBox:
                return "content-box";
            default:
                throw new ArgumentException();
        }
    }

    public override bool Match(string value, out Box result)
    {
        // ToLower uses the current culture, so the input is compared after lowercasing under that
        // culture's rules.
        switch (value.ToLower())
        {
            case "border-box":
                result = Box.BorderBox;
                return true;
            case "padding-box":
                result = Box.PaddingBox;
                return true;
            case "content-box":
                result = Box.ContentBox;
                return true;
            default:
                throw new ArgumentException("");
        }
    }

    public override bool Match(CssToken token, out Box result)
    {
        TokenType tokenType = token.Type();
        switch (tokenType)
        {
            case TokenType.KeywordBorderBox:
                result = Box.BorderBox;
                return true;
            case TokenType.KeywordPaddingBox:
                result = Box.PaddingBox;
                return true;
            case TokenType.KeywordContentBox:
                result = Box.ContentBox;
                return true;
            // An unmatched token returns false, and result is set to BorderBox only because an out
            // parameter must be assigned.
            default:
                result = Box.BorderBox;
                return false;
        }
    }
}
