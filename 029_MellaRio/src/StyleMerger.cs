/*
 * Works out the style for one cell from rules attached to ranges of the workbook, and provides the
 * style-merging helpers that rule evaluation and other callers use. CollectFormats finds every
 * group with a range that contains the cell and sorts those groups' rules by Offset. It evaluates
 * each rule through EvaluateRule and folds the matching formats together with
 * MergeStyleAttributes, where the earliest rule wins. It also collects any gradient, bar or legend
 * renderers the rules yield. ResolveStyle then lays the collected format over a base format. The
 * other merge methods differ only in which target attributes they overwrite, skip or record in a
 * slots table.
 */
using System;
using System.Collections;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

/// <summary>
/// Keeps no state between calls. Each helper changes only the target format it is given and, in the
/// tracked merges, the slots table the caller passes in.
/// </summary>
internal class StyleMerger
{
	/// <summary>
	/// Returns the StyleResult from CollectFormats with its nvn set to the resolved format. When
	/// the cell is null, or no rule produced a format, the resolved format is baseFormat itself.
	/// Otherwise the collected format, read back as nvm, is merged over it, and every attribute
	/// that format flags overwrites the base value.
	/// </summary>
	public static StyleResult ResolveStyle(WorkbookContext context, EvaluationContext2 cell, CellFormat7 baseFormat, bool copyBase)
	{
		StyleResult result;
		CellFormat7 target;
		CellFormat7 conditional;
		if (cell != null)
		{
			result = CollectFormats(context, cell);
			if (result != null)
			{
				if (result.nvm != null)
				{
					target = baseFormat;
					conditional = result.nvm;
					// When copyBase is false, MergeStyleDetails writes straight into the caller's
					// baseFormat. Pass true whenever baseFormat is shared and must stay unchanged;
					// a new CellFormat7 is then filled from it and changed instead.
					if (copyBase)
					{
						target = new CellFormat7(context.ardr());
						target.apam(baseFormat);
					}
					MergeStyleDetails(target, conditional);
					result.nvn = target;
					return result;
				}
				// No rule produced a format, so the renderers in result pass through and the base
				// format is the resolved one.
				result.nvn = baseFormat;
				return result;
			}
			// CollectFormats returns null only for a null cell, which was already excluded above.
			// This return keeps the same fallback shape as the one below.
			return new StyleResult(null, null, baseFormat);
		}
		return new StyleResult(null, null, baseFormat);
	}

	/// <summary>
	/// Copies from source only those attributes that source flags with apam, group by group. Each
	/// group is also gated by a second source check (apbd, apbg, apay, apbe, apbc), and this gating
	/// is the only difference from MergeStyleDetails without its apbf handling. Flagged values
	/// always overwrite the target.
	/// </summary>
	internal static void MergeStyle(CellFormat7 target, CellFormat7 source)
	{
		if (source.apam(RecordKind4.Font) && source.apbd())
		{
			if (source.apam(RecordKind4.FontName))
				target.apbm().ntf(source.apbm().ntk(), source.apbm().nuf());
			if (source.apam(RecordKind4.FontWeight))
				target.apbm().ntl(source.apbm().nty());
			if (source.apam(RecordKind4.FontColor))
			{
				target.apbm().nsr.amze(source.apbm().nsr);
				target.apaj(RecordKind4.FontColor);
			}
			if (source.apam(RecordKind4.FontItalic))
				target.apbm().ntk(source.apbm().ntj());
			if (source.apam(RecordKind4.FontBold))
				target.apbm().ntl(source.apbm().ntd());
			if (source.apam(RecordKind4.FontSize))
				target.apbm().ntf(source.apbm().ntv());
			if (source.apam(RecordKind4.FontStrikeout))
				target.apbm().ntm(source.apbm().ntr());
			if (source.apam(RecordKind4.FontUnderline))
				target.apbm().ntd(source.apbm().ntp());
		}
		if (source.apam(RecordKind4.Borders) && source.apbg())
		{
			if (source.apam(RecordKind4.BorderLeft))
			{
				target.apar().arvp(BorderEdge.Left).akqb(source.apar().arvp(BorderEdge.Left));
				target.apaj(RecordKind4.BorderLeft);
			}
			if (source.apam(RecordKind4.BorderRight))
			{
				target.apar().arvp(BorderEdge.Right).akqb(source.apar().arvp(BorderEdge.Right));
				target.apaj(RecordKind4.BorderRight);
			}
			if (source.apam(RecordKind4.BorderTop))
			{
				target.apar().arvp(BorderEdge.Top).akqb(source.apar().arvp(BorderEdge.Top));
				target.apaj(RecordKind4.BorderTop);
			}
			if (source.apam(RecordKind4.BorderBottom))
			{
				target.apar().arvp(BorderEdge.Bottom).akqb(source.apar().arvp(BorderEdge.Bottom));
				target.apaj(RecordKind4.BorderBottom);
			}
			if (source.apam(RecordKind4.BorderDiagonalUp))
			{
				target.apar().arvp(BorderEdge.DiagonalUp).akqb(source.apar().arvp(BorderEdge.DiagonalUp));
				target.apaj(RecordKind4.BorderDiagonalUp);
			}
			if (source.apam(RecordKind4.BorderDiagonalDown))
			{
				target.apar().arvp(BorderEdge.DiagonalDown).akqb(source.apar().arvp(BorderEdge.DiagonalDown));
				target.apaj(RecordKind4.BorderDiagonalDown);
			}
		}
		if (source.apam(RecordKind4.Pattern) && source.apay())
		{
			// The fill pattern is copied before the background check below, so that check sees the
			// source's pattern whenever source flags FillPattern.
			if (source.apam(RecordKind4.FillPattern))
				target.apam(source.apaq());
			if (source.apam(RecordKind4.ForegroundColor))
			{
				target.aozs.amze(source.aozs);
				target.apaj(RecordKind4.ForegroundColor);
			}
			// A background color on a None or Solid fill becomes the foreground of a solid fill.
			// For example, a target pattern of None with a source background color C ends as Solid
			// with foreground C. With any other pattern, C goes to the target background.
			if (source.apam(RecordKind4.BackgroundColor))
			{
				if (target.apaq() == FillPattern4.None || target.apaq() == FillPattern4.Solid)
				{
					target.apam(FillPattern4.Solid);
					target.aozs.amze(source.aozr);
					target.apaj(RecordKind4.ForegroundColor);
				}
				else
				{
					target.aozr.amze(source.aozr);
					target.apaj(RecordKind4.BackgroundColor);
				}
			}
		}
		if (source.apam(RecordKind4.HorizontalAlignment) && source.apbe())
			target.apaj(source.apbq());
		if (source.apam(RecordKind4.VerticalAlignment) && source.apbe())
			target.apav(source.apbn());
		if (source.apam(RecordKind4.WrapText) && source.apbe())
			target.apao(source.apbk());
		// Protection copies two values together under one flag.
		if (source.apam(RecordKind4.Protection) && source.apbc())
		{
			target.apav(source.apbu());
			target.apam(source.apbs());
		}
	}

