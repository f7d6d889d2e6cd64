/// <summary>
/// Converts page, link, dynamic and element pseudo selectors between the PseudoElementType enum and
/// text. Format returns the text for each of the sixteen members and throws for anything else.
/// TryParse looks the text up, unchanged, in a sixteen-entry table cached on ActionTable.tsg and
/// maps the stored index to a member. A failed lookup returns false instead of throwing, unlike the
/// other codecs' TryParse.
/// </summary>
internal class PseudoElementCodec : sprᰯ<LanvoDex.General.Paper.Css.Model.PseudoElementType>
{
	/// <summary>
	/// Each of the sixteen named members has a case. A value outside them, such as an integer cast
	/// to the enum, reaches default and throws.
	/// </summary>
	public override string Format(LanvoDex.General.Paper.Css.Model.PseudoElementType value)
	{
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.PseudoElementType.Default:
			return string.Empty;
		case LanvoDex.General.Paper.Css.Model.PseudoElementType.First:
			return string.Empty;
		case LanvoDex.General.Paper.Css.Model.PseudoElementType.Left:
			return string.Empty;
		case LanvoDex.General.Paper.Css.Model.PseudoElementType.Right:
			return string.Empty;
		case LanvoDex.General.Paper.Css.Model.PseudoElementType.Link:
			return string.Empty;
		case LanvoDex.General.Paper.Css.Model.PseudoElementType.Visited:
			return string.Empty;
		case LanvoDex.General.Paper.Css.Model.PseudoElementType.Active:
			return string.Empty;
		case LanvoDex.General.Paper.Css.Model.PseudoElementType.Hover:
			return string.Empty;
		case LanvoDex.General.Paper.Css.Model.PseudoElementType.Focus:
			return string.Empty;
		case LanvoDex.General.Paper.Css.Model.PseudoElementType.Target:
			return string.Empty;
		case LanvoDex.General.Paper.Css.Model.PseudoElementType.FirstLine:
			return string.Empty;
		case LanvoDex.General.Paper.Css.Model.PseudoElementType.FirstLetter:
			return string.Empty;
		case LanvoDex.General.Paper.Css.Model.PseudoElementType.Before:
			return string.Empty;
		case LanvoDex.General.Paper.Css.Model.PseudoElementType.After:
			return string.Empty;
		case LanvoDex.General.Paper.Css.Model.PseudoElementType.Selection:
			return string.Empty;
		case LanvoDex.General.Paper.Css.Model.PseudoElementType.Marker:
			return string.Empty;
		default:
			throw new System.ArgumentException(string.Empty);
		}
	}

	public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.PseudoElementType result)
	{
		// The input is not lowercased here, so the lookup follows the dictionary's default ordinal
		// comparer and is case-sensitive.
		string text = value;
		if (text != null)
		{
			// The table is built once and stored statically, so every instance shares it. Its
			// capacity of 16 matches the number of entries.
			if (ActionTable.tsg == null)
			{
				ActionTable.tsg = new System.Collections.Generic.Dictionary<string, int>(16)
				{
					{ string.Empty, 0 },
					{ string.Empty, 1 },
					{ string.Empty, 2 },
					{ string.Empty, 3 },
					{ string.Empty, 4 },
					{ string.Empty, 5 },
					{ string.Empty, 6 },
					{ string.Empty, 7 },
					{ string.Empty, 8 },
					{ string.Empty, 9 },
					{ string.Empty, 10 },
					{ string.Empty, 11 },
					{ string.Empty, 12 },
					{ string.Empty, 13 },
					{ string.Empty, 14 },
					{ string.Empty, 15 },
				};
			}
			int num;
			if (ActionTable.tsg.TryGetValue(text, out num))
			{
				// Index order differs from the case order in Format: index 0 is FirstLine and
				// index 13 is Default. A new member therefore needs a table entry and a case with
				// the same number.
				switch (num)
				{
				case 0:
					result = LanvoDex.General.Paper.Css.Model.PseudoElementType.FirstLine;
					return true;
				case 1:
					result = LanvoDex.General.Paper.Css.Model.PseudoElementType.FirstLetter;
					return true;
				case 2:
					result = LanvoDex.General.Paper.Css.Model.PseudoElementType.Before;
					return true;
				case 3:
					result = LanvoDex.General.Paper.Css.Model.PseudoElementType.After;
					return true;
				case 4:
					result = LanvoDex.General.Paper.Css.Model.PseudoElementType.First;
					return true;
				case 5:
					result = LanvoDex.General.Paper.Css.Model.PseudoElementType.Left;
					return true;
				case 6:
					result = LanvoDex.General.Paper.Css.Model.PseudoElementType.Right;
					return true;
				case 7:
					result = LanvoDex.General.Paper.Css.Model.PseudoElementType.Link;
					return true;
				case 8:
					result = LanvoDex.General.Paper.Css.Model.PseudoElementType.Visited;
					return true;
				case 9:
					result = LanvoDex.General.Paper.Css.Model.PseudoElementType.Focus;
					return true;
				case 10:
					result = LanvoDex.General.Paper.Css.Model.PseudoElementType.Active;
					return true;
				case 11:
					result = LanvoDex.General.Paper.Css.Model.PseudoElementType.Hover;
					return true;
				case 12:
					result = LanvoDex.General.Paper.Css.Model.PseudoElementType.Target;
					return true;
				case 13:
					result = LanvoDex.General.Paper.Css.Model.PseudoElementType.Default;
					return true;
				case 14:
					result = LanvoDex.General.Paper.Css.Model.PseudoElementType.Selection;
					return true;
				case 15:
					result = LanvoDex.General.Paper.Css.Model.PseudoElementType.Marker;
					return true;
				}
			}
		}
		// On failure the result is the enum's zero value and the method returns false, so callers
		// must check the return value before using the result.
		result = default(LanvoDex.General.Paper.Css.Model.PseudoElementType);
		return false;
	}
}
