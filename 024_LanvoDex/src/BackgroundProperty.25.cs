using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// The background property consists of a shorthand grouping the background properties.
/// </summary>
internal class BackgroundProperty : ListPropertyParser
{
    /// <summary>
    /// Initializes a new instance of the BackgroundProperty class.
    /// </summary>
    /// <param name="keyword">The value to set the property to.</param>
    /// <param name="terms">The value parts from the parser.</param>
    internal BackgroundProperty(ValueDescriptor keyword, IList<ValueDescriptor> terms)
        : base(PropertyType.Background, keyword, terms)
    { }

    /// <summary>
    /// Initializes a new instance of the BackgroundProperty class.
    /// </summary>
    private BackgroundProperty()
    { }

    /// <summary>
    /// Transform the parsed values to the expanded values.
    /// </summary>
    /// <param name="values">The shorthand values</param>
    /// <param name="expandedValues">The expanded values</param>
    /// <returns>The expanded values.</returns>
    protected override ValueList ParseTokens(IList<ValueDescriptor> values, ValueList expandedValues)
    {
        // position counts every term, including terms no case handles, so a term's slot depends on
        // its index in the whole list. Example: in "none 10px 5px" the 10px is at index 1 and the
        // 5px at index 2.
        int position = 0;
        foreach (var value in values)
        {
            switch (value.TermType())
            {
                case TokenType.ValueEms:
                case TokenType.ValueExs:
                case TokenType.ValuePx:
                case TokenType.ValueCm:
                case TokenType.ValueMm:
                case TokenType.ValueIn:
                case TokenType.ValuePt:
                case TokenType.ValuePc:
                case TokenType.ValuePercent:
                case TokenType.Number:
                    {
                        // Lengths and numbers are routed by index alone. Index 1, 2 and 3 each
                        // give a different component, and a length at index 0 or past 3 adds
                        // nothing.
                        if (position == 1)
                        {
                            expandedValues.Add(new BorderImageSliceProperty(Keyword(), new ValueDescriptor[] { value }));
                        }
                        else if (position == 2)
                        {
                            expandedValues.Add(new KeywordValue(Keyword(), new ValueDescriptor[] { value }));
                        }
                        else if (position == 3)
                        {
                            expandedValues.Add(new ImageValue(Keyword(), new ValueDescriptor[] { value }));
                        }
                        break;
                    }
                case TokenType.KeywordRepeat:
                case TokenType.KeywordRound:
                case TokenType.KeywordSpace:
                case TokenType.KeywordStretch:
                    {
                        expandedValues.Add(new RepeatKeyword(Keyword(), new ValueDescriptor[] { value }));
                        break;
                    }
                case TokenType.KeywordAuto:
                    expandedValues.Add(new KeywordValue(Keyword(), new ValueDescriptor[] { value }));
                    break;
                case TokenType.KeywordNone:
                case TokenType.Url:
                    {
                        expandedValues.Add(new ImageUrlValue(Keyword(), new ValueDescriptor[] { value }));
                        break;
                    }
                // fill goes to the same slice component as a length at index 1, whatever its
                // position.
                case TokenType.KeywordFill:
                    {
                        expandedValues.Add(new BorderImageSliceProperty(Keyword(), new ValueDescriptor[] { value }));
                        break;
                    }
            }
            position++;
        }
        // This checks the whole list, not only what this loop added. It throws only if
        // expandedValues is still empty after the loop, for example with no terms and an empty
        // list passed in.
        if (expandedValues.Count() != 0)
        {
            return expandedValues;
        }
        throw new RuleException(Keyword());
    }

    /// <summary>
    /// Creates the default components of the shorthand.
    /// </summary>
    /// <returns>The default components.</returns>
    protected override ValueList CreateDefaultComponents()
    {
        // Holds one default for each of the five component types that ParseTokens can add.
        ValueList expanded = new ValueList();
        expanded.Add(ImageUrlValue.DefaultInstance());
        expanded.Add(BorderImageSliceProperty.DefaultInstance());
        expanded.Add(ImageValue.DefaultInstance());
        expanded.Add(KeywordValue.DefaultInstance());
        expanded.Add(RepeatKeyword.DefaultInstance());
        return expanded;
    }

    /// <summary>
    /// Creates a new empty instance.
    /// </summary>
    /// <returns>A new empty instance.</returns>
    protected override Property<AnimationValue> CreateInstance()
    {
        return new BackgroundProperty();
    }
}
