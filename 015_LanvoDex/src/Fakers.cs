using System;
using System.Collections.Generic;

using TagAttributeMap = System.Collections.Generic.IDictionary<string, System.Collections.Generic.IEnumerable<
    System.Collections.Generic.KeyValuePair<string, string>>>;
using AttributeValueMap = System.Collections.Generic.IDictionary<System.Collections.Generic.KeyValuePair<string, string>,
    System.Collections.Generic.IEnumerable<
        System.Collections.Generic.KeyValuePair<string, string>>>;

using FilterOptions = LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions;

partial class NodeCollection : NodeListBase, System.IDisposable
{
    public NodeCollection(DomNode node)
    {
        rootNode = node;
        query = null;
    }

    public NodeCollection(DomNode node, string tagName)
    {
        rootNode = node;
        query = new SelectorQuery(tagName.ToUpper(), node.GetEngine().GetTracer().Add(Constants.ElementProperty.QueryKey()));
    }

    public NodeCollection(DomNode node, string tagName,
        System.Collections.Generic.IEnumerable<
            System.Collections.Generic.KeyValuePair<string, string>> attributes, FilterOptions options)
    {
        rootNode = node;
        query = new FilteredSelectorQuery(tagName.ToUpper(), attributes, options, node.GetEngine().GetTracer().Add(Constants.ElementProperty.FilterKey()));
    }

    public NodeCollection(DomNode node, System.Collections.Generic.IEnumerable<string> tagNames)
    {
        rootNode = node;
        query = new SelectorQuery(tagNames, node.GetEngine().GetTracer().Add(Constants.ElementProperty.QueryKey()));
    }

    public NodeCollection(DomNode node, TagAttributeMap filters, FilterOptions options)
    {
        rootNode = node;
        query = new FilteredSelectorQuery(filters, options, node.GetEngine().GetTracer().Add(Constants.ElementProperty.QueryKey()));
    }

    public NodeCollection(DomNode node, string name, string value)
    {
        rootNode = node;
        query = new SelectorQuery(name, value, node.GetEngine().GetTracer().Add(Constants.ElementProperty.FilterKey()));
    }

    public NodeCollection(DomNode node, string name, string value, 
        System.Collections.Generic.IEnumerable<
            System.Collections.Generic.KeyValuePair<string, string>> attributes, FilterOptions options)
    {
        rootNode = node;
        query = new FilteredSelectorQuery(name, value, attributes, options, node.GetEngine().GetTracer().Add(Constants.ElementProperty.QueryKey()));
    }

    public NodeCollection(DomNode node, System.Collections.Generic.IEnumerable<
             System.Collections.Generic.KeyValuePair<string, string>> attributes)
    {
        rootNode = node;
        query = new SelectorQuery(attributes, node.GetEngine().GetTracer().Add(Constants.ElementProperty.QueryKey()));
    }

    public NodeCollection(DomNode node, AttributeValueMap filters, FilterOptions options)
    {
        rootNode = node;
        query = new FilteredSelectorQuery(filters, options, node.GetEngine().GetTracer().Add(Constants.ElementProperty.FilterKey()));
    }

    #region NodeListBase Members

    /// <summary>
    /// Gets the item at the specified index.
    /// </summary>
    public override DomNode this[int index]
    {
        get
        {
            if (index < 0) return null;
            if (index > Count) return null;
            using (NodeReader reader = ((SelectorEngine)rootNode.GetEngine()).Select(rootNode, 1, query, false))
            {
                DomNode node = reader.ReadNext();
                while (index-- != 0)
                {
                    node = reader.ReadNext();
                }
                return node;
            }
        }
    }

