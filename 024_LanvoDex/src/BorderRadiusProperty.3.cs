/*
 * Expands a border-radius shorthand into four corner radius values, each pairing a horizontal and
 * a vertical token. ExpandBorderRadius splits the tokens at a divide operator into a horizontal
 * group and a vertical group, and checks that each holds at most four tokens. FillCorners pads
 * each group to four corners. When there is no vertical group, the horizontal group is reused for
 * it. BuildDefaultValues supplies one default per corner in the same corner order.
 */
using System;
using System.Collections;
using Spire;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class BorderRadiusProperty:ShorthandProperty {
#region constructors
	internal BorderRadiusProperty(CssToken token, System.Collections.Generic.IList<CssToken> tokens):base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderRadius, token, tokens) {}
	private BorderRadiusProperty() { }
#endregion

#region methods
	/// <summary>
	/// Pads one to four radii to four slots in the corner order top-left, top-right, bottom-right,
	/// bottom-left. One value fills all four, two give a b a b, three copy the second into the last
	/// as a b c b, and four stay as given. For example, 5px 10px gives 5px 10px 5px 10px. The
	/// caller keeps the count between one and four, because CopyTo would overflow the four-slot
	/// array otherwise.
	/// </summary>
	private static System.Collections.Generic.IList<CssToken> FillCorners(System.Collections.Generic.IList<CssToken> radii) {
		CssToken[] corners = new CssToken[4];
		radii.CopyTo(corners, 0);
		int count = radii.Count;
		switch (count)
		{		
			case 1:
        corners[1] = corners[2] = corners[3] = corners[0];		
				break;
			case 2:
        corners[2] = radii[0];
        corners[3] = radii[1];
				break;
			case 3:
        corners[3] = radii[1];
				break;
		}
		return corners;
	}
	protected sealed override ValueList ExpandBorderRadius(IList<CssToken> tokens, ValueList values) {
    if(tokens.Count == 0) {
      throw new CssParseException(izg());
    }
    IList<CssToken> horizontal = new List<CssToken>();
    IList<CssToken> vertical = new List<CssToken>();
    // Tokens before the divide collect as horizontal radii and tokens after it as vertical radii.
    bool isHorizontal = true;
    foreach(CssToken token in tokens) {
      if(token.yjq() == LanvoDex.General.Paper.Css.Parser.TokenType.OperatorDevide) {
        // A second divide throws at that divide token.
        if(!isHorizontal) {
          throw new CssParseException(token);
        }
        isHorizontal = false;
      } else if(isHorizontal) {
        horizontal.Add(token);
      } else {
        vertical.Add(token);
      }
    }
    // A group with more than four tokens throws at its fifth token.
    if(horizontal.Count > 4) {
      throw new CssParseException(horizontal[4]);
    }
    if(vertical.Count > 4) {
      throw new CssParseException(vertical[4]);
    }
    // Input with no horizontal radius, such as one that starts with the divide, throws.
    if(horizontal.Count == 0) {
      throw new CssParseException(izg());
    }
    horizontal = FillCorners(horizontal);
    // No divide at all, or a trailing divide with nothing after it, leaves vertical empty, so
    // every corner uses its horizontal radius for both axes.
    if(vertical.Count == 0) {
      vertical = horizontal;
    } else {
      vertical = FillCorners(vertical);
    }
    // Each corner pairs the horizontal and vertical token found at the same index.
    values.Add(new TopLeftRadiusValue(izg(), new CssToken[] { horizontal[0], vertical[0]}));
		values.Add(new TopRightRadiusValue(izg(), new CssToken[] { horizontal[1], vertical[1]}));
		values.Add(new BottomRightRadiusValue(izg(), new CssToken[] { horizontal[2], vertical[2]}));
		values.Add(new BottomLeftRadiusValue(izg(), new CssToken[] { horizontal[3], vertical[3]}));
		return values;
	}
	protected sealed override ValueList BuildDefaultValues() {
		ValueList defaults = new ValueList();
		defaults.Add(TopLeftRadiusValue.amsa());
		defaults.Add(TopRightRadiusValue.sfq());
		defaults.Add(BottomRightRadiusValue.akvi());
		defaults.Add(BottomLeftRadiusValue.akvj());
		return defaults;
	}
	protected sealed override PropertyBase2<BackgroundValue> CreateInstance() {
		return new BorderRadiusProperty();
	}
#endregion
}
