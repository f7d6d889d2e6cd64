/// <summary>
/// Converts between string attribute values and a set of layout enums: baseline and cap position,
/// vertical and horizontal placement, relative anchoring, text wrapping, height and line-spacing
/// rules, paragraph alignment, and tab leaders and justification. Each Parse method compares its
/// input in a fixed order against strings produced by calls to ClipboardData.b and returns the enum
/// member of the first equal one. Null, and any string that equals none of them, gets a default
/// chosen per method. Each Format method goes the other way with a switch, returning an empty
/// string for members it has no case for. The class holds no state, so the methods can be called in
/// any order and independently of one another.
/// </summary>
internal class EnumTextConverter2
{
	/// <summary>
	/// Private and empty so the class cannot be instantiated; every member is static and is reached
	/// through the type name.
	/// </summary>
	private EnumTextConverter2()
	{
	}

	/// <summary>
	/// Returns Auto both for null and for any string equal to none of the compared values. For
	/// example, a missing attribute and an unknown one both yield Auto, and FormatBaselineAlignment
	/// then writes that back as the Auto-case string rather than leaving it absent.
	/// </summary>
	internal static WelriTec.Fields.Shape.BaselineAlignment ParseBaselineAlignment(string value)
	{
		if (value == null)
		{
			return WelriTec.Fields.Shape.BaselineAlignment.Auto;
		}
		// Comparison uses string ==, which is ordinal and case-sensitive with no trimming. A value
		// that differs only in letter case or surrounding spaces therefore matches no branch and
		// ends at the Auto fallback.
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 0))
		{
			return WelriTec.Fields.Shape.BaselineAlignment.Top;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 0))
		{
			return WelriTec.Fields.Shape.BaselineAlignment.Center;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 0))
		{
			return WelriTec.Fields.Shape.BaselineAlignment.Baseline;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 0))
		{
			return WelriTec.Fields.Shape.BaselineAlignment.Bottom;
		}
		// An explicit match returning Auto gives the caller the same result as the fallback below,
		// so Auto cannot show whether the input was recognized.
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 0))
		{
			return WelriTec.Fields.Shape.BaselineAlignment.Auto;
		}
		return WelriTec.Fields.Shape.BaselineAlignment.Auto;
	}

	/// <summary>
	/// Each defined member has its own case. Any other integer cast to BaselineAlignment falls to
	/// default and yields an empty string instead of throwing.
	/// </summary>
	internal static string FormatBaselineAlignment(WelriTec.Fields.Shape.BaselineAlignment value)
	{
		switch (value)
		{
		case WelriTec.Fields.Shape.BaselineAlignment.Top:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 7);
		case WelriTec.Fields.Shape.BaselineAlignment.Center:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 7);
		case WelriTec.Fields.Shape.BaselineAlignment.Baseline:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 7);
		case WelriTec.Fields.Shape.BaselineAlignment.Bottom:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 7);
		case WelriTec.Fields.Shape.BaselineAlignment.Auto:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 7);
		default:
			return "";
		}
	}

	/// <summary>
	/// Null, an unmatched string and the first compared value all produce None, the same member the
	/// final fallback returns.
	/// </summary>
	internal static WelriTec.Fields.Shape.PsopCapPosition ParsePsopCapPosition(string value)
	{
		if (value == null)
		{
			return WelriTec.Fields.Shape.PsopCapPosition.None;
		}
		// Branches are tested top to bottom and the first equal value decides the result; later
		// branches are not consulted once one matches.
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 14))
		{
			return WelriTec.Fields.Shape.PsopCapPosition.None;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 14))
		{
			return WelriTec.Fields.Shape.PsopCapPosition.Normal;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 14))
		{
			return WelriTec.Fields.Shape.PsopCapPosition.Margin;
		}
		return WelriTec.Fields.Shape.PsopCapPosition.None;
	}

	/// <summary>
	/// None has its own case here, so formatting the parser's default writes a real string rather
	/// than the empty string that FormatVerticalPosition gives for its None.
	/// </summary>
	internal static string FormatPsopCapPosition(WelriTec.Fields.Shape.PsopCapPosition value)
	{
		switch (value)
		{
		case WelriTec.Fields.Shape.PsopCapPosition.None:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
		case WelriTec.Fields.Shape.PsopCapPosition.Normal:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
		case WelriTec.Fields.Shape.PsopCapPosition.Margin:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
		default:
			return "";
		}
	}

	/// <summary>
	/// None is not the result of any comparison branch. It comes only from null or an unmatched
	/// string, so it marks a position that was absent or not recognized.
	/// </summary>
	internal static WelriTec.VerticalPosition ParseVerticalPosition(string value)
	{
		if (value == null)
		{
			return WelriTec.VerticalPosition.None;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
		{
			return WelriTec.VerticalPosition.Inline;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
		{
			return WelriTec.VerticalPosition.Top;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
		{
			return WelriTec.VerticalPosition.Center;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
		{
			return WelriTec.VerticalPosition.Bottom;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
		{
			return WelriTec.VerticalPosition.Inside;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
		{
			return WelriTec.VerticalPosition.Outside;
		}
		return WelriTec.VerticalPosition.None;
	}

	/// <summary>
	/// None maps explicitly to an empty string, the same result as the default case, so callers
	/// receive an empty string both for None and for values outside the enum.
	/// </summary>
	internal static string FormatVerticalPosition(WelriTec.VerticalPosition value)
	{
		switch (value)
		{
		case WelriTec.VerticalPosition.Inline:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
		case WelriTec.VerticalPosition.None:
			return "";
		case WelriTec.VerticalPosition.Top:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
		case WelriTec.VerticalPosition.Center:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
		case WelriTec.VerticalPosition.Bottom:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
		case WelriTec.VerticalPosition.Inside:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
		case WelriTec.VerticalPosition.Outside:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 5);
		default:
			return "";
		}
	}

	/// <summary>
	/// Same shape as ParseVerticalPosition without an Inline branch: five comparisons map to Left
	/// through Outside, and None is reached only for null or unmatched input.
	/// </summary>
	internal static WelriTec.HorizontalPosition ParseHorizontalPosition(string value)
	{
		if (value == null)
		{
			return WelriTec.HorizontalPosition.None;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 13))
		{
			return WelriTec.HorizontalPosition.Left;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 13))
		{
			return WelriTec.HorizontalPosition.Center;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 13))
		{
			return WelriTec.HorizontalPosition.Right;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 13))
		{
			return WelriTec.HorizontalPosition.Inside;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 13))
		{
			return WelriTec.HorizontalPosition.Outside;
		}
		return WelriTec.HorizontalPosition.None;
	}

	/// <summary>
	/// HorizontalPosition.None has no case, so it falls to default and returns an empty string,
	/// giving the same result FormatVerticalPosition gives for its None.
	/// </summary>
	internal static string FormatHorizontalPosition(WelriTec.HorizontalPosition value)
	{
		switch (value)
		{
		case WelriTec.HorizontalPosition.Left:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 10);
		case WelriTec.HorizontalPosition.Center:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 10);
		case WelriTec.HorizontalPosition.Right:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 10);
		case WelriTec.HorizontalPosition.Inside:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 10);
		case WelriTec.HorizontalPosition.Outside:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 10);
		default:
			return "";
		}
	}

	/// <summary>
	/// Column is the default for null and for unmatched text, and it is also what the first
	/// compared value maps to.
	/// </summary>
	internal static WelriTec.Fields.Shape.RelativeHorizontalPosition ParseRelativeHorizontalPosition(string value)
	{
		if (value == null)
		{
			return WelriTec.Fields.Shape.RelativeHorizontalPosition.Column;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 13))
		{
			return WelriTec.Fields.Shape.RelativeHorizontalPosition.Column;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 13))
		{
			return WelriTec.Fields.Shape.RelativeHorizontalPosition.Margin;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 13))
		{
			return WelriTec.Fields.Shape.RelativeHorizontalPosition.Page;
		}
		return WelriTec.Fields.Shape.RelativeHorizontalPosition.Column;
	}

	/// <summary>
	/// The case order differs from the parser's branch order, which has no effect because a switch
	/// selects by value, not by position.
	/// </summary>
	internal static string FormatRelativeHorizontalPosition(WelriTec.Fields.Shape.RelativeHorizontalPosition value)
	{
		switch (value)
		{
		case WelriTec.Fields.Shape.RelativeHorizontalPosition.Margin:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 13);
		case WelriTec.Fields.Shape.RelativeHorizontalPosition.Page:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 13);
		case WelriTec.Fields.Shape.RelativeHorizontalPosition.Column:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 13);
		default:
			return "";
		}
	}

	/// <summary>
	/// The fallback here is Margin, not Paragraph, which is tested first. A missing or unrecognized
	/// value therefore becomes Margin.
	/// </summary>
	internal static WelriTec.Fields.Shape.RelativeVerticalPosition ParseRelativeVerticalPosition(string value)
	{
		if (value == null)
		{
			return WelriTec.Fields.Shape.RelativeVerticalPosition.Margin;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 12))
		{
			return WelriTec.Fields.Shape.RelativeVerticalPosition.Paragraph;
		}
		// A matched value and the fallback both return Margin, so callers cannot distinguish the
		// two.
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 12))
		{
			return WelriTec.Fields.Shape.RelativeVerticalPosition.Margin;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 12))
		{
			return WelriTec.Fields.Shape.RelativeVerticalPosition.Page;
		}
		return WelriTec.Fields.Shape.RelativeVerticalPosition.Margin;
	}

	/// <summary>
	/// Covers exactly the three members the parser can return; any other value yields an empty
	/// string.
	/// </summary>
	internal static string FormatRelativeVerticalPosition(WelriTec.Fields.Shape.RelativeVerticalPosition value)
	{
		switch (value)
		{
		case WelriTec.Fields.Shape.RelativeVerticalPosition.Margin:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 15);
		case WelriTec.Fields.Shape.RelativeVerticalPosition.Page:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 15);
		case WelriTec.Fields.Shape.RelativeVerticalPosition.Paragraph:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 15);
		default:
			return "";
		}
	}

	/// <summary>
	/// Null and unmatched text give InFrontOfText rather than the first-tested Inline, and a later
	/// explicit branch also returns InFrontOfText.
	/// </summary>
	internal static WelriTec.Documents.TextWrappingStyle ParseTextWrappingStyle(string value)
	{
		if (value == null)
		{
			return WelriTec.Documents.TextWrappingStyle.InFrontOfText;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 4))
		{
			return WelriTec.Documents.TextWrappingStyle.Inline;
		}
		// This branch and the previous one both return TopAndBottom. That pairs with the two
		// return statements FormatTextWrappingStyle chooses between with its alternate flag.
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 4))
		{
			return WelriTec.Documents.TextWrappingStyle.TopAndBottom;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 4))
		{
			return WelriTec.Documents.TextWrappingStyle.TopAndBottom;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 4))
		{
			return WelriTec.Documents.TextWrappingStyle.Square;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 4))
		{
			return WelriTec.Documents.TextWrappingStyle.Tight;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 4))
		{
			return WelriTec.Documents.TextWrappingStyle.Through;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 4))
		{
			return WelriTec.Documents.TextWrappingStyle.InFrontOfText;
		}
		return WelriTec.Documents.TextWrappingStyle.InFrontOfText;
	}

	/// <summary>
	/// alternate is read only for TopAndBottom. Every other member returns the same string whatever
	/// the flag is.
	/// </summary>
	internal static string FormatTextWrappingStyle(WelriTec.Documents.TextWrappingStyle value, bool alternate)
	{
		switch (value)
		{
		case WelriTec.Documents.TextWrappingStyle.Inline:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 1);
		case WelriTec.Documents.TextWrappingStyle.TopAndBottom:
			// When true, the first return is taken, and when false, the second. The caller decides
			// which of the two is written for TopAndBottom.
			if (alternate)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 1);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 1);
		case WelriTec.Documents.TextWrappingStyle.Square:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 1);
		case WelriTec.Documents.TextWrappingStyle.InFrontOfText:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 1);
		case WelriTec.Documents.TextWrappingStyle.Tight:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 1);
		case WelriTec.Documents.TextWrappingStyle.Through:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 1);
		default:
			return "";
		}
	}

	/// <summary>
	/// Two branches return AtLeast, matching the alternate choice in FormatHeightRule. Auto is both
	/// the first match and the fallback for null or unmatched text.
	/// </summary>
	internal static WelriTec.Fields.Shape.HeightRule ParseHeightRule(string value)
	{
		if (value == null)
		{
			return WelriTec.Fields.Shape.HeightRule.Auto;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 5))
		{
			return WelriTec.Fields.Shape.HeightRule.Auto;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 5))
		{
			return WelriTec.Fields.Shape.HeightRule.Exactly;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 5))
		{
			return WelriTec.Fields.Shape.HeightRule.AtLeast;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 5))
		{
			return WelriTec.Fields.Shape.HeightRule.AtLeast;
		}
		return WelriTec.Fields.Shape.HeightRule.Auto;
	}

	/// <summary>
	/// Only AtLeast consults alternate; Exactly and Auto ignore it.
	/// </summary>
	internal static string FormatHeightRule(WelriTec.Fields.Shape.HeightRule value, bool alternate)
	{
		switch (value)
		{
		case WelriTec.Fields.Shape.HeightRule.AtLeast:
			if (alternate)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
		case WelriTec.Fields.Shape.HeightRule.Exactly:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
		case WelriTec.Fields.Shape.HeightRule.Auto:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 19);
		default:
			return "";
		}
	}

	/// <summary>
	/// Unlike ParseHeightRule, the fallback is not the first-tested member, Multiple, but AtLeast.
	/// As a worked case, an unrecognized value gives AtLeast, and FormatLineSpacingRule(AtLeast,
	/// false) then returns the second AtLeast string.
	/// </summary>
	internal static WelriTec.LineSpacingRule ParseLineSpacingRule(string value)
	{
		if (value == null)
		{
			return WelriTec.LineSpacingRule.AtLeast;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 5))
		{
			return WelriTec.LineSpacingRule.Multiple;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 5))
		{
			return WelriTec.LineSpacingRule.Exactly;
		}
		// Two branches, the null check and the final fallback all lead to AtLeast, so that member
		// covers both known and unknown inputs.
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 5))
		{
			return WelriTec.LineSpacingRule.AtLeast;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 5))
		{
			return WelriTec.LineSpacingRule.AtLeast;
		}
		return WelriTec.LineSpacingRule.AtLeast;
	}

	/// <summary>
	/// Covers AtLeast, Exactly and Multiple; alternate matters only for AtLeast, mirroring its two
	/// parse branches.
	/// </summary>
	internal static string FormatLineSpacingRule(WelriTec.LineSpacingRule value, bool alternate)
	{
		switch (value)
		{
		case WelriTec.LineSpacingRule.AtLeast:
			if (alternate)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 8);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 8);
		case WelriTec.LineSpacingRule.Exactly:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 8);
		case WelriTec.LineSpacingRule.Multiple:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 8);
		default:
			return "";
		}
	}

	/// <summary>
	/// Seven comparisons collapse onto five members. Left and Right each have two branches, and
	/// Left is also the result for null or unmatched text.
	/// </summary>
	internal static WelriTec.Documents.HorizontalAlignment ParseHorizontalAlignment(string value)
	{
		if (value == null)
		{
			return WelriTec.Documents.HorizontalAlignment.Left;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 19))
		{
			return WelriTec.Documents.HorizontalAlignment.Left;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 19))
		{
			return WelriTec.Documents.HorizontalAlignment.Left;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 19))
		{
			return WelriTec.Documents.HorizontalAlignment.Center;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 19))
		{
			return WelriTec.Documents.HorizontalAlignment.Right;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 19))
		{
			return WelriTec.Documents.HorizontalAlignment.Right;
		}
		// Justify and Distribute each have a single branch, so only one compared value leads to
		// each of them.
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 19))
		{
			return WelriTec.Documents.HorizontalAlignment.Justify;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 19))
		{
			return WelriTec.Documents.HorizontalAlignment.Distribute;
		}
		return WelriTec.Documents.HorizontalAlignment.Left;
	}

	/// <summary>
	/// There is one return per member and no alternate flag. Left and Right, which each have two
	/// parse branches, are written back through a single fixed string each.
	/// </summary>
	internal static string FormatHorizontalAlignment(WelriTec.Documents.HorizontalAlignment value)
	{
		switch (value)
		{
		case WelriTec.Documents.HorizontalAlignment.Left:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
		case WelriTec.Documents.HorizontalAlignment.Center:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
		case WelriTec.Documents.HorizontalAlignment.Right:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
		case WelriTec.Documents.HorizontalAlignment.Justify:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
		case WelriTec.Documents.HorizontalAlignment.Distribute:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 2);
		default:
			return "";
		}
	}

	/// <summary>
	/// NoLeader is the first match and also the fallback. MiddleDot is reached through either of
	/// two branches, mirroring the alternate choice in FormatTabLeader.
	/// </summary>
	internal static WelriTec.Documents.TabLeader ParseTabLeader(string value)
	{
		if (value == null)
		{
			return WelriTec.Documents.TabLeader.NoLeader;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
		{
			return WelriTec.Documents.TabLeader.NoLeader;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
		{
			return WelriTec.Documents.TabLeader.Dotted;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
		{
			return WelriTec.Documents.TabLeader.Hyphenated;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
		{
			return WelriTec.Documents.TabLeader.Single;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
		{
			return WelriTec.Documents.TabLeader.Heavy;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
		{
			return WelriTec.Documents.TabLeader.MiddleDot;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
		{
			return WelriTec.Documents.TabLeader.MiddleDot;
		}
		return WelriTec.Documents.TabLeader.NoLeader;
	}

	/// <summary>
	/// Every member except MiddleDot ignores alternate; members outside the switch give an empty
	/// string.
	/// </summary>
	internal static string FormatTabLeader(WelriTec.Documents.TabLeader value, bool alternate)
	{
		switch (value)
		{
		case WelriTec.Documents.TabLeader.NoLeader:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 13);
		case WelriTec.Documents.TabLeader.Dotted:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 13);
		case WelriTec.Documents.TabLeader.Hyphenated:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 13);
		case WelriTec.Documents.TabLeader.Single:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 13);
		case WelriTec.Documents.TabLeader.Heavy:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 13);
		case WelriTec.Documents.TabLeader.MiddleDot:
			// When alternate is true, the first MiddleDot return is taken, and when false, the
			// second.
			if (alternate)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 13);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 13);
		default:
			return "";
		}
	}

	/// <summary>
	/// Ten comparisons map onto seven members. Left, Right and List each appear twice, while Clear
	/// is both the first match and the result for null or unmatched text.
	/// </summary>
	internal static WelriTec.Documents.TabJustification ParseTabJustification(string value)
	{
		if (value == null)
		{
			return WelriTec.Documents.TabJustification.Clear;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 15))
		{
			return WelriTec.Documents.TabJustification.Clear;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 15))
		{
			return WelriTec.Documents.TabJustification.Left;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 15))
		{
			return WelriTec.Documents.TabJustification.Left;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 15))
		{
			return WelriTec.Documents.TabJustification.Centered;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 15))
		{
			return WelriTec.Documents.TabJustification.Right;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 15))
		{
			return WelriTec.Documents.TabJustification.Right;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 15))
		{
			return WelriTec.Documents.TabJustification.Decimal;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 15))
		{
			return WelriTec.Documents.TabJustification.Bar;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 15))
		{
			return WelriTec.Documents.TabJustification.List;
		}
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 15))
		{
			return WelriTec.Documents.TabJustification.List;
		}
		return WelriTec.Documents.TabJustification.Clear;
	}

	/// <summary>
	/// Only List reads alternate. Left and Right get one return each despite having two parse
	/// branches, so formatting after parsing writes one fixed string for each of them.
	/// </summary>
	internal static string FormatTabJustification(WelriTec.Documents.TabJustification value, bool alternate)
	{
		switch (value)
		{
		case WelriTec.Documents.TabJustification.Left:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
		case WelriTec.Documents.TabJustification.Centered:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
		case WelriTec.Documents.TabJustification.Right:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
		case WelriTec.Documents.TabJustification.Decimal:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
		case WelriTec.Documents.TabJustification.Bar:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
		case WelriTec.Documents.TabJustification.List:
			// When true, the first List return is used, and when false, the second, matching the
			// two List branches in ParseTabJustification.
			if (alternate)
			{
				return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
			}
			return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
		// Clear is listed last but, being the parser's default, is the case reached whenever a tab
		// value was missing or unrecognized on input.
		case WelriTec.Documents.TabJustification.Clear:
			return Spire.CompoundFile.Doc.ClipboardData.b("", 17);
		default:
			return "";
		}
	}
}
