/*
 * Maps bare selector names, written without any leading colons, to PseudoElementType and back.
 * ToCssName writes the same text TryParse accepts, so all sixteen names round-trip. The set mixes
 * names CSS uses as pseudo-elements (before, first-line, marker) with pseudo-classes (hover,
 * visited) and page selectors (left, first).
 */
using System;
using LanvoDex.General.Paper.Css.Model;

internal class PseudoElementConverter : EnumConvBase<PseudoElementType>
{
	public override bool TryParse(string str, out PseudoElementType enm)
	{
		// Unlike the other converters, matching here is case-sensitive and failure is soft.
		// "Hover" or "::before" match no case, and a null str also falls through the switch; all
		// of these return false.
		switch (str)
		{
			case "active":
				enm = PseudoElementType.Active;
				return true;
			case "after":
				enm = PseudoElementType.After;
				return true;
			case "before":
				enm = PseudoElementType.Before;
				return true;
			case "default":
				enm = PseudoElementType.Default;
				return true;
			case "first":
				enm = PseudoElementType.First;
				return true;
			case "first-letter":
				enm = PseudoElementType.FirstLetter;
				return true;
			case "first-line":
				enm = PseudoElementType.FirstLine;
				return true;
			case "focus":
				enm = PseudoElementType.Focus;
				return true;
			case "hover":
				enm = PseudoElementType.Hover;
				return true;
			case "left":
				enm = PseudoElementType.Left;
				return true;
			case "link":
				enm = PseudoElementType.Link;
				return true;
			case "marker":
				enm = PseudoElementType.Marker;
				return true;
			case "right":
				enm = PseudoElementType.Right;
				return true;
			case "selection":
				enm = PseudoElementType.Selection;
				return true;
			case "target":
				enm = PseudoElementType.Target;
				return true;
			case "visited":
				enm = PseudoElementType.Visited;
				return true;
		}

		// The out value is the enum's zero value, which callers should ignore when false is
		// returned.
		enm = default(PseudoElementType);
		return false;
	}

	public override string ToCssName(PseudoElementType enm)
	{
		switch (enm)
		{
			case PseudoElementType.Active:
				return "active";
			case PseudoElementType.After:
				return "after";
			case PseudoElementType.Before:
				return "before";
			case PseudoElementType.Default:
				return "default";
			case PseudoElementType.First:
				return "first";
			case PseudoElementType.FirstLetter:
				return "first-letter";
			case PseudoElementType.FirstLine:
				return "first-line";
			case PseudoElementType.Focus:
				return "focus";
			case PseudoElementType.Hover:
				return "hover";
			case PseudoElementType.Left:
				return "left";
			case PseudoElementType.Link:
				return "link";
			case PseudoElementType.Marker:
				return "marker";
			case PseudoElementType.Right:
				return "right";
			case PseudoElementType.Selection:
				return "selection";
			case PseudoElementType.Target:
				return "target";
			case PseudoElementType.Visited:
				return "visited";
			// Members outside the sixteen named ones throw instead of producing a name.
			default:
				throw (new ArgumentException("the argument is an invalid value"));
		}
	}
}
