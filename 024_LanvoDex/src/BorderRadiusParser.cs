using System;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents a border-radius value.
/// </summary>
internal class BorderRadiusParser : ShorthandPropertyBase
{
    /// <summary>
    /// Initializes new instance of the BorderRadiusParser class.
    /// </summary>
    /// <param name="token">Initializing token.</param>
    /// <param name="items">Child items.</param>
    internal BorderRadiusParser(ComponentValue2 token, IList<ComponentValue2> items) :
        base(PropertyType.BorderRadius, token, items)
    {
    }

    /// <summary>
    /// Initializes new instance of the BorderRadiusParser class.
    /// </summary>
    private BorderRadiusParser()
    {
    }

    /// <summary>
    /// Parses the specified list of tokens.
    /// </summary>
    /// <param name="tokens">Source tokens.</param>
    /// <param name="dependencies">Dependency list.</param>
    /// <returns>Item list.</returns>
    protected override DeclarationList Parse(IList<ComponentValue2> tokens, DeclarationList dependencies)
    {
        // An empty value has no corner to assign, so it is rejected before splitting.
        if (tokens.Count == 0)
        {
            throw new CssParseException(Token);
        }

        // p1 holds the horizontal radii and p2 the vertical radii that follow the slash.
        IList<ComponentValue2> p1 = new List<ComponentValue2>();
        IList<ComponentValue2> p2 = new List<ComponentValue2>();
        var onep1 = true;

        foreach (var token in tokens)
        {
            // Only one slash may separate the two radius lists; a second slash throws at that
            // token.
            if (token.Type == TokenType.OperatorDevide)
            {
                if (!onep1)
                {
                    throw new CssParseException(token);
                }

                onep1 = false;
                continue;
            }

            if (onep1)
            {
                p1.Add(token);
            }
            else
            {
                p2.Add(token);
            }
        }

        // Each list names at most four corners; the fifth token is reported as the error.
        if (p1.Count > 4)
        {
            throw new CssParseException(p1[4]);
        }

        if (p2.Count > 4)
        {
            throw new CssParseException(p2[4]);
        }

        if (p1.Count == 0)
        {
            throw new CssParseException(Token);
        }

        p1 = Sanitize(p1);
        // Without a slash, or with nothing after it, the vertical radii repeat the horizontal
        // ones, so each corner is circular.
        p2 = p2.Count == 0 ? p1 : Sanitize(p2);

        // The corner order is top-left, top-right, bottom-right, bottom-left, matching the order
        // Sanitize fills.
        dependencies.Add(new BorderTopLeftRadius(Token, new[] { p1[0], p2[0] }));
        dependencies.Add(new BorderTopRightRadius(Token, new[] { p1[1], p2[1] }));
        dependencies.Add(new BorderBottomRightRadius(Token, new[] { p1[2], p2[2] }));
        dependencies.Add(new BorderBottomLeftRadius(Token, new[] { p1[3], p2[3] }));

        return dependencies;
    }

    /// <summary>
    /// Expands one to four radii into exactly four, clockwise from top-left. For example, "1 2"
    /// gives 1 2 1 2 and "1 2 3" gives 1 2 3 2. An empty list is never passed, because an empty p1
    /// is rejected first.
    /// </summary>
    private static IList<ComponentValue2> Sanitize(IList<ComponentValue2> tokens)
    {
        var result = new ComponentValue2[4];
        tokens.CopyTo(result, 0);

        switch (tokens.Count)
        {
            case 1:
                // A single value applies to all four corners.
                result[1] = result[2] = result[3] = tokens[0];
                break;
            case 2:
                result[2] = tokens[0];
                result[3] = tokens[1];
                break;
            case 3:
                // With three values, bottom-left mirrors top-right.
                result[3] = tokens[1];
                break;
        }

        return result;
    }

    /// <summary>
    /// Builds the default corner declarations.
    /// </summary>
    /// <returns>Declaration list.</returns>
    protected override DeclarationList BuildDeclarations()
    {
        // Used when the shorthand is reset, so that all four longhands receive their defaults
        // together.
        var list = new DeclarationList();
        list.Add(BorderTopLeftRadius.CreateDefault());
        list.Add(BorderTopRightRadius.CreateDefault());
        list.Add(BorderBottomRightRadius.CreateDefault());
        list.Add(BorderBottomLeftRadius.CreateDefault());
        return list;
    }

    /// <summary>
    /// Creates an empty property value.
    /// </summary>
    /// <returns>Property value.</returns>
    protected override CssProperty<BorderWidthValue2> CreateEmpty()
    {
        return new BorderRadiusParser();
    }
}