	/// <summary>
	/// Overwrites the target with every attribute the source flags, with no second gate per group.
	/// ResolveStyle uses it to lay the collected rule format over the base format.
	/// </summary>
	internal static void MergeStyleDetails(CellFormat7 target, CellFormat7 source)
	{
		if (source.apam(RecordKind4.Font))
		{
			if (source.apam(RecordKind4.FontName))
				target.apbm().ntf(source.apbm().ntk(), source.apbm().nuf());
			if (source.apam(RecordKind4.FontWeight))
				target.apbm().ntl(source.apbm().nty());
			if (source.apam(RecordKind4.FontColor))
			{
				target.apbm().nsr.amze(source.apbm().nsr);
				target.apaj(RecordKind4.FontColor);
			}
			if (source.apam(RecordKind4.FontItalic))
				target.apbm().ntk(source.apbm().ntj());
			if (source.apam(RecordKind4.FontBold))
				target.apbm().ntl(source.apbm().ntd());
			if (source.apam(RecordKind4.FontSize))
				target.apbm().ntf(source.apbm().ntv());
			if (source.apam(RecordKind4.FontStrikeout))
				target.apbm().ntm(source.apbm().ntr());
			if (source.apam(RecordKind4.FontUnderline))
				target.apbm().ntd(source.apbm().ntp());
		}
		if (source.apam(RecordKind4.Borders))
		{
			if (source.apam(RecordKind4.BorderLeft))
			{
				target.apar().arvp(BorderEdge.Left).akqb(source.apar().arvp(BorderEdge.Left));
				target.apaj(RecordKind4.BorderLeft);
			}
			if (source.apam(RecordKind4.BorderRight))
			{
				target.apar().arvp(BorderEdge.Right).akqb(source.apar().arvp(BorderEdge.Right));
				target.apaj(RecordKind4.BorderRight);
			}
			if (source.apam(RecordKind4.BorderTop))
			{
				target.apar().arvp(BorderEdge.Top).akqb(source.apar().arvp(BorderEdge.Top));
				target.apaj(RecordKind4.BorderTop);
			}
			if (source.apam(RecordKind4.BorderBottom))
			{
				target.apar().arvp(BorderEdge.Bottom).akqb(source.apar().arvp(BorderEdge.Bottom));
				target.apaj(RecordKind4.BorderBottom);
			}
			if (source.apam(RecordKind4.BorderDiagonalUp))
			{
				target.apar().arvp(BorderEdge.DiagonalUp).akqb(source.apar().arvp(BorderEdge.DiagonalUp));
				target.apaj(RecordKind4.BorderDiagonalUp);
			}
			if (source.apam(RecordKind4.BorderDiagonalDown))
			{
				target.apar().arvp(BorderEdge.DiagonalDown).akqb(source.apar().arvp(BorderEdge.DiagonalDown));
				target.apaj(RecordKind4.BorderDiagonalDown);
			}
		}
		if (source.apam(RecordKind4.Pattern))
		{
			// Turns off the target's apbf state before a source fill is applied, so a flagged
			// pattern replaces it rather than sitting beside it.
			if (target.apbf())
				target.apap(false);
			if (source.apam(RecordKind4.FillPattern))
				target.apam(source.apaq());
			if (source.apam(RecordKind4.ForegroundColor))
			{
				target.aozs.amze(source.aozs);
				target.apaj(RecordKind4.ForegroundColor);
			}
			if (source.apam(RecordKind4.BackgroundColor))
			{
				if (target.apaq() == FillPattern4.None || target.apaq() == FillPattern4.Solid)
				{
					// The solid-fill branch also turns apbf off, since the background color is
					// being turned into a plain solid foreground.
					target.apap(false);
					target.apam(FillPattern4.Solid);
					target.aozs.amze(source.aozr);
					target.apaj(RecordKind4.ForegroundColor);
				}
				else
				{
					target.aozr.amze(source.aozr);
					target.apaj(RecordKind4.BackgroundColor);
				}
			}
		}
		// Runs after the pattern block, so a source with apbf set replaces whatever pattern was
		// just copied. It sets apbf on the target, copies the four apbf-related values, and marks
		// both colors as set.
		if (source.apbf())
		{
			target.apap(true);
			target.apaj(source.apcc());
			target.apam(source.apcb());
			target.apam(source.apau());
			target.apaj(RecordKind4.ForegroundColor);
			target.apaj(source.apat());
			target.apaj(RecordKind4.BackgroundColor);
		}
		if (source.apam(RecordKind4.HorizontalAlignment))
			target.apaj(source.apbq());
		if (source.apam(RecordKind4.VerticalAlignment))
			target.apav(source.apbn());
		if (source.apam(RecordKind4.WrapText))
			target.apao(source.apbk());
		if (source.apam(RecordKind4.Protection))
		{
			target.apav(source.apbu());
			target.apam(source.apbs());
		}
	}

