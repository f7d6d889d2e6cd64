/*
 * Decides whether an element's one-based position among its siblings satisfies the selector's
 * single argument. The constructor checks that argument, and MatchesNth turns it into a Condition
 * on first use and caches it in _condition. CountPosition supplies the position, counted from the
 * first or the last sibling, and subclasses choose the direction and sibling kind through the
 * protected enums.
 */
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Dom;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Base of the pseudo selectors that match an element by its position
/// among its siblings.
/// </summary>
internal class PseudoSelectorBase : AttributeSelector
{
    private Condition _condition;

    public PseudoSelectorBase(CssTokenReader token, IList<CssTokenReader> arguments)
        : base(token, arguments)
    {
        // Exactly one argument is required: either an NthChildExp token or one of three keyword
        // texts, compared without regard to case.
        if (arguments.Count != 1)
            throw new UrlParseException(token);

        CssTokenReader argument = arguments[0];

        if (argument.GetTokenType() != TokenType.NthChildExp
            && !argument.GetText().Equals("", StringComparison.OrdinalIgnoreCase)
            && !argument.GetText().Equals("", StringComparison.OrdinalIgnoreCase)
            && !argument.GetText().Equals("", StringComparison.OrdinalIgnoreCase))
            throw new UrlParseException(token);
    }

    internal override bool Matches(SelectorContext context)
    {
        return MatchesNth(context.Element, NthType.Any, Direction.Forward);
    }

    /// <summary>
    /// Checks whether the position of the element satisfies the selector's expression.
    /// </summary>
    protected bool MatchesNth(DomNode2 element, NthType type, Direction direction)
    {
        // An element with no parent, or whose parent is not an element, such as a node under the
        // document, never matches.
        if (element.GetParentNode() == null)
            return false;

        if (element.GetParentNode().GetNodeType() != NodeType.Element)
            return false;

        // The condition is built once per selector instance and then reused, and two keyword
        // arguments are first mapped to fixed expressions.
        if (_condition == null)
        {
            string expression;

            if (GetArguments()[0].Equals("", StringComparison.OrdinalIgnoreCase))
                expression = "";
            else if (GetArguments()[0].Equals("", StringComparison.OrdinalIgnoreCase))
                expression = "";
            else
                expression = GetArguments()[0];

            _condition = SelectorFactory.CreateCondition(expression);
        }

        int position = CountPosition(element, type, direction);

        if (_condition is NamedSelector)
            return position == _condition.EvaluateEmpty();

        // A CaseInsensitiveKeyMatcher condition matches every element that has an element parent.
        if (_condition is CaseInsensitiveKeyMatcher)
            return true;

        // Otherwise the condition is evaluated with the position as its input. Only whole,
        // non-negative results match, so a result of 2.0 matches while -1 or 1.5 does not.
        Declaration declaration = new Declaration("", position);
        double result = _condition.Evaluate(new Declaration[] { declaration });

        if (result < 0d)
            return false;

        return result - (int)result == 0d;
    }

    private static int CountPosition(DomNode2 element, NthType type, Direction direction)
    {
        // Positions start at 1, so counting forward over any sibling gives 3 for an element with
        // two earlier siblings.
        int position = 1;

        if (direction == Direction.Forward)
        {
            DomNode sibling = element;

            while (sibling.GetPreviousSibling() != null)
            {
                sibling = sibling.GetPreviousSibling();

                // For NthType.Type, only siblings whose prefix equals the element's prefix are
                // counted.
                if (type == NthType.Any)
                    position++;
                else if (type == NthType.Type && element.GetPrefix().Equals(sibling.GetPrefix()))
                    position++;
            }
        }
        else
        {
            DomNode sibling = element.GetNextSibling();

            while (sibling != null)
            {
                if (type == NthType.Any)
                    position++;
                else if (type == NthType.Type && element.GetPrefix().Equals(sibling.GetPrefix()))
                    position++;

                sibling = sibling.GetNextSibling();
            }
        }

        return position;
    }

    protected enum Direction
    {
        Forward = 0,
        Backward = 1
    }

    protected enum NthType
    {
        Any = 0,
        Type = 1
    }
}
