/*
 * Holds word-wrap as a CssStructValue over the WordWrap enum, built from tokens or from a value.
 * DefaultWordWrap returns a new Normal instance on every read.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class WordWrapProperty : CssStructValue<WordWrap>
{
    internal WordWrapProperty(Token reader, IList<Token> tokens)
        : base (PropertyType.WordWrap, reader, tokens)
    {
    }

    internal WordWrapProperty(WordWrap value)
        : base (PropertyType.WordWrap, value)
    {
    }

    WordWrapProperty()
    {
    }

    protected override CssPropertyValue<StructValue<WordWrap>> CreateInstance()
    {
        return new WordWrapProperty();
    }

    public static WordWrapProperty DefaultWordWrap
    {
        get
        {
            return new WordWrapProperty(WordWrap.Normal);
        }
    }
}