	/// <summary>
	/// First wins: a flagged source attribute is copied only where the target does not already flag
	/// that attribute. CollectFormats calls it in Offset order, so for each attribute the value
	/// from the lowest-Offset matching rule is kept.
	/// </summary>
	internal static void MergeStyleAttributes(CellFormat7 target, CellFormat7 source)
	{
		if (source.apam(RecordKind4.Font))
		{
			if (source.apam(RecordKind4.FontName) && !target.apam(RecordKind4.FontName))
				target.apbm().ntf(source.apbm().ntk(), source.apbm().nuf());
			if (source.apam(RecordKind4.FontWeight) && !target.apam(RecordKind4.FontWeight))
				target.apbm().ntl(source.apbm().nty());
			if (source.apam(RecordKind4.FontColor) && !target.apam(RecordKind4.FontColor))
			{
				target.apbm().nsr.amze(source.apbm().nsr);
				target.apaj(RecordKind4.FontColor);
			}
			if (source.apam(RecordKind4.FontItalic) && !target.apam(RecordKind4.FontItalic))
				target.apbm().ntk(source.apbm().ntj());
			if (source.apam(RecordKind4.FontBold) && !target.apam(RecordKind4.FontBold))
				target.apbm().ntl(source.apbm().ntd());
			if (source.apam(RecordKind4.FontSize) && !target.apam(RecordKind4.FontSize))
				target.apbm().ntf(source.apbm().ntv());
			if (source.apam(RecordKind4.FontStrikeout) && !target.apam(RecordKind4.FontStrikeout))
				target.apbm().ntm(source.apbm().ntr());
			if (source.apam(RecordKind4.FontUnderline) && !target.apam(RecordKind4.FontUnderline))
				target.apbm().ntd(source.apbm().ntp());
		}
		if (source.apam(RecordKind4.Borders))
		{
			if (source.apam(RecordKind4.BorderLeft) && !target.apam(RecordKind4.BorderLeft))
			{
				target.apar().arvp(BorderEdge.Left).akqb(source.apar().arvp(BorderEdge.Left));
				target.apaj(RecordKind4.BorderLeft);
			}
			if (source.apam(RecordKind4.BorderRight) && !target.apam(RecordKind4.BorderRight))
			{
				target.apar().arvp(BorderEdge.Right).akqb(source.apar().arvp(BorderEdge.Right));
				target.apaj(RecordKind4.BorderRight);
			}
			if (source.apam(RecordKind4.BorderTop) && !target.apam(RecordKind4.BorderTop))
			{
				target.apar().arvp(BorderEdge.Top).akqb(source.apar().arvp(BorderEdge.Top));
				target.apaj(RecordKind4.BorderTop);
			}
			if (source.apam(RecordKind4.BorderBottom) && !target.apam(RecordKind4.BorderBottom))
			{
				target.apar().arvp(BorderEdge.Bottom).akqb(source.apar().arvp(BorderEdge.Bottom));
				target.apaj(RecordKind4.BorderBottom);
			}
			if (source.apam(RecordKind4.BorderDiagonalUp) && !target.apam(RecordKind4.BorderDiagonalUp))
			{
				target.apar().arvp(BorderEdge.DiagonalUp).akqb(source.apar().arvp(BorderEdge.DiagonalUp));
				target.apaj(RecordKind4.BorderDiagonalUp);
			}
			if (source.apam(RecordKind4.BorderDiagonalDown) && !target.apam(RecordKind4.BorderDiagonalDown))
			{
				target.apar().arvp(BorderEdge.DiagonalDown).akqb(source.apar().arvp(BorderEdge.DiagonalDown));
				target.apaj(RecordKind4.BorderDiagonalDown);
			}
		}
		if (source.apam(RecordKind4.Pattern))
		{
			if (source.apam(RecordKind4.FillPattern) && !target.apam(RecordKind4.FillPattern))
				target.apam(source.apaq());
			if (source.apam(RecordKind4.ForegroundColor) && !target.apam(RecordKind4.ForegroundColor))
			{
				target.aozs.amze(source.aozs);
				target.apaj(RecordKind4.ForegroundColor);
			}
			if (source.apam(RecordKind4.BackgroundColor))
			{
				// For a None or Solid target fill, the source background becomes the solid
				// foreground only if no foreground is flagged yet. For other patterns, it goes to
				// the background only if none is flagged yet.
				if (target.apaq() == FillPattern4.None || target.apaq() == FillPattern4.Solid)
				{
					if (!target.apam(RecordKind4.ForegroundColor))
					{
						target.apap(false);
						target.apam(FillPattern4.Solid);
						target.aozs.amze(source.aozr);
						target.apaj(RecordKind4.ForegroundColor);
					}
				}
				else if (!target.apam(RecordKind4.BackgroundColor))
				{
					target.aozr.amze(source.aozr);
					target.apaj(RecordKind4.BackgroundColor);
				}
			}
		}
		// Unlike the attribute copies above, this block has no first-wins check, so any later
		// source with apbf set replaces the earlier values.
		if (source.apbf())
		{
			target.apap(true);
			target.apaj(source.apcc());
			target.apam(source.apcb());
			target.apam(source.apau());
			target.apaj(RecordKind4.ForegroundColor);
			target.apaj(source.apat());
			target.apaj(RecordKind4.BackgroundColor);
		}
		if (source.apam(RecordKind4.HorizontalAlignment) && !target.apam(RecordKind4.HorizontalAlignment))
			target.apaj(source.apbq());
		if (source.apam(RecordKind4.VerticalAlignment) && !target.apam(RecordKind4.VerticalAlignment))
			target.apav(source.apbn());
		if (source.apam(RecordKind4.WrapText) && !target.apam(RecordKind4.WrapText))
			target.apao(source.apbk());
		if (source.apam(RecordKind4.Protection) && !target.apam(RecordKind4.Protection))
		{
			target.apav(source.apbu());
			target.apam(source.apbs());
		}
	}

