/*
 * Holds the border lines of one cell format and copies them between a CellFormat7 and this set.
 * Create reads the four edges, the Diagonal and Outline lines, and a diagonal pattern picked by
 * EdgeState. Serialize writes the non-null slots back through ApplyBorder. AreEqual compares two
 * sets slot by slot. Style maps to the Diagonal line and Extension to the Outline line, and
 * IsCustom and IsPrimary choose which diagonal edges Pattern goes to.
 */
using System;

internal class CellStyleSet
{
	internal int Index;

	internal TextStyle2 LeftBorder;

	internal TextStyle2 TopBorder;

	internal TextStyle2 RightBorder;

	internal TextStyle2 BottomBorder;

	internal TextStyle2 Pattern;

	internal TextStyle2 Style;

	internal TextStyle2 Extension;

	internal bool IsCustom;

	internal bool IsPrimary;

	/// <summary>
	/// The line kind is set only when FontName is non-empty, so an empty name keeps the border's
	/// current kind. The formatting is copied in every case.
	/// </summary>
	private void ApplyBorder(TextStyle2 style, BorderFormat border)
	{
		if (style.FontName != null && style.FontName.Length > 0)
		{
			border.Style(CellTokenMapper.ParseKind(style.FontName));
		}
		border.line.CopyFrom(style.Formatting);
	}

	/// <summary>
	/// Null slots are skipped, so the matching borders in format keep their values.
	/// </summary>
	internal void Serialize(CellFormat7 format)
	{
		if (this.LeftBorder != null)
		{
			this.ApplyBorder(this.LeftBorder, format.Annotation2().GetBorder(BorderEdge.Left));
		}
		if (this.RightBorder != null)
		{
			this.ApplyBorder(this.RightBorder, format.Annotation2().GetBorder(BorderEdge.Right));
		}
		if (this.TopBorder != null)
		{
			this.ApplyBorder(this.TopBorder, format.Annotation2().GetBorder(BorderEdge.Top));
		}
		if (this.BottomBorder != null)
		{
			this.ApplyBorder(this.BottomBorder, format.Annotation2().GetBorder(BorderEdge.Bottom));
		}
		// A new BorderFormat replaces any Diagonal or Outline already on the format before the
		// style is applied.
		if (this.Style != null)
		{
			format.Annotation2().Diagonal = new BorderFormat(format.Annotation2(), BorderEdge.Vertical);
			this.ApplyBorder(this.Style, format.Annotation2().Diagonal);
		}
		if (this.Extension != null)
		{
			format.Annotation2().Outline = new BorderFormat(format.Annotation2(), BorderEdge.Horizontal);
			this.ApplyBorder(this.Extension, format.Annotation2().Outline);
		}
		// When both flags are set, the one Pattern is written to both the DiagonalDown and the
		// DiagonalUp edges.
		if (this.Pattern != null)
		{
			if (this.IsCustom)
			{
				this.ApplyBorder(this.Pattern, format.Annotation2().GetBorder(BorderEdge.DiagonalDown));
			}
			if (this.IsPrimary)
			{
				this.ApplyBorder(this.Pattern, format.Annotation2().GetBorder(BorderEdge.DiagonalUp));
			}
		}
	}

	internal static CellStyleSet Create(CellFormat7 format)
	{
		CellStyleSet set = new CellStyleSet();
		set.LeftBorder = TextStyle2.Create(format, BorderEdge.Left);
		set.TopBorder = TextStyle2.Create(format, BorderEdge.Top);
		set.RightBorder = TextStyle2.Create(format, BorderEdge.Right);
		set.BottomBorder = TextStyle2.Create(format, BorderEdge.Bottom);
		if (format.Annotation2().Diagonal != null)
		{
			set.Style = TextStyle2.Create(format.Annotation2().Diagonal);
		}
		if (format.Annotation2().Outline != null)
		{
			set.Extension = TextStyle2.Create(format.Annotation2().Outline);
		}
		// EdgeState is read as two bits: bit 1 sets IsCustom and bit 2 sets IsPrimary, so 3 sets
		// both. Any value outside 0 to 3 leaves both flags false.
		switch (format.Annotation2().EdgeState)
		{
		case 0:
			set.IsCustom = false;
			set.IsPrimary = false;
			break;
		case 1:
			set.IsCustom = true;
			set.IsPrimary = false;
			break;
		case 2:
			set.IsCustom = false;
			set.IsPrimary = true;
			break;
		case 3:
			set.IsCustom = true;
			set.IsPrimary = true;
			break;
		}
		// For EdgeState 3, Pattern is taken from DiagonalDown only. Serialize later writes that
		// same style to both diagonals.
		if (set.IsCustom)
		{
			set.Pattern = TextStyle2.Create(format, BorderEdge.DiagonalDown);
		}
		else if (set.IsPrimary)
		{
			set.Pattern = TextStyle2.Create(format, BorderEdge.DiagonalUp);
		}
		return set;
	}

	/// <summary>
	/// Two nulls are equal, and one null is not. Index is not compared.
	/// </summary>
	internal static bool AreEqual(CellStyleSet first, CellStyleSet second)
	{
		if (first == null)
		{
			return second == null;
		}
		if (second == null)
		{
			return false;
		}
		return TextStyle2.MatchesStyle(first.RightBorder, second.RightBorder)
			&& TextStyle2.MatchesStyle(first.LeftBorder, second.LeftBorder)
			&& TextStyle2.MatchesStyle(first.TopBorder, second.TopBorder)
			&& TextStyle2.MatchesStyle(first.BottomBorder, second.BottomBorder)
			&& TextStyle2.MatchesStyle(first.Pattern, second.Pattern)
			&& TextStyle2.MatchesStyle(first.Style, second.Style)
			&& TextStyle2.MatchesStyle(first.Extension, second.Extension)
			&& first.IsCustom == second.IsCustom
			&& first.IsPrimary == second.IsPrimary;
	}
}
