/*
 * Converts TextEmphasisStyle values, eight members from None to Sesame, to and from text and
 * tokens. Format returns capitalised member names, and TryParse lowers its input so those names
 * parse back. TryParse looks the lowered text up in the static dictionary CharacterMaps.ᢊ, fills
 * that dictionary with small integer codes on first use, and then switches on the code. TryRead
 * instead switches directly on the token type.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;

internal class TextEmphasisStyleConverter : sprᴊ<global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle>
{
    /// <summary>
    /// Names have no hyphen or separator, so DoubleCircle formats as "DoubleCircle", which lowers
    /// to the "doublecircle" key that TryParse looks up. Values outside the eight members throw.
    /// </summary>
    public override string Format(global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle value)
    {
        global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle style = value;
        switch (style)
        {
            case global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.None:
                return "None";
            case global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Filled:
                return "Filled";
            case global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Open:
                return "Open";
            case global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Dot:
                return "Dot";
            case global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Circle:
                return "Circle";
            case global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.DoubleCircle:
                return "DoubleCircle";
            case global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Triangle:
                return "Triangle";
            case global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Sesame:
                return "Sesame";
            default:
                throw new ArgumentException("Invalid [TextEmphasisStyle] value.");
        }
    }

    /// <summary>
    /// For example, "Triangle" lowers to "triangle", the dictionary yields 7, and case 7 sets
    /// Triangle. A string missing from the dictionary, such as "double-circle", makes TryGetValue
    /// fail, and the method throws rather than returning false.
    /// </summary>
    public override bool TryParse(string value, out global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle result)
    {
        string text;
        if ((text = value.ToLower()) != null)
        {
            int num;
            // The dictionary is built once and stored in the static field, so later calls from any
            // converter instance reuse it. The capacity of 8 matches the eight entries added.
            if (CharacterMaps.ᢊ == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
                // The codes follow the alphabetical order of the keys, from circle as 0 to
                // triangle as 7. Each code must equal the case label below that returns the
                // matching member; changing one without the other maps a keyword to the wrong
                // style.
                dictionary.Add("none", 4);
                dictionary.Add("filled", 3);
                dictionary.Add("open", 5);
                dictionary.Add("dot", 1);
                dictionary.Add("circle", 0);
                dictionary.Add("doublecircle", 2);
                dictionary.Add("triangle", 7);
                dictionary.Add("sesame", 6);
                CharacterMaps.ᢊ = dictionary;
            }
            if (CharacterMaps.ᢊ.TryGetValue(text, out num))
            {
                // Every code stored in the dictionary above has a matching case here, so a lookup
                // of any of those keys returns a member.
                switch (num)
                {
                    case 0:
                        result = global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Circle;
                        return true;
                    case 1:
                        result = global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Dot;
                        return true;
                    case 2:
                        result = global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.DoubleCircle;
                        return true;
                    case 3:
                        result = global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Filled;
                        return true;
                    case 4:
                        result = global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.None;
                        return true;
                    case 5:
                        result = global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Open;
                        return true;
                    case 6:
                        result = global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Sesame;
                        return true;
                    case 7:
                        result = global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Triangle;
                        return true;
                }
            }
        }
        throw new ArgumentException("Invalid [TextEmphasisStyle] value.");
    }

    /// <summary>
    /// Each of the eight members has its own keyword token type. Any other token gives false with
    /// result None, which is also a real member, so callers must rely on the return value.
    /// </summary>
    public override bool TryRead(TokenReader reader, out global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle result)
    {
        TokenType tokenType = reader.ᜅ();
        switch (tokenType)
        {
            case TokenType.KeywordNone:
                result = global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.None;
                return true;
            case TokenType.KeywordCircle:
                result = global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Circle;
                return true;
            case TokenType.KeywordDoubleCircle:
                result = global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.DoubleCircle;
                return true;
            case TokenType.KeywordFilled:
                result = global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Filled;
                return true;
            case TokenType.KeywordOpen:
                result = global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Open;
                return true;
            case TokenType.KeywordSesame:
                result = global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Sesame;
                return true;
            case TokenType.KeywordTriangle:
                result = global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Triangle;
                return true;
            case TokenType.KeywordDot:
                result = global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Dot;
                return true;
        }
        result = global::LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.None;
        return false;
    }
}