	/// <summary>
	/// A mixed merge. Most font attributes and the foreground color are first-wins, while borders,
	/// fill pattern, background, apbf values, alignment, wrap and protection always overwrite.
	/// reference is read only for its font color.
	/// </summary>
	internal static void OverrideStyle(CellFormat7 target, CellFormat7 source, CellFormat7 reference)
	{
		if (source.apam(RecordKind4.Font))
		{
			if (source.apam(RecordKind4.FontName) && !target.apam(RecordKind4.FontName))
				target.apbm().ntf(source.apbm().ntk(), source.apbm().nuf());
			if (source.apam(RecordKind4.FontWeight) && !target.apam(RecordKind4.FontWeight))
				target.apbm().ntl(source.apbm().nty());
			// The font color is replaced when the target has no apbl value, or when its color
			// compares true under amzg against the reference's font color. That lets a target that
			// still carries the reference color take the source color.
			if (source.apam(RecordKind4.FontColor) && (target.apbl() == null || target.apbl().nsr.amzg(reference.apbm().nsr)))
			{
				target.apbm().nsr.amze(source.apbm().nsr);
				target.apaj(RecordKind4.FontColor);
			}
			if (source.apam(RecordKind4.FontItalic) && !target.apam(RecordKind4.FontItalic))
				target.apbm().ntk(source.apbm().ntj());
			if (source.apam(RecordKind4.FontBold) && !target.apam(RecordKind4.FontBold))
				target.apbm().ntl(source.apbm().ntd());
			if (source.apam(RecordKind4.FontSize) && !target.apam(RecordKind4.FontSize))
				target.apbm().ntf(source.apbm().ntv());
			if (source.apam(RecordKind4.FontStrikeout) && !target.apam(RecordKind4.FontStrikeout))
				target.apbm().ntm(source.apbm().ntr());
			if (source.apam(RecordKind4.FontUnderline) && !target.apam(RecordKind4.FontUnderline))
				target.apbm().ntd(source.apbm().ntp());
		}
		if (source.apam(RecordKind4.Borders))
		{
			if (source.apam(RecordKind4.BorderLeft))
			{
				target.apar().arvp(BorderEdge.Left).akqb(source.apar().arvp(BorderEdge.Left));
				target.apaj(RecordKind4.BorderLeft);
			}
			if (source.apam(RecordKind4.BorderRight))
			{
				target.apar().arvp(BorderEdge.Right).akqb(source.apar().arvp(BorderEdge.Right));
				target.apaj(RecordKind4.BorderRight);
			}
			if (source.apam(RecordKind4.BorderTop))
			{
				target.apar().arvp(BorderEdge.Top).akqb(source.apar().arvp(BorderEdge.Top));
				target.apaj(RecordKind4.BorderTop);
			}
			if (source.apam(RecordKind4.BorderBottom))
			{
				target.apar().arvp(BorderEdge.Bottom).akqb(source.apar().arvp(BorderEdge.Bottom));
				target.apaj(RecordKind4.BorderBottom);
			}
			if (source.apam(RecordKind4.BorderDiagonalUp))
			{
				target.apar().arvp(BorderEdge.DiagonalUp).akqb(source.apar().arvp(BorderEdge.DiagonalUp));
				target.apaj(RecordKind4.BorderDiagonalUp);
			}
			if (source.apam(RecordKind4.BorderDiagonalDown))
			{
				target.apar().arvp(BorderEdge.DiagonalDown).akqb(source.apar().arvp(BorderEdge.DiagonalDown));
				target.apaj(RecordKind4.BorderDiagonalDown);
			}
		}
		if (source.apam(RecordKind4.Pattern))
		{
			if (source.apam(RecordKind4.FillPattern))
				target.apam(source.apaq());
			if (source.apam(RecordKind4.ForegroundColor) && !target.apam(RecordKind4.ForegroundColor))
			{
				target.aozs.amze(source.aozs);
				target.apaj(RecordKind4.ForegroundColor);
			}
			if (source.apam(RecordKind4.BackgroundColor))
			{
				if (target.apaq() == FillPattern4.None || target.apaq() == FillPattern4.Solid)
				{
					target.apap(false);
					target.apam(FillPattern4.Solid);
					target.aozs.amze(source.aozr);
					target.apaj(RecordKind4.ForegroundColor);
				}
				else
				{
					target.aozr.amze(source.aozr);
					target.apaj(RecordKind4.BackgroundColor);
				}
			}
		}
		if (source.apbf())
		{
			target.apap(true);
			target.apaj(source.apcc());
			target.apam(source.apcb());
			target.apam(source.apau());
			target.apaj(RecordKind4.ForegroundColor);
			target.apaj(source.apat());
			target.apaj(RecordKind4.BackgroundColor);
		}
		if (source.apam(RecordKind4.HorizontalAlignment))
			target.apaj(source.apbq());
		if (source.apam(RecordKind4.VerticalAlignment))
			target.apav(source.apbn());
		if (source.apam(RecordKind4.WrapText))
			target.apao(source.apbk());
		if (source.apam(RecordKind4.Protection))
		{
			target.apav(source.apbu());
			target.apam(source.apbs());
		}
	}

