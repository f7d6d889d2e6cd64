/*
 * Turns an azimuth value into an AzimuthValue. An explicit angle token returns at once. Position
 * keywords map to fixed degree angles, and `behind` mirrors the resulting angle into the back half
 * after the loop. `leftwards` and `rightwards` return their own special values, and `!important`
 * tokens are skipped.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AzimuthProperty : CssProperty<AzimuthValue>
{
	internal AzimuthProperty (CssNode nameNode, System.Collections.Generic.IList<CssNode> valueNodes) : base (LanvoDex.General.Paper.Css.Model.PropertyType.Azimuth, nameNode, valueNodes)
	{
	}

	private AzimuthProperty () : base ()
	{
	}

	internal AzimuthProperty (AzimuthValue value) : base (LanvoDex.General.Paper.Css.Model.PropertyType.Azimuth, value)
	{
	}
	internal override AzimuthValue Parse (System.Collections.Generic.IList<CssNode> nodes)
	{
		Angle angle = null;
		bool behind = false;
		CssNode keywordNode = null;

		foreach (CssNode node in nodes)
		{
			LanvoDex.General.Paper.Css.Parser.TokenType tokenType = node.GetTokenType ();
			switch (tokenType)
			{
				case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDeg:
				case LanvoDex.General.Paper.Css.Parser.TokenType.ValueRad:
				case LanvoDex.General.Paper.Css.Parser.TokenType.ValueGrad:
					// The first angle token ends parsing: any earlier keyword and `behind`, and
					// all later tokens, are dropped. An angle that AngleParser rejects throws.
					if (new AngleParser ().TryParse (node, out angle))
					{
						return new AzimuthValue (node, angle);
					}
					throw new CssParseException (node);
			}

			if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.Important)
			{
				continue;
			}
			// `behind` is only recorded here and applied after the loop, so it may come before or
			// after the position keyword.
			if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBehind)
			{
				behind = true;
				continue;
			}

			LanvoDex.General.Paper.Css.Model.Azimuth azimuth;
			if (!new EnumParser<LanvoDex.General.Paper.Css.Model.Azimuth> ().TryParse (node, out azimuth))
			{
				throw new CssParseException (node);
			}
			// A later position keyword overwrites both the angle and the node kept for the value,
			// so the last keyword wins.
			keywordNode = node;
			switch (azimuth)
			{
				case LanvoDex.General.Paper.Css.Model.Azimuth.LeftSide:
					angle = new Angle (270f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
					break;
				case LanvoDex.General.Paper.Css.Model.Azimuth.FarLeft:
					angle = new Angle (300f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
					break;
				case LanvoDex.General.Paper.Css.Model.Azimuth.Left:
					angle = new Angle (320f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
					break;
				case LanvoDex.General.Paper.Css.Model.Azimuth.CenterLeft:
					angle = new Angle (340f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
					break;
				case LanvoDex.General.Paper.Css.Model.Azimuth.Center:
					angle = new Angle (0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
					break;
				case LanvoDex.General.Paper.Css.Model.Azimuth.CenterRight:
					angle = new Angle (20f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
					break;
				case LanvoDex.General.Paper.Css.Model.Azimuth.Right:
					angle = new Angle (40f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
					break;
				case LanvoDex.General.Paper.Css.Model.Azimuth.FarRight:
					angle = new Angle (60f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
					break;
				case LanvoDex.General.Paper.Css.Model.Azimuth.RightSide:
					angle = new Angle (90f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
					break;
				// These return immediately, ignoring any `behind` flag and all later tokens.
				case LanvoDex.General.Paper.Css.Model.Azimuth.Leftwards:
					return AzimuthValue.CreateLeftwards ();
				case LanvoDex.General.Paper.Css.Model.Azimuth.Rightwards:
					return AzimuthValue.CreateRightwards ();
			}
		}

		if (behind)
		{
			// `behind` on its own starts from center, 0 degrees, and ends at 180.
			if (angle == null)
			{
				angle = new Angle (0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
			}
			// Mirrors front to back. An angle of 180 or less becomes 180 minus it, so center-right
			// 20 becomes 160. Larger angles become 540 minus them, so left 320 becomes 220.
			if (angle.GetValue () <= 180f)
			{
				angle = new Angle (180f - angle.GetValue (), LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
			}
			else if (angle.GetValue () > 180f)
			{
				angle = new Angle (540f - angle.GetValue (), LanvoDex.General.Paper.Css.Model.CssUnitType.Deg);
			}
		}
		// With an empty list or only `!important`, both the angle and the keyword node are null
		// here.
		return new AzimuthValue (keywordNode, angle, behind);
	}
	protected override CssProperty<AzimuthValue> CreateInstance ()
	{
		return new AzimuthProperty ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static AzimuthProperty CreateDefault ()
	{
		return new AzimuthProperty (AzimuthValue.CreateDefault ());
	}
}
