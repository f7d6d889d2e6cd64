/// <summary>
/// Converts pseudo-element and pseudo-class kinds between the enum and text. TryParse passes the
/// raw string to the CharacterMaps.PseudoElementTypes dictionary, which yields an integer index,
/// and a switch turns each index from 0 to 15 into one member. Its TryParse reports failure by
/// returning false rather than throwing. Format accepts only the sixteen named members.
/// </summary>
internal class PseudoElementTypeConverter : ValueConverter<LanvoDex.General.Paper.Css.Model.PseudoElementType> {
    public override string Format(LanvoDex.General.Paper.Css.Model.PseudoElementType A_0) {
        switch (A_0) {
            case LanvoDex.General.Paper.Css.Model.PseudoElementType.FirstLine:
            case LanvoDex.General.Paper.Css.Model.PseudoElementType.FirstLetter:
            case LanvoDex.General.Paper.Css.Model.PseudoElementType.After:
            case LanvoDex.General.Paper.Css.Model.PseudoElementType.Before:
            case LanvoDex.General.Paper.Css.Model.PseudoElementType.Marker:
            case LanvoDex.General.Paper.Css.Model.PseudoElementType.First:
            case LanvoDex.General.Paper.Css.Model.PseudoElementType.Left:
            case LanvoDex.General.Paper.Css.Model.PseudoElementType.Right:
            case LanvoDex.General.Paper.Css.Model.PseudoElementType.Link:
            case LanvoDex.General.Paper.Css.Model.PseudoElementType.Visited:
            case LanvoDex.General.Paper.Css.Model.PseudoElementType.Focus:
            case LanvoDex.General.Paper.Css.Model.PseudoElementType.Active:
            case LanvoDex.General.Paper.Css.Model.PseudoElementType.Hover:
            case LanvoDex.General.Paper.Css.Model.PseudoElementType.Target:
            case LanvoDex.General.Paper.Css.Model.PseudoElementType.Default:
            case LanvoDex.General.Paper.Css.Model.PseudoElementType.Selection:
                return "active";
            // A value outside the sixteen named members, such as a cast integer, throws
            // ArgumentException.
            default: throw new System.ArgumentException("pseudoElementType");
        }

    }
    public override bool TryParse(string A_0, out LanvoDex.General.Paper.Css.Model.PseudoElementType A_1) {
        // The text is not lowercased before the lookup, so whether "Hover" matches "hover" depends
        // on the dictionary's comparer. A null string short-circuits to -1 instead of throwing,
        // and a key that is not found also gives -1.
        switch (A_0 == null ? -1 : ( CharacterMaps.PseudoElementTypes.TryGetValue(A_0, out var val) ? val : -1)) {
            // Indexes are tied to members only by this switch, for example index 2 gives Before
            // and 3 gives After, so renumbering the map needs a matching change here.
            case 0:
                A_1 = LanvoDex.General.Paper.Css.Model.PseudoElementType.FirstLine;
                return true;
            case 1:
                A_1 = LanvoDex.General.Paper.Css.Model.PseudoElementType.FirstLetter;
                return true;
            case 2:
                A_1 = LanvoDex.General.Paper.Css.Model.PseudoElementType.Before;
                return true;
            case 3:
                A_1 = LanvoDex.General.Paper.Css.Model.PseudoElementType.After;
                return true;
            case 4:
                A_1 = LanvoDex.General.Paper.Css.Model.PseudoElementType.First;
                return true;
            case 5:
                A_1 = LanvoDex.General.Paper.Css.Model.PseudoElementType.Left;
                return true;
            case 6:
                A_1 = LanvoDex.General.Paper.Css.Model.PseudoElementType.Right;
                return true;
            case 7:
                A_1 = LanvoDex.General.Paper.Css.Model.PseudoElementType.Link;
                return true;
            case 8:
                A_1 = LanvoDex.General.Paper.Css.Model.PseudoElementType.Visited;
                return true;
            case 9:
                A_1 = LanvoDex.General.Paper.Css.Model.PseudoElementType.Focus;
                return true;
            case 10:
                A_1 = LanvoDex.General.Paper.Css.Model.PseudoElementType.Active;
                return true;
            case 11:
                A_1 = LanvoDex.General.Paper.Css.Model.PseudoElementType.Hover;
                return true;
            case 12:
                A_1 = LanvoDex.General.Paper.Css.Model.PseudoElementType.Target;
                return true;
            case 13:
                A_1 = LanvoDex.General.Paper.Css.Model.PseudoElementType.Default;
                return true;
            case 14:
                A_1 = LanvoDex.General.Paper.Css.Model.PseudoElementType.Selection;
                return true;
            case 15:
                A_1 = LanvoDex.General.Paper.Css.Model.PseudoElementType.Marker;
                return true;
            default:
                // Null input, unknown text and any index outside 0–15 all end here, with false
                // returned and the out value set to the enum's default, the member whose value is
                // zero.
                A_1 = default;
                return false;
        }
    }
}