	/// <summary>
	/// Like MergeStyleDetails for fonts and fill, but each border edge is copied only when its
	/// option allows it. Every edge written records elementType in slots under that BorderEdge, so
	/// across calls the last element to set an edge owns it. Alignment, wrap, protection and apbf
	/// are not merged.
	/// </summary>
	internal static void MergeStyleTracked(CellFormat7 target, CellFormat7 source, MergeOptions options, TableStyleElementType elementType, Hashtable slots)
	{
		if (source.apam(RecordKind4.Font))
		{
			if (source.apam(RecordKind4.FontName))
				target.apbm().ntf(source.apbm().ntk(), source.apbm().nuf());
			if (source.apam(RecordKind4.FontWeight))
				target.apbm().ntl(source.apbm().nty());
			if (source.apam(RecordKind4.FontColor))
			{
				target.apbm().nsr.amze(source.apbm().nsr);
				target.apaj(RecordKind4.FontColor);
			}
			if (source.apam(RecordKind4.FontItalic))
				target.apbm().ntk(source.apbm().ntj());
			if (source.apam(RecordKind4.FontBold))
				target.apbm().ntl(source.apbm().ntd());
			if (source.apam(RecordKind4.FontSize))
				target.apbm().ntf(source.apbm().ntv());
			if (source.apam(RecordKind4.FontStrikeout))
				target.apbm().ntm(source.apbm().ntr());
			if (source.apam(RecordKind4.FontUnderline))
				target.apbm().ntd(source.apbm().ntp());
		}
		if (source.apam(RecordKind4.Borders))
		{
			// gkd, gke, gkb and gkc gate the left, right, top and bottom edges of the source.
			if (source.apam(RecordKind4.BorderLeft) && options.gkd)
			{
				target.apar().arvp(BorderEdge.Left).akqb(source.apar().arvp(BorderEdge.Left));
				slots[BorderEdge.Left] = (int)elementType;
				target.apaj(RecordKind4.BorderLeft);
			}
			if (source.apam(RecordKind4.BorderRight) && options.gke)
			{
				target.apar().arvp(BorderEdge.Right).akqb(source.apar().arvp(BorderEdge.Right));
				slots[BorderEdge.Right] = (int)elementType;
				target.apaj(RecordKind4.BorderRight);
			}
			if (source.apam(RecordKind4.BorderTop) && options.gkb)
			{
				target.apar().arvp(BorderEdge.Top).akqb(source.apar().arvp(BorderEdge.Top));
				slots[BorderEdge.Top] = (int)elementType;
				target.apaj(RecordKind4.BorderTop);
			}
			if (source.apam(RecordKind4.BorderBottom) && options.gkc)
			{
				target.apar().arvp(BorderEdge.Bottom).akqb(source.apar().arvp(BorderEdge.Bottom));
				slots[BorderEdge.Bottom] = (int)elementType;
				target.apaj(RecordKind4.BorderBottom);
			}
			// When the source has an arvm border, it fills top or bottom only where gkf or gkg is
			// set and that edge's own option is off. An edge copied above is therefore never
			// replaced by arvm.
			if (source.apar().arvm() != null)
			{
				if (options.gkf && !options.gkb)
				{
					target.apar().arvp(BorderEdge.Top).akqb(source.apar().arvm());
					slots[BorderEdge.Top] = (int)elementType;
					target.apaj(RecordKind4.BorderTop);
				}
				if (options.gkg && !options.gkc)
				{
					target.apar().arvp(BorderEdge.Bottom).akqb(source.apar().arvm());
					slots[BorderEdge.Bottom] = (int)elementType;
					target.apaj(RecordKind4.BorderBottom);
				}
			}
			// arvo fills left and right the same way, using gkh and gki, and only where gkd or gke
			// is off.
			if (source.apar().arvo() != null)
			{
				if (options.gkh && !options.gkd)
				{
					target.apar().arvp(BorderEdge.Left).akqb(source.apar().arvo());
					slots[BorderEdge.Left] = (int)elementType;
					target.apaj(RecordKind4.BorderLeft);
				}
				if (options.gki && !options.gke)
				{
					target.apar().arvp(BorderEdge.Right).akqb(source.apar().arvo());
					slots[BorderEdge.Right] = (int)elementType;
					target.apaj(RecordKind4.BorderRight);
				}
			}
		}
		if (source.apam(RecordKind4.Pattern))
		{
			if (source.apam(RecordKind4.FillPattern))
				target.apam(source.apaq());
			if (source.apam(RecordKind4.ForegroundColor))
			{
				target.aozs.amze(source.aozs);
				target.apaj(RecordKind4.ForegroundColor);
			}
			if (source.apam(RecordKind4.BackgroundColor))
			{
				if (target.apaq() == FillPattern4.None || target.apaq() == FillPattern4.Solid)
				{
					target.apam(FillPattern4.Solid);
					target.aozs.amze(source.aozr);
					target.apaj(RecordKind4.ForegroundColor);
					// This return is the last step of the method, so the solid branch ends the
					// same way the other branch does.
					return;
				}
				target.aozr.amze(source.aozr);
				target.apaj(RecordKind4.BackgroundColor);
			}
		}
	}