    /// <summary>
    /// Gets the number of nodes in the collection.
    /// </summary>
    public override int Count
    {
        get
        {
            int count = 0;
            using (NodeReader reader = ((SelectorEngine)rootNode.GetEngine()).Select(rootNode, 1, query, false))
            {
                while (reader.ReadNext() != null)
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Provides a basic iterator that can be used to visit the collection like an array.
    /// </summary>
    public override System.Collections.Generic.IEnumerator<DomNode> GetEnumerator()
    {
        NodeReader matches = ((SelectorEngine)rootNode.GetEngine()).Select(rootNode, 1, query, false);
        return new NodeEnumerator(matches);
    }

    #endregion

    #region IDisposable Members

    public void Dispose()
    {
        rootNode = null;
        query = null;
    }

    #endregion
}

#if LANVODEX_CSS_WORD_GROUP
partial class OrientationValidator : CssPropertyParser, IAspectMatcher
{
    public OrientationValidator(TokenReader property, TokenReader value)
        : base(property, value)
    {
        expectedOrientation = CssEnumRegistry.GetConverter<LanvoDex.General.Paper.Css.Orientation>().Parse(value.CurrentText());
    }

    /// <summary>
    /// Returns true if this rule applies to the passed element.
    /// </summary>
    /// <param name="value"></param>
    public override bool IsMatch(CssValue value)
    {
        return expectedOrientation == value.GetOrientation();
    }
}
#endif

#if LANVODEX_015_CSSVALUECONVERTER_COPIES
// Out: the compiled TextEmphasisStyleConverter is 015 TextEmphasisStyleConverter.cs (ValueParser2<T>, the registry's converter base); this copy is on CssValueConverter<T>, held by no folder.
class TextEmphasisStyleConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.TextEmphasisStyle>
{
    #region CSSValueConverter<TextEmphasisStyle> Members

    /// <summary>
    /// Serializes a value into a string.
    /// </summary>
    /// <param name="value">The value to serialize.</param>
    public override string ToText(LanvoDex.General.Paper.Css.Model.TextEmphasisStyle value)
    {
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.None:
                return Constants.OptionValue.NONE;
            case LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Filled:
                return Constants.OptionValue.FILLED;
            case LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Open:
                return Constants.OptionValue.OPEN;
            case LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Dot:
                return Constants.OptionValue.DOT;
            case LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Circle:
                return Constants.OptionValue.CIRCLE;
            case LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.DoubleCircle:
                return Constants.OptionValue.DOUBLE_CIRCLE;
            case LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Triangle:
                return Constants.OptionValue.TRIANGLE;
            case LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Sesame:
                return Constants.OptionValue.SESAME;
        }
        throw new System.ArgumentException(Constants.TypeName.TextEmphasisStyle);
    }

    /// <summary>
    /// Parses a string and returns the converted value.
    /// </summary>
    /// <param name="value">The input string to parse.</param>
    /// <param name="result">The value..</param>
    public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.TextEmphasisStyle result)
    {
        string input;
        if ((input = value.ToLower()) != null)
        {
            if (CssKeywordCache.dictionary == null)
            {
                System.Collections.Generic.Dictionary<string, int> dictionary =
                    new System.Collections.Generic.Dictionary<string, int>(8);
                dictionary.Add("none", 0);
                dictionary.Add("filled", 1);
                dictionary.Add("open", 2);
                dictionary.Add("dot", 3);
                dictionary.Add("circle", 4);
                dictionary.Add("double-circle", 5);
                dictionary.Add("triangle", 6);
                dictionary.Add("sesame", 7);
                CssKeywordCache.dictionary = dictionary;
            }
            int num;
            if (CssKeywordCache.dictionary.TryGetValue(input, out num))
            {
                switch (num)
                {
                    case 0:
                        result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.None;
                        return true;
                    case 1:
                        result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Filled;
                        return true;
                    case 2:
                        result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Open;
                        return true;
                    case 3:
                        result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Dot;
                        return true;
                    case 4:
                        result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Circle;
                        return true;
                    case 5:
                        result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.DoubleCircle;
                        return true;
                    case 6:
                        result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Triangle;
                        return true;
                    case 7:
                        result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Sesame;
                        return true;
                }
            }
        }
        throw new System.ArgumentException(Constants.TypeName.TextEmphasisStyle);
    }

    /// <summary>
    /// Parses a token and returns the converted value.
    /// </summary>
    /// <param name="token">The input token to parse.</param>
    /// <param name="result">The value..</param>
    public override bool TryParse(TokenReader token, out LanvoDex.General.Paper.Css.Model.TextEmphasisStyle result)
    {
        switch (token.CurrentType())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.None;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFilled:
                result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Filled;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOpen:
                result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Open;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDot:
                result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Dot;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCircle:
                result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Circle;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDoubleCircle:
                result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.DoubleCircle;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTriangle:
                result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Triangle;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSesame:
                result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Sesame;
                return true;
        }
        result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.None;
        return false;
    }

    #endregion

    public TextEmphasisStyleConverter()
    {
    }
}
#endif

#if LANVODEX_015_CSSVALUECONVERTER_COPIES
// Out: the compiled SpeakHeaderConverter is 015 SpeakHeaderConverter.cs (ValueParser2<T>, the registry's converter base); this copy is on CssValueConverter<T>, held by no folder.
class SpeakHeaderConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.SpeakHeader>
{
    #region CSSValueConverter<SpeakHeader> Members

