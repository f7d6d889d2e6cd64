/// <summary>
/// Represents the azimuth property.
/// http://www.w3.org/TR/CSS21/aural.html#propdef-azimuth
/// </summary>
internal class AzimuthProperty : PropertyBase<AzimuthValue>
{
	/// <summary>
	/// Parses the terms for PropertyType.Azimuth through the PropertyBase constructor.
	/// </summary>
	internal AzimuthProperty(ComponentValue source, System.Collections.Generic.IList<
		ComponentValue> terms)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.Azimuth
			, source, terms)
	{
	}

	/// <summary>
	/// Used only by CreateEmpty.
	/// </summary>
	private AzimuthProperty()
	{
	}

	/// <summary>
	/// Wraps an AzimuthValue that is already built, which is how CreateDefault uses it.
	/// </summary>
	internal AzimuthProperty(AzimuthValue value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.Azimuth
			, value)
	{
	}

	/// <summary>
	/// Converts the given value into a valid azimuth state.
	/// Angle | "behind"? [ [ "left-side" | "far-left" | "left" | 
	///         "center-left" | "center" | "center-right" | "right" | 
	///         "far-right" | "right-side" ] || "behind" ]?
	///     | "leftwards" | "rightwards"
	/// </summary>        
	/// <param name="terms">The single terms collection.</param>
	/// <returns>Returns an instance of type AzimuthValue.</returns>
	internal override AzimuthValue ParseValue(System.Collections.Generic.IList
		<ComponentValue> terms)
	{
		LanvoDex.General.Paper.Css.Parser.TokenType type;
		LanvoDex.General.Paper.Css.Model.Azimuth azimuthKeyword;
		// angle stays null until an angle term or a positional keyword sets it, and keywordTerm
		// stays null likewise. Input holding only behind or the Important token still produces a
		// value.
		CssLength angle = null;
		var behind = false;
		ComponentValue keywordTerm = null;

		// Parse args.
		foreach (var term in terms)
		{
			type = term.wpa();

			// An explicit deg, rad or grad angle returns at once, so a behind keyword before or
			// after it has no effect.
			if (type == LanvoDex.General.Paper.Css.Parser.TokenType.ValueDeg
				|| type == LanvoDex.General.Paper.Css.Parser.TokenType.ValueRad
				|| type == LanvoDex.General.Paper.Css.Parser.TokenType.ValueGrad)
			{
				if (!new NumberParser().__n5feceb66ffc86f38d952786c(term, out angle))
					throw new CssParseException(term);
				return new AzimuthValue(term, angle);
			}
			if (type == LanvoDex.General.Paper.Css.Parser.TokenType.Important)
				continue;
			if (type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBehind)
			{
				behind = true;
				continue;
			}
			// Any other term must parse as an Azimuth keyword, or the whole value is rejected.
			if (!new EnumParser<LanvoDex.General.Paper.Css.Model.Azimuth>().__n5feceb66ffc86f38d952786c(term, out azimuthKeyword))
				throw new CssParseException(term);
			// Each positional keyword overwrites angle, so when several are given the last one
			// wins.
			keywordTerm = term;

			// Convert keyword into an angle.
			switch (azimuthKeyword)
			{
			    // leftwards and rightwards return prebuilt values immediately and skip the behind
			    // handling.
			    case LanvoDex.General.Paper.Css.Model.Azimuth.Rightwards:
			        return AzimuthValue.nqp();
			    case LanvoDex.General.Paper.Css.Model.Azimuth.Leftwards:
			        return AzimuthValue.nqo();
			    // Front positions map to fixed degrees: left-side 270, far-left 300, left 320,
			    // center-left 340, center 0, center-right 20, right 40, far-right 60, right-side
			    // 90.
			    case LanvoDex.General.Paper.Css.Model.Azimuth.Left:
			        angle = new CssLength(320, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
			        break;
			    case LanvoDex.General.Paper.Css.Model.Azimuth.CenterLeft:
			        angle = new CssLength(340, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
			        break;
			    case LanvoDex.General.Paper.Css.Model.Azimuth.LeftSide:
			        angle = new CssLength(270, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
			        break;
			    case LanvoDex.General.Paper.Css.Model.Azimuth.FarLeft:
			        angle = new CssLength(300, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
			        break;
			    case LanvoDex.General.Paper.Css.Model.Azimuth.Center:
			        angle = new CssLength(0, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
			        break;
			    case LanvoDex.General.Paper.Css.Model.Azimuth.CenterRight:
			        angle = new CssLength(20, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
			        break;
			    case LanvoDex.General.Paper.Css.Model.Azimuth.Right:
			        angle = new CssLength(40, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
			        break;
			    case LanvoDex.General.Paper.Css.Model.Azimuth.RightSide:
			        angle = new CssLength(90, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
			        break;
			    case LanvoDex.General.Paper.Css.Model.Azimuth.FarRight:
			        angle = new CssLength(60, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
			        break;
			}
		}

		// If specified use behind direction.
		if (behind)
		{
			// behind on its own starts from 0 degrees, so it ends up as 180.
			if (angle == null)
				angle = new CssLength(0, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
			// Mirrors the angle front to back. Angles up to 180 become 180 minus the angle, and
			// larger ones become 540 minus it, so keyword results stay within 0 to 360. For
			// example, right 40 becomes 140 and left 320 becomes 220.
			if (angle.ixq() <= 180)
				angle = new CssLength(180 - angle.ixq(), LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
			else
				angle = new CssLength(540 - angle.ixq(), LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
		}
		// keywordTerm is the last keyword term, or null when only behind or the Important token
		// was given.
		return new AzimuthValue(keywordTerm, angle, behind);
	}

	/// <summary>
	/// Creates an empty instance of this class.
	/// </summary>
	protected override PropertyBase<AzimuthValue> CreateEmpty()
	{
		return new AzimuthProperty();
	}

	/// <summary>
	/// Creates a new instance of Azimuth.
	/// </summary>
	public static AzimuthProperty CreateDefault()
	{
		return new AzimuthProperty(AzimuthValue.nqn());
	}
}