	/// <summary>
	/// Same border rules as MergeStyleTracked, but it records the caller's index in slots instead
	/// of an element type. It also overwrites alignment and wrap, though not protection or apbf.
	/// </summary>
	internal static void MergeStyleTrackedIndex(CellFormat7 target, CellFormat7 source, MergeOptions options, int index, Hashtable slots)
	{
		if (source.apam(RecordKind4.Font))
		{
			if (source.apam(RecordKind4.FontName))
				target.apbm().ntf(source.apbm().ntk(), source.apbm().nuf());
			if (source.apam(RecordKind4.FontWeight))
				target.apbm().ntl(source.apbm().nty());
			if (source.apam(RecordKind4.FontColor))
			{
				target.apbm().nsr.amze(source.apbm().nsr);
				target.apaj(RecordKind4.FontColor);
			}
			if (source.apam(RecordKind4.FontItalic))
				target.apbm().ntk(source.apbm().ntj());
			if (source.apam(RecordKind4.FontBold))
				target.apbm().ntl(source.apbm().ntd());
			if (source.apam(RecordKind4.FontSize))
				target.apbm().ntf(source.apbm().ntv());
			if (source.apam(RecordKind4.FontStrikeout))
				target.apbm().ntm(source.apbm().ntr());
			if (source.apam(RecordKind4.FontUnderline))
				target.apbm().ntd(source.apbm().ntp());
		}
		if (source.apam(RecordKind4.Borders))
		{
			if (source.apam(RecordKind4.BorderLeft) && options.gkd)
			{
				target.apar().arvp(BorderEdge.Left).akqb(source.apar().arvp(BorderEdge.Left));
				slots[BorderEdge.Left] = index;
				target.apaj(RecordKind4.BorderLeft);
			}
			if (source.apam(RecordKind4.BorderRight) && options.gke)
			{
				target.apar().arvp(BorderEdge.Right).akqb(source.apar().arvp(BorderEdge.Right));
				slots[BorderEdge.Right] = index;
				target.apaj(RecordKind4.BorderRight);
			}
			if (source.apam(RecordKind4.BorderTop) && options.gkb)
			{
				target.apar().arvp(BorderEdge.Top).akqb(source.apar().arvp(BorderEdge.Top));
				slots[BorderEdge.Top] = index;
				target.apaj(RecordKind4.BorderTop);
			}
			if (source.apam(RecordKind4.BorderBottom) && options.gkc)
			{
				target.apar().arvp(BorderEdge.Bottom).akqb(source.apar().arvp(BorderEdge.Bottom));
				slots[BorderEdge.Bottom] = index;
				target.apaj(RecordKind4.BorderBottom);
			}
			if (source.apar().arvm() != null)
			{
				if (options.gkf && !options.gkb)
				{
					target.apar().arvp(BorderEdge.Top).akqb(source.apar().arvm());
					slots[BorderEdge.Top] = index;
					target.apaj(RecordKind4.BorderTop);
				}
				if (options.gkg && !options.gkc)
				{
					target.apar().arvp(BorderEdge.Bottom).akqb(source.apar().arvm());
					slots[BorderEdge.Bottom] = index;
					target.apaj(RecordKind4.BorderBottom);
				}
			}
			if (source.apar().arvo() != null)
			{
				if (options.gkh && !options.gkd)
				{
					target.apar().arvp(BorderEdge.Left).akqb(source.apar().arvo());
					slots[BorderEdge.Left] = index;
					target.apaj(RecordKind4.BorderLeft);
				}
				if (options.gki && !options.gke)
				{
					target.apar().arvp(BorderEdge.Right).akqb(source.apar().arvo());
					slots[BorderEdge.Right] = index;
					target.apaj(RecordKind4.BorderRight);
				}
			}
		}
		if (source.apam(RecordKind4.Pattern))
		{
			if (source.apam(RecordKind4.FillPattern))
				target.apam(source.apaq());
			if (source.apam(RecordKind4.ForegroundColor))
			{
				target.aozs.amze(source.aozs);
				target.apaj(RecordKind4.ForegroundColor);
			}
			if (source.apam(RecordKind4.BackgroundColor))
			{
				if (target.apaq() == FillPattern4.None || target.apaq() == FillPattern4.Solid)
				{
					target.apam(FillPattern4.Solid);
					target.aozs.amze(source.aozr);
					target.apaj(RecordKind4.ForegroundColor);
				}
				else
				{
					target.aozr.amze(source.aozr);
					target.apaj(RecordKind4.BackgroundColor);
				}
			}
		}
		if (source.apam(RecordKind4.HorizontalAlignment))
			target.apaj(source.apbq());
		if (source.apam(RecordKind4.VerticalAlignment))
			target.apav(source.apbn());
		if (source.apam(RecordKind4.WrapText))
			target.apao(source.apbk());
	}

	/// <summary>
	/// Returns the first group, in GroupCollection order, that has any range containing the cell,
	/// or null if there is none or the cell is null.
	/// </summary>
	internal static CellCollection2 FindRangeEntry(WorkbookContext context, EvaluationContext2 cell)
	{
		if (cell == null) return null;
		GroupCollection groups;
		int i;
		CellCollection2 entry;
		int j;
		CellRange5 range;
		groups = context.argw();
		for (i = 0; i < groups.Count; i++)
		{
			entry = groups.aalk(i);
			for (j = 0; j < entry.ranges.Count; j++)
			{
				range = (CellRange5)entry.ranges[j];
				// A range is skipped when the row lies outside afra..lastColumn or the column lies
				// outside afrc..afrd. Both bounds are inclusive, so a range with afra 2,
				// lastColumn 5, afrc 1 and afrd 3 contains row 5, column 3.
				if (range.afra > cell.GetRow() || range.lastColumn < cell.GetRow()
					|| range.afrc > cell.GetColumn() || range.afrd < cell.GetColumn())
					continue;
				return entry;
			}
		}
		return null;
	}

	/// <summary>
	/// Builds a new list sorted by Offset, ascending, by insertion and leaves the input list
	/// unchanged. The cost is quadratic in the number of entries.
	/// </summary>
	internal static ArrayList SortEntries(ArrayList entries)
	{
		ArrayList sorted;
		int i;
		FormulaCell item;
		bool inserted;
		int j;
		FormulaCell existing;
		sorted = new ArrayList();
		for (i = 0; i < entries.Count; i++)
		{
			item = (FormulaCell)entries[i];
			inserted = false;
			for (j = 0; j < sorted.Count; j++)
			{
				existing = (FormulaCell)sorted[j];
				// An item goes in before the first entry with a strictly larger Offset, so equal
				// Offsets keep their input order. Offsets 3, 1, 3, 2 become 1, 2, 3, 3, with the
				// two 3s in their original order.
				if (existing.Offset() > item.Offset())
				{
					sorted.Insert(j, item);
					inserted = true;
					break;
				}
			}
			if (inserted) continue;
			sorted.Add(item);
		}
		return sorted;
	}