    /// <summary>
    /// Serializes a value into a string.
    /// </summary>
    /// <param name="value">The value to serialize.</param>
    public override string ToText(LanvoDex.General.Paper.Css.Model.SpeakHeader value)
    {
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.SpeakHeader.Always:
                return Constants.OptionValue.ALWAYS;
            case LanvoDex.General.Paper.Css.Model.SpeakHeader.Once:
                return Constants.OptionValue.ONCE;
        }
        throw new System.ArgumentException(Constants.TypeName.SpeakHeader);
    }

    /// <summary>
    /// Parses a string and returns the converted value.
    /// </summary>
    /// <param name="value">The input string to parse.</param>
    /// <param name="result">The value..</param>
    public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.SpeakHeader result)
    {
        string input;
        if ((input = value.ToLower()) != null)
        {
            if (input == Constants.OptionValue.ONCE)
            {
                result = LanvoDex.General.Paper.Css.Model.SpeakHeader.Once;
                return true;
            }
            if (input == Constants.OptionValue.ALWAYS)
            {
                result = LanvoDex.General.Paper.Css.Model.SpeakHeader.Always;
                return true;
            }
        }
        throw new System.ArgumentException(Constants.TypeName.SpeakHeader);
    }

    /// <summary>
    /// Parses a token and returns the converted value.
    /// </summary>
    /// <param name="token">The input token to parse.</param>
    /// <param name="result">The value..</param>
    public override bool TryParse(TokenReader token, out LanvoDex.General.Paper.Css.Model.SpeakHeader result)
    {
        switch (token.CurrentType())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOnce:
                result = LanvoDex.General.Paper.Css.Model.SpeakHeader.Once;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlways:
                result = LanvoDex.General.Paper.Css.Model.SpeakHeader.Always;
                return true;
        }
        result = LanvoDex.General.Paper.Css.Model.SpeakHeader.Once;
        return false;
    }

    #endregion

    public SpeakHeaderConverter()
    {
    }
}
#endif

#if LANVODEX_015_CSSVALUECONVERTER_COPIES
// Out: the compiled RubyOverhangConverter is 015 RubyOverhangConverter.cs (ValueParser2<T>, the registry's converter base); this copy is on CssValueConverter<T>, held by no folder.
class RubyOverhangConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.RubyOverhang>
{
    #region CSSValueConverter<RubyOverhang> Members

    /// <summary>
    /// Serializes a value into a string.
    /// </summary>
    /// <param name="value">The value to serialize.</param>
    public override string ToText(LanvoDex.General.Paper.Css.Model.RubyOverhang value)
    {
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.RubyOverhang.None:
                return Constants.OptionValue.NONE;
            case LanvoDex.General.Paper.Css.Model.RubyOverhang.Start:
                return Constants.OptionValue.START;
            case LanvoDex.General.Paper.Css.Model.RubyOverhang.End:
                return Constants.OptionValue.END;
            case LanvoDex.General.Paper.Css.Model.RubyOverhang.Auto:
                return Constants.OptionValue.AUTO;
        }
        throw new System.ArgumentException(Constants.TypeName.RubyOverhang);
    }

    /// <summary>
    /// Parses a token and returns the converted value.
    /// </summary>
    /// <param name="token">The input token to parse.</param>
    /// <param name="result">The value..</param>
    public override bool TryParse(TokenReader token, out LanvoDex.General.Paper.Css.Model.RubyOverhang result)
    {
        switch (token.CurrentType())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStart:
                result = LanvoDex.General.Paper.Css.Model.RubyOverhang.Start;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEnd:
                result = LanvoDex.General.Paper.Css.Model.RubyOverhang.End;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
                result = LanvoDex.General.Paper.Css.Model.RubyOverhang.Auto;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                result = LanvoDex.General.Paper.Css.Model.RubyOverhang.None;
                return true;
        }
        result = LanvoDex.General.Paper.Css.Model.RubyOverhang.Auto;
        return false;
    }

    /// <summary>
    /// Parses a string and returns the converted value.
    /// </summary>
    /// <param name="value">The input string to parse.</param>
    /// <param name="result">The value..</param>
    public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.RubyOverhang result)
    {
        string input;
        if ((input = value.ToLower()) != null)
        {
            if (input == Constants.OptionValue.START)
            {
                result = LanvoDex.General.Paper.Css.Model.RubyOverhang.Start;
                return true;
            }
            if (input == Constants.OptionValue.END)
            {
                result = LanvoDex.General.Paper.Css.Model.RubyOverhang.End;
                return true;
            }
            if (input == Constants.OptionValue.AUTO)
            {
                result = LanvoDex.General.Paper.Css.Model.RubyOverhang.Auto;
                return true;
            }
            if (input == Constants.OptionValue.NONE)
            {
                result = LanvoDex.General.Paper.Css.Model.RubyOverhang.None;
                return true;
            }
        }
        throw new System.ArgumentException(Constants.TypeName.RubyOverhang);
    }

    #endregion

    public RubyOverhangConverter()
    {
    }
}
#endif
