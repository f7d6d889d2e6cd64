/*
 * Splits a border-radius shorthand into its four corner longhands. ParseItems divides the values
 * at the one permitted slash into horizontal and vertical radii. ExpandCorners widens each side to
 * four entries, and the radii are paired per corner in top-left, top-right, bottom-right,
 * bottom-left order. CreateDefaultItems supplies the same four longhands at their defaults.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderRadiusParser : ShorthandParserBase {
    internal BorderRadiusParser(ComponentValue source, IList<ComponentValue> values) : base(PropertyType.BorderRadius, source, values) {
    }

    private BorderRadiusParser() {
    }

    protected override DeclarationList ParseItems(IList<ComponentValue> values, DeclarationList items) {
        if (values.Count == 0) {
            throw new CssParseException(GetPropertyToken());
        }
        IList<ComponentValue> horizontal = new List<ComponentValue>();
        IList<ComponentValue> vertical = new List<ComponentValue>();
        bool beforeSlash = true;
        foreach (ComponentValue value in values) {
            // A second slash throws at that slash, so at most one split point is accepted.
            if (value.GetTokenType() == TokenType.OperatorDevide) {
                if (!beforeSlash) {
                    throw new CssParseException(value);
                }
                beforeSlash = false;
            } else if (beforeSlash) {
                horizontal.Add(value);
            } else {
                vertical.Add(value);
            }
        }
        // Each side takes one to four radii, and the fifth value is reported as the error
        // position.
        if (horizontal.Count > 4) {
            throw new CssParseException(horizontal[4]);
        }
        if (vertical.Count > 4) {
            throw new CssParseException(vertical[4]);
        }
        if (horizontal.Count == 0) {
            throw new CssParseException(GetPropertyToken());
        }
        horizontal = ExpandCorners(horizontal);
        // With no values after a slash, each corner's vertical radius repeats its horizontal one.
        if (vertical.Count == 0) {
            vertical = horizontal;
        } else {
            vertical = ExpandCorners(vertical);
        }
        // Each longhand receives a horizontal-then-vertical pair taken from the same index of both
        // expanded lists.
        items.Add(new BorderTopLeftRadius(GetPropertyToken(), new ComponentValue[] { horizontal[0], vertical[0] }));
        items.Add(new BorderTopRightRadius(GetPropertyToken(), new ComponentValue[] { horizontal[1], vertical[1] }));
        items.Add(new BorderBottomRightRadius(GetPropertyToken(), new ComponentValue[] { horizontal[2], vertical[2] }));
        items.Add(new BorderBottomLeftRadius(GetPropertyToken(), new ComponentValue[] { horizontal[3], vertical[3] }));
        return items;
    }

    /// <summary>
    /// CopyTo fills the first Count slots and the switch fills the rest. One value goes to all
    /// corners, and "10px 20px" becomes 10px, 20px, 10px, 20px. With three values the fourth corner
    /// copies the second, and four values pass through unchanged.
    /// </summary>
    private static IList<ComponentValue> ExpandCorners(IList<ComponentValue> values) {
        ComponentValue[] corners = new ComponentValue[4];
        values.CopyTo(corners, 0);
        switch (values.Count) {
        case 1:
            corners[1] = corners[2] = corners[3] = values[0];
            break;
        case 2:
            corners[2] = values[0];
            corners[3] = values[1];
            break;
        case 3:
            corners[3] = values[1];
            break;
        }
        return corners;
    }

    protected override DeclarationList CreateDefaultItems() {
        DeclarationList items = new DeclarationList();
        items.Add(BorderTopLeftRadius.CreateDefault());
        items.Add(BorderTopRightRadius.CreateDefault());
        items.Add(BorderBottomRightRadius.CreateDefault());
        items.Add(BorderBottomLeftRadius.CreateDefault());
        return items;
    }

    /// <summary>
    /// The private parameterless constructor exists so this override can return a new parser.
    /// </summary>
    protected override PropertyParserBase<CssValue> CreateInstance() {
        return new BorderRadiusParser();
    }
}