	/// <summary>
	/// Gathers the rules of every group that covers the cell, sorts them by Offset and evaluates
	/// each one. Formats that match are merged first-wins into one CellFormat7. Non-format results
	/// are kept in a Hashtable of renderers, and both are returned in a StyleResult. A shared rule
	/// that matches ends the scan at once.
	/// </summary>
	private static StyleResult CollectFormats(WorkbookContext context, EvaluationContext2 cell)
	{
		if (cell == null) return null;
		GroupCollection groups = context.argw();
		StorageRouter storage = context.ardr().ffz();
		// The storage router is switched with ApplyFlag(true) before any rule is read through it,
		// and this method does not switch it back.
		storage.ApplyFlag(true);
		CellFormat7 format = null;
		BarRendererBase renderer = null;
		ArrayList entries = new ArrayList();
		Hashtable renderers = new Hashtable();
		for (int i = 0; i < groups.Count; i++)
		{
			CellCollection2 group = groups.aalk(i);
			for (int n = 0; n < group.ranges.Count; n++)
			{
				CellRange5 range = (CellRange5)group.ranges[n];
				if (range.afra > cell.GetRow() || range.lastColumn < cell.GetRow() || range.afrc > cell.GetColumn() || range.afrd < cell.GetColumn())
					continue;
				entries.AddRange(group.CellList());
				// The break makes sure a group's rule list is added only once, even when several
				// of its ranges contain the cell.
				break;
			}
		}
		if (entries.Count <= 0)
			return new StyleResult(format, renderers, null);
		ArrayList sorted = SortEntries(entries);
		for (int s = 0; s < sorted.Count; s++)
		{
			FormulaCell rule = (FormulaCell)sorted[s];
			CellCollection2 owner = rule.Context;
			// ruleRange is the first range of the rule's owner that contains the cell. If none
			// does, it is left as the last range examined, or the default value when the owner has
			// no ranges.
			CellRange5 ruleRange = default(CellRange5);
			for (int k = 0; k < owner.ranges.Count; k++)
			{
				ruleRange = (CellRange5)owner.ranges[k];
				if (ruleRange.afra > cell.GetRow() || ruleRange.lastColumn < cell.GetRow() || ruleRange.afrc > cell.GetColumn() || ruleRange.afrd < cell.GetColumn())
					continue;
				break;
			}
			// A null result means the rule did not match or could not be evaluated, and the rule
			// is skipped.
			object value = EvaluateRule(context, cell, rule, storage, ruleRange);
			if (value == null)
				continue;
			bool isFormat = value is CellFormat7;
			if (isFormat)
			{
				if (format == null)
					format = new CellFormat7(context.ardr());
				MergeStyleAttributes(format, (CellFormat7)value);
			}
			// A matching shared rule stops evaluation. If it gave a format, only the accumulated
			// format is returned. Otherwise its value is stored under its ToString key and only
			// the renderers are returned, so any format merged so far is dropped.
			if (rule.IsShared())
			{
				if (isFormat)
					return new StyleResult(format, null, null);
				if (!renderers.ContainsKey(value.ToString()))
					renderers[value.ToString()] = value;
				return new StyleResult(null, renderers, null);
			}
			if (isFormat)
				continue;
			renderer = value as BarRendererBase;
			// A color-scale renderer is ignored once the accumulated format already flags a fill
			// pattern, so a rule fill takes precedence over a gradient.
			if (format != null && format.apam(RecordKind4.Pattern) && renderer is GradientPainter)
				continue;
			if (renderer == null)
				continue;
			// Each renderer kind is stored under the key that CellsColor.b returns for 18, and
			// only while that key is absent, so the lowest-Offset renderer to reach it is kept.
			// Any other BarRendererBase type is ignored.
			if (renderer is GradientPainter && !renderers.Contains(CellsColor.b("", 18)))
			{
				renderers[CellsColor.b("", 18)] = renderer;
				continue;
			}
			if (renderer is BarLayerRenderer && !renderers.Contains(CellsColor.b("", 18)))
			{
				renderers[CellsColor.b("", 18)] = renderer;
				continue;
			}
			if (renderer is LegendPainter && !renderers.Contains(CellsColor.b("", 18)))
				renderers[CellsColor.b("", 18)] = renderer;
		}
		return new StyleResult(format, renderers, null);
	}

	/// <summary>
	/// Reads the cell value through lnp and normalizes it for comparison. An Int32 becomes a
	/// double, so 7 becomes 7.0. A string that passes NameValidator.adjw is converted by
	/// ValueConverter4.adtk. Null and all other values are returned unchanged.
	/// </summary>
	private static object GetCellValue(EvaluationContext2 cell)
	{
		object value;
		TypeCode code;
		value = cell.lnp();
		if (value == null)
			return value;
		code = Type.GetTypeCode(value.GetType());
		if (code == TypeCode.Int32)
		{
			value = (double)((int)value);
			return value;
		}
		if (code == TypeCode.String)
		{
			if (NameValidator.adjw((string)value))
				return ValueConverter4.adtk((string)value);
			return value;
		}
		return value;
	}

	/// <summary>
	/// Tests the cell value against two bounds with ReferenceResolver.qgc. Any comparison that
	/// yields null or a non-bool makes the result false.
	/// </summary>
	private static bool EvaluateBetween(string op, object lower, object upper, EvaluationContext2 cell, bool flag)
	{
		object value = GetCellValue(cell);
		object ordered = ReferenceResolver.qgc(lower, upper, CellsColor.b("", 9), flag);
		if (ordered == null)
			return false;
		if (!(ordered is bool))
			return false;
		// When the first comparison of the bounds is false, the bounds are swapped, so the test
		// does not depend on the order they were given in. Bounds 10 and 1 are used as 1 and 10.
		if (!(bool)ordered)
		{
			object swap = lower;
			lower = upper;
			upper = swap;
		}
		object aboveLower = ReferenceResolver.qgc(lower, value, CellsColor.b("", 9), flag);
		object belowUpper = ReferenceResolver.qgc(value, upper, CellsColor.b("", 9), flag);
		if (aboveLower == null || belowUpper == null)
			return false;
		if (!(aboveLower is bool) || !(belowUpper is bool))
			return false;
		// The two branches return the inside test, where both comparisons hold, or its negation,
		// where either fails. An op that matches neither string, or a null op, yields false.
		string kind = op;
		if (kind == null)
			return false;
		if (kind == CellsColor.b("", 9))
			return (bool)aboveLower && (bool)belowUpper;
		if (kind == CellsColor.b("", 9))
			return !(bool)aboveLower || !(bool)belowUpper;
		return false;
	}

	/// <summary>
	/// Applies op to the cell value and the operand through qgc. Only a bool result counts; null or
	/// any other type gives false.
	/// </summary>
	private static bool EvaluateComparison(string op, object operand, EvaluationContext2 cell, bool flag)
	{
		object value = GetCellValue(cell);
		object result = ReferenceResolver.qgc(value, operand, op, flag);
		if (result != null)
		{
			if (result is bool)
				return (bool)result;
			return false;
		}
		return false;
	}

	/// <summary>
	/// Evaluates one rule for the cell. It returns the rule's Parsed value when a formula or
	/// comparison rule holds, a new renderer for color-scale, data-bar or icon-set rules, and null
	/// when the rule does not apply. EnsureTokens runs before any mode or token data is read.
	/// </summary>
	private static object EvaluateRule(WorkbookContext context, EvaluationContext2 cell, FormulaCell rule, StorageRouter storage, CellRange5 range)
	{
		rule.EnsureTokens();
		switch (rule.Mode)
		{
			case ValueKind3.CellValue:
			case ValueKind3.ColorScale:
			case ValueKind3.DataBar:
			case ValueKind3.IconSet:
				break;
			// Modes not listed above are formula rules. The token bytes are parsed for this cell
			// and evaluated through storage. The result is converted with ValueConverter.lhm, and
			// only a converted boolean true counts as a match.
			default:
				if (rule.TokenBytes() == null)
					return null;
				SpreadsheetNode expression = context.ardr().ffy().aoxm(cell, rule.TokenBytes(), -1);
				object result = null;
				if (expression != null)
				{
					result = storage.ReadRecord(expression, cell);
					if (result != null)
						result = ValueConverter.lhm(result, context.ardr().fev().ahgo().abzi());
				}
				if (result == null)
					return null;
				if (!(result is bool))
					return null;
				if (!(bool)result)
					return null;
				return rule.Parsed;
		}
		// For the value modes, the category decides the renderer. Each renderer is built only when
		// its definition (SharedFormula, ArrayFormula or Validation) is present, and it gets the
		// storage, the cell and the matched range.
		if (rule.Category() == ValueKind3.IconSet && rule.SharedFormula() != null)
			return new LegendPainter(rule.SharedFormula(), storage, cell, range);
		if (rule.Category() == ValueKind3.DataBar && rule.ArrayFormula() != null)
			return new BarLayerRenderer(rule.ArrayFormula(), storage, cell, range);
		if (rule.Category() == ValueKind3.ColorScale && rule.Validation() != null)
			return new GradientPainter(rule.Validation(), storage, cell, range);
		if (rule.Kind() == ValueKind8.None)
			return null;
		if (rule.TokenBytes() == null)
			return null;
		// op starts as the string CellsColor.b returns for 6, and Equal keeps that starting value.
		// single is false only for Between and NotBetween, which read two bounds.
		string op = CellsColor.b("", 6);
		bool single = true;
		switch (rule.Kind())
		{
			case ValueKind8.Between:
				op = CellsColor.b("", 6);
				single = false;
				break;
			case ValueKind8.Equal:
				single = true;
				break;
			case ValueKind8.Greater:
			case ValueKind8.GreaterOrEqual:
			case ValueKind8.Less:
			case ValueKind8.LessOrEqual:
			case ValueKind8.NotEqual:
				op = CellsColor.b("", 6);
				single = true;
				break;
			case ValueKind8.None:
				return false;
			case ValueKind8.NotBetween:
				op = CellsColor.b("", 6);
				single = false;
				break;
			// An unlisted kind returns a boxed false instead of null. CollectFormats treats it as
			// a non-format value, skips it for non-shared rules, and stores it in the renderers
			// table for shared ones.
			default:
				return false;
		}
		if (!single)
		{
			// The lower bound comes from TokenBytes and the upper from SharedTokenBytes. Each is
			// parsed for this cell and read through storage before the range test.
			SpreadsheetNode lowerNode = context.ardr().ffy().aoxm(cell, rule.TokenBytes(), -1);
			object lower = storage.ReadRecord(lowerNode, cell);
			SpreadsheetNode upperNode = context.ardr().ffy().aoxm(cell, rule.SharedTokenBytes(), -1);
			object upper = storage.ReadRecord(upperNode, cell);
			if (!EvaluateBetween(op, lower, upper, cell, context.ardr().fev().ahgo().abzi()))
				return null;
			return rule.Parsed;
		}
		// Single-operand kinds evaluate TokenBytes once and compare the cell value with the result
		// using op.
		SpreadsheetNode operandNode = context.ardr().ffy().aoxm(cell, rule.TokenBytes(), -1);
		object operand = storage.ReadRecord(operandNode, cell);
		if (!EvaluateComparison(op, operand, cell, context.ardr().fev().ahgo().abzi()))
			return null;
		return rule.Parsed;
	}
}
