using System;
using System.Collections;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class StyleMerger
{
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
					if (copyBase)
					{
						target = new CellFormat7(context.ardr());
						target.apam(baseFormat);
					}
					MergeStyleDetails(target, conditional);
					result.nvn = target;
					return result;
				}
				result.nvn = baseFormat;
				return result;
			}
			return new StyleResult(null, null, baseFormat);
		}
		return new StyleResult(null, null, baseFormat);
	}

	internal static void MergeStyle(CellFormat7 target, CellFormat7 source)
	{
		if (source.apam(FontChange.Font) && source.apbd())
		{
			if (source.apam(FontChange.FontName))
				target.apbm().ntf(source.apbm().ntk(), source.apbm().nuf());
			if (source.apam(FontChange.FontWeight))
				target.apbm().ntl(source.apbm().nty());
			if (source.apam(FontChange.FontColor))
			{
				target.apbm().nsr.amze(source.apbm().nsr);
				target.apaj(FontChange.FontColor);
			}
			if (source.apam(FontChange.FontItalic))
				target.apbm().ntk(source.apbm().ntj());
			if (source.apam(FontChange.FontBold))
				target.apbm().ntl(source.apbm().ntd());
			if (source.apam(FontChange.FontSize))
				target.apbm().ntf(source.apbm().ntv());
			if (source.apam(FontChange.FontStrikeout))
				target.apbm().ntm(source.apbm().ntr());
			if (source.apam(FontChange.FontUnderline))
				target.apbm().ntd(source.apbm().ntp());
		}
		if (source.apam(FontChange.Borders) && source.apbg())
		{
			if (source.apam(FontChange.BorderLeft))
			{
				target.apar().arvp(StyleSlot.Left).akqb(source.apar().arvp(StyleSlot.Left));
				target.apaj(FontChange.BorderLeft);
			}
			if (source.apam(FontChange.BorderRight))
			{
				target.apar().arvp(StyleSlot.Right).akqb(source.apar().arvp(StyleSlot.Right));
				target.apaj(FontChange.BorderRight);
			}
			if (source.apam(FontChange.BorderTop))
			{
				target.apar().arvp(StyleSlot.Top).akqb(source.apar().arvp(StyleSlot.Top));
				target.apaj(FontChange.BorderTop);
			}
			if (source.apam(FontChange.BorderBottom))
			{
				target.apar().arvp(StyleSlot.Bottom).akqb(source.apar().arvp(StyleSlot.Bottom));
				target.apaj(FontChange.BorderBottom);
			}
			if (source.apam(FontChange.BorderDiagonalUp))
			{
				target.apar().arvp(StyleSlot.DiagonalUp).akqb(source.apar().arvp(StyleSlot.DiagonalUp));
				target.apaj(FontChange.BorderDiagonalUp);
			}
			if (source.apam(FontChange.BorderDiagonalDown))
			{
				target.apar().arvp(StyleSlot.DiagonalDown).akqb(source.apar().arvp(StyleSlot.DiagonalDown));
				target.apaj(FontChange.BorderDiagonalDown);
			}
		}
		if (source.apam(FontChange.Pattern) && source.apay())
		{
			if (source.apam(FontChange.FillPattern))
				target.apam(source.apaq());
			if (source.apam(FontChange.ForegroundColor))
			{
				target.aozs.amze(source.aozs);
				target.apaj(FontChange.ForegroundColor);
			}
			if (source.apam(FontChange.BackgroundColor))
			{
				if (target.apaq() == FillPattern4.None || target.apaq() == FillPattern4.Solid)
				{
					target.apam(FillPattern4.Solid);
					target.aozs.amze(source.aozr);
					target.apaj(FontChange.ForegroundColor);
				}
				else
				{
					target.aozr.amze(source.aozr);
					target.apaj(FontChange.BackgroundColor);
				}
			}
		}
		if (source.apam(FontChange.HorizontalAlignment) && source.apbe())
			target.apaj(source.apbq());
		if (source.apam(FontChange.VerticalAlignment) && source.apbe())
			target.apav(source.apbn());
		if (source.apam(FontChange.WrapText) && source.apbe())
			target.apao(source.apbk());
		if (source.apam(FontChange.Protection) && source.apbc())
		{
			target.apav(source.apbu());
			target.apam(source.apbs());
		}
	}

	internal static void MergeStyleDetails(CellFormat7 target, CellFormat7 source)
	{
		if (source.apam(FontChange.Font))
		{
			if (source.apam(FontChange.FontName))
				target.apbm().ntf(source.apbm().ntk(), source.apbm().nuf());
			if (source.apam(FontChange.FontWeight))
				target.apbm().ntl(source.apbm().nty());
			if (source.apam(FontChange.FontColor))
			{
				target.apbm().nsr.amze(source.apbm().nsr);
				target.apaj(FontChange.FontColor);
			}
			if (source.apam(FontChange.FontItalic))
				target.apbm().ntk(source.apbm().ntj());
			if (source.apam(FontChange.FontBold))
				target.apbm().ntl(source.apbm().ntd());
			if (source.apam(FontChange.FontSize))
				target.apbm().ntf(source.apbm().ntv());
			if (source.apam(FontChange.FontStrikeout))
				target.apbm().ntm(source.apbm().ntr());
			if (source.apam(FontChange.FontUnderline))
				target.apbm().ntd(source.apbm().ntp());
		}
		if (source.apam(FontChange.Borders))
		{
			if (source.apam(FontChange.BorderLeft))
			{
				target.apar().arvp(StyleSlot.Left).akqb(source.apar().arvp(StyleSlot.Left));
				target.apaj(FontChange.BorderLeft);
			}
			if (source.apam(FontChange.BorderRight))
			{
				target.apar().arvp(StyleSlot.Right).akqb(source.apar().arvp(StyleSlot.Right));
				target.apaj(FontChange.BorderRight);
			}
			if (source.apam(FontChange.BorderTop))
			{
				target.apar().arvp(StyleSlot.Top).akqb(source.apar().arvp(StyleSlot.Top));
				target.apaj(FontChange.BorderTop);
			}
			if (source.apam(FontChange.BorderBottom))
			{
				target.apar().arvp(StyleSlot.Bottom).akqb(source.apar().arvp(StyleSlot.Bottom));
				target.apaj(FontChange.BorderBottom);
			}
			if (source.apam(FontChange.BorderDiagonalUp))
			{
				target.apar().arvp(StyleSlot.DiagonalUp).akqb(source.apar().arvp(StyleSlot.DiagonalUp));
				target.apaj(FontChange.BorderDiagonalUp);
			}
			if (source.apam(FontChange.BorderDiagonalDown))
			{
				target.apar().arvp(StyleSlot.DiagonalDown).akqb(source.apar().arvp(StyleSlot.DiagonalDown));
				target.apaj(FontChange.BorderDiagonalDown);
			}
		}
		if (source.apam(FontChange.Pattern))
		{
			if (target.apbf())
				target.apap(false);
			if (source.apam(FontChange.FillPattern))
				target.apam(source.apaq());
			if (source.apam(FontChange.ForegroundColor))
			{
				target.aozs.amze(source.aozs);
				target.apaj(FontChange.ForegroundColor);
			}
			if (source.apam(FontChange.BackgroundColor))
			{
				if (target.apaq() == FillPattern4.None || target.apaq() == FillPattern4.Solid)
				{
					target.apap(false);
					target.apam(FillPattern4.Solid);
					target.aozs.amze(source.aozr);
					target.apaj(FontChange.ForegroundColor);
				}
				else
				{
					target.aozr.amze(source.aozr);
					target.apaj(FontChange.BackgroundColor);
				}
			}
		}
		if (source.apbf())
		{
			target.apap(true);
			target.apaj(source.apcc());
			target.apam(source.apcb());
			target.apam(source.apau());
			target.apaj(FontChange.ForegroundColor);
			target.apaj(source.apat());
			target.apaj(FontChange.BackgroundColor);
		}
		if (source.apam(FontChange.HorizontalAlignment))
			target.apaj(source.apbq());
		if (source.apam(FontChange.VerticalAlignment))
			target.apav(source.apbn());
		if (source.apam(FontChange.WrapText))
			target.apao(source.apbk());
		if (source.apam(FontChange.Protection))
		{
			target.apav(source.apbu());
			target.apam(source.apbs());
		}
	}

	internal static void MergeStyleAttributes(CellFormat7 target, CellFormat7 source)
	{
		if (source.apam(FontChange.Font))
		{
			if (source.apam(FontChange.FontName) && !target.apam(FontChange.FontName))
				target.apbm().ntf(source.apbm().ntk(), source.apbm().nuf());
			if (source.apam(FontChange.FontWeight) && !target.apam(FontChange.FontWeight))
				target.apbm().ntl(source.apbm().nty());
			if (source.apam(FontChange.FontColor) && !target.apam(FontChange.FontColor))
			{
				target.apbm().nsr.amze(source.apbm().nsr);
				target.apaj(FontChange.FontColor);
			}
			if (source.apam(FontChange.FontItalic) && !target.apam(FontChange.FontItalic))
				target.apbm().ntk(source.apbm().ntj());
			if (source.apam(FontChange.FontBold) && !target.apam(FontChange.FontBold))
				target.apbm().ntl(source.apbm().ntd());
			if (source.apam(FontChange.FontSize) && !target.apam(FontChange.FontSize))
				target.apbm().ntf(source.apbm().ntv());
			if (source.apam(FontChange.FontStrikeout) && !target.apam(FontChange.FontStrikeout))
				target.apbm().ntm(source.apbm().ntr());
			if (source.apam(FontChange.FontUnderline) && !target.apam(FontChange.FontUnderline))
				target.apbm().ntd(source.apbm().ntp());
		}
		if (source.apam(FontChange.Borders))
		{
			if (source.apam(FontChange.BorderLeft) && !target.apam(FontChange.BorderLeft))
			{
				target.apar().arvp(StyleSlot.Left).akqb(source.apar().arvp(StyleSlot.Left));
				target.apaj(FontChange.BorderLeft);
			}
			if (source.apam(FontChange.BorderRight) && !target.apam(FontChange.BorderRight))
			{
				target.apar().arvp(StyleSlot.Right).akqb(source.apar().arvp(StyleSlot.Right));
				target.apaj(FontChange.BorderRight);
			}
			if (source.apam(FontChange.BorderTop) && !target.apam(FontChange.BorderTop))
			{
				target.apar().arvp(StyleSlot.Top).akqb(source.apar().arvp(StyleSlot.Top));
				target.apaj(FontChange.BorderTop);
			}
			if (source.apam(FontChange.BorderBottom) && !target.apam(FontChange.BorderBottom))
			{
				target.apar().arvp(StyleSlot.Bottom).akqb(source.apar().arvp(StyleSlot.Bottom));
				target.apaj(FontChange.BorderBottom);
			}
			if (source.apam(FontChange.BorderDiagonalUp) && !target.apam(FontChange.BorderDiagonalUp))
			{
				target.apar().arvp(StyleSlot.DiagonalUp).akqb(source.apar().arvp(StyleSlot.DiagonalUp));
				target.apaj(FontChange.BorderDiagonalUp);
			}
			if (source.apam(FontChange.BorderDiagonalDown) && !target.apam(FontChange.BorderDiagonalDown))
			{
				target.apar().arvp(StyleSlot.DiagonalDown).akqb(source.apar().arvp(StyleSlot.DiagonalDown));
				target.apaj(FontChange.BorderDiagonalDown);
			}
		}
		if (source.apam(FontChange.Pattern))
		{
			if (source.apam(FontChange.FillPattern) && !target.apam(FontChange.FillPattern))
				target.apam(source.apaq());
			if (source.apam(FontChange.ForegroundColor) && !target.apam(FontChange.ForegroundColor))
			{
				target.aozs.amze(source.aozs);
				target.apaj(FontChange.ForegroundColor);
			}
			if (source.apam(FontChange.BackgroundColor))
			{
				if (target.apaq() == FillPattern4.None || target.apaq() == FillPattern4.Solid)
				{
					if (!target.apam(FontChange.ForegroundColor))
					{
						target.apap(false);
						target.apam(FillPattern4.Solid);
						target.aozs.amze(source.aozr);
						target.apaj(FontChange.ForegroundColor);
					}
				}
				else if (!target.apam(FontChange.BackgroundColor))
				{
					target.aozr.amze(source.aozr);
					target.apaj(FontChange.BackgroundColor);
				}
			}
		}
		if (source.apbf())
		{
			target.apap(true);
			target.apaj(source.apcc());
			target.apam(source.apcb());
			target.apam(source.apau());
			target.apaj(FontChange.ForegroundColor);
			target.apaj(source.apat());
			target.apaj(FontChange.BackgroundColor);
		}
		if (source.apam(FontChange.HorizontalAlignment) && !target.apam(FontChange.HorizontalAlignment))
			target.apaj(source.apbq());
		if (source.apam(FontChange.VerticalAlignment) && !target.apam(FontChange.VerticalAlignment))
			target.apav(source.apbn());
		if (source.apam(FontChange.WrapText) && !target.apam(FontChange.WrapText))
			target.apao(source.apbk());
		if (source.apam(FontChange.Protection) && !target.apam(FontChange.Protection))
		{
			target.apav(source.apbu());
			target.apam(source.apbs());
		}
	}

	internal static void OverrideStyle(CellFormat7 target, CellFormat7 source, CellFormat7 reference)
	{
		if (source.apam(FontChange.Font))
		{
			if (source.apam(FontChange.FontName) && !target.apam(FontChange.FontName))
				target.apbm().ntf(source.apbm().ntk(), source.apbm().nuf());
			if (source.apam(FontChange.FontWeight) && !target.apam(FontChange.FontWeight))
				target.apbm().ntl(source.apbm().nty());
			if (source.apam(FontChange.FontColor) && (target.apbl() == null || target.apbl().nsr.amzg(reference.apbm().nsr)))
			{
				target.apbm().nsr.amze(source.apbm().nsr);
				target.apaj(FontChange.FontColor);
			}
			if (source.apam(FontChange.FontItalic) && !target.apam(FontChange.FontItalic))
				target.apbm().ntk(source.apbm().ntj());
			if (source.apam(FontChange.FontBold) && !target.apam(FontChange.FontBold))
				target.apbm().ntl(source.apbm().ntd());
			if (source.apam(FontChange.FontSize) && !target.apam(FontChange.FontSize))
				target.apbm().ntf(source.apbm().ntv());
			if (source.apam(FontChange.FontStrikeout) && !target.apam(FontChange.FontStrikeout))
				target.apbm().ntm(source.apbm().ntr());
			if (source.apam(FontChange.FontUnderline) && !target.apam(FontChange.FontUnderline))
				target.apbm().ntd(source.apbm().ntp());
		}
		if (source.apam(FontChange.Borders))
		{
			if (source.apam(FontChange.BorderLeft))
			{
				target.apar().arvp(StyleSlot.Left).akqb(source.apar().arvp(StyleSlot.Left));
				target.apaj(FontChange.BorderLeft);
			}
			if (source.apam(FontChange.BorderRight))
			{
				target.apar().arvp(StyleSlot.Right).akqb(source.apar().arvp(StyleSlot.Right));
				target.apaj(FontChange.BorderRight);
			}
			if (source.apam(FontChange.BorderTop))
			{
				target.apar().arvp(StyleSlot.Top).akqb(source.apar().arvp(StyleSlot.Top));
				target.apaj(FontChange.BorderTop);
			}
			if (source.apam(FontChange.BorderBottom))
			{
				target.apar().arvp(StyleSlot.Bottom).akqb(source.apar().arvp(StyleSlot.Bottom));
				target.apaj(FontChange.BorderBottom);
			}
			if (source.apam(FontChange.BorderDiagonalUp))
			{
				target.apar().arvp(StyleSlot.DiagonalUp).akqb(source.apar().arvp(StyleSlot.DiagonalUp));
				target.apaj(FontChange.BorderDiagonalUp);
			}
			if (source.apam(FontChange.BorderDiagonalDown))
			{
				target.apar().arvp(StyleSlot.DiagonalDown).akqb(source.apar().arvp(StyleSlot.DiagonalDown));
				target.apaj(FontChange.BorderDiagonalDown);
			}
		}
		if (source.apam(FontChange.Pattern))
		{
			if (source.apam(FontChange.FillPattern))
				target.apam(source.apaq());
			if (source.apam(FontChange.ForegroundColor) && !target.apam(FontChange.ForegroundColor))
			{
				target.aozs.amze(source.aozs);
				target.apaj(FontChange.ForegroundColor);
			}
			if (source.apam(FontChange.BackgroundColor))
			{
				if (target.apaq() == FillPattern4.None || target.apaq() == FillPattern4.Solid)
				{
					target.apap(false);
					target.apam(FillPattern4.Solid);
					target.aozs.amze(source.aozr);
					target.apaj(FontChange.ForegroundColor);
				}
				else
				{
					target.aozr.amze(source.aozr);
					target.apaj(FontChange.BackgroundColor);
				}
			}
		}
		if (source.apbf())
		{
			target.apap(true);
			target.apaj(source.apcc());
			target.apam(source.apcb());
			target.apam(source.apau());
			target.apaj(FontChange.ForegroundColor);
			target.apaj(source.apat());
			target.apaj(FontChange.BackgroundColor);
		}
		if (source.apam(FontChange.HorizontalAlignment))
			target.apaj(source.apbq());
		if (source.apam(FontChange.VerticalAlignment))
			target.apav(source.apbn());
		if (source.apam(FontChange.WrapText))
			target.apao(source.apbk());
		if (source.apam(FontChange.Protection))
		{
			target.apav(source.apbu());
			target.apam(source.apbs());
		}
	}

	internal static void MergeStyleTracked(CellFormat7 target, CellFormat7 source, MergeOptions options, TableStyleElementType elementType, Hashtable slots)
	{
		if (source.apam(FontChange.Font))
		{
			if (source.apam(FontChange.FontName))
				target.apbm().ntf(source.apbm().ntk(), source.apbm().nuf());
			if (source.apam(FontChange.FontWeight))
				target.apbm().ntl(source.apbm().nty());
			if (source.apam(FontChange.FontColor))
			{
				target.apbm().nsr.amze(source.apbm().nsr);
				target.apaj(FontChange.FontColor);
			}
			if (source.apam(FontChange.FontItalic))
				target.apbm().ntk(source.apbm().ntj());
			if (source.apam(FontChange.FontBold))
				target.apbm().ntl(source.apbm().ntd());
			if (source.apam(FontChange.FontSize))
				target.apbm().ntf(source.apbm().ntv());
			if (source.apam(FontChange.FontStrikeout))
				target.apbm().ntm(source.apbm().ntr());
			if (source.apam(FontChange.FontUnderline))
				target.apbm().ntd(source.apbm().ntp());
		}
		if (source.apam(FontChange.Borders))
		{
			if (source.apam(FontChange.BorderLeft) && options.gkd)
			{
				target.apar().arvp(StyleSlot.Left).akqb(source.apar().arvp(StyleSlot.Left));
				slots[StyleSlot.Left] = (int)elementType;
				target.apaj(FontChange.BorderLeft);
			}
			if (source.apam(FontChange.BorderRight) && options.gke)
			{
				target.apar().arvp(StyleSlot.Right).akqb(source.apar().arvp(StyleSlot.Right));
				slots[StyleSlot.Right] = (int)elementType;
				target.apaj(FontChange.BorderRight);
			}
			if (source.apam(FontChange.BorderTop) && options.gkb)
			{
				target.apar().arvp(StyleSlot.Top).akqb(source.apar().arvp(StyleSlot.Top));
				slots[StyleSlot.Top] = (int)elementType;
				target.apaj(FontChange.BorderTop);
			}
			if (source.apam(FontChange.BorderBottom) && options.gkc)
			{
				target.apar().arvp(StyleSlot.Bottom).akqb(source.apar().arvp(StyleSlot.Bottom));
				slots[StyleSlot.Bottom] = (int)elementType;
				target.apaj(FontChange.BorderBottom);
			}
			if (source.apar().arvm() != null)
			{
				if (options.gkf && !options.gkb)
				{
					target.apar().arvp(StyleSlot.Top).akqb(source.apar().arvm());
					slots[StyleSlot.Top] = (int)elementType;
					target.apaj(FontChange.BorderTop);
				}
				if (options.gkg && !options.gkc)
				{
					target.apar().arvp(StyleSlot.Bottom).akqb(source.apar().arvm());
					slots[StyleSlot.Bottom] = (int)elementType;
					target.apaj(FontChange.BorderBottom);
				}
			}
			if (source.apar().arvo() != null)
			{
				if (options.gkh && !options.gkd)
				{
					target.apar().arvp(StyleSlot.Left).akqb(source.apar().arvo());
					slots[StyleSlot.Left] = (int)elementType;
					target.apaj(FontChange.BorderLeft);
				}
				if (options.gki && !options.gke)
				{
					target.apar().arvp(StyleSlot.Right).akqb(source.apar().arvo());
					slots[StyleSlot.Right] = (int)elementType;
					target.apaj(FontChange.BorderRight);
				}
			}
		}
		if (source.apam(FontChange.Pattern))
		{
			if (source.apam(FontChange.FillPattern))
				target.apam(source.apaq());
			if (source.apam(FontChange.ForegroundColor))
			{
				target.aozs.amze(source.aozs);
				target.apaj(FontChange.ForegroundColor);
			}
			if (source.apam(FontChange.BackgroundColor))
			{
				if (target.apaq() == FillPattern4.None || target.apaq() == FillPattern4.Solid)
				{
					target.apam(FillPattern4.Solid);
					target.aozs.amze(source.aozr);
					target.apaj(FontChange.ForegroundColor);
					return;
				}
				target.aozr.amze(source.aozr);
				target.apaj(FontChange.BackgroundColor);
			}
		}
	}

	internal static void MergeStyleTrackedIndex(CellFormat7 target, CellFormat7 source, MergeOptions options, int index, Hashtable slots)
	{
		if (source.apam(FontChange.Font))
		{
			if (source.apam(FontChange.FontName))
				target.apbm().ntf(source.apbm().ntk(), source.apbm().nuf());
			if (source.apam(FontChange.FontWeight))
				target.apbm().ntl(source.apbm().nty());
			if (source.apam(FontChange.FontColor))
			{
				target.apbm().nsr.amze(source.apbm().nsr);
				target.apaj(FontChange.FontColor);
			}
			if (source.apam(FontChange.FontItalic))
				target.apbm().ntk(source.apbm().ntj());
			if (source.apam(FontChange.FontBold))
				target.apbm().ntl(source.apbm().ntd());
			if (source.apam(FontChange.FontSize))
				target.apbm().ntf(source.apbm().ntv());
			if (source.apam(FontChange.FontStrikeout))
				target.apbm().ntm(source.apbm().ntr());
			if (source.apam(FontChange.FontUnderline))
				target.apbm().ntd(source.apbm().ntp());
		}
		if (source.apam(FontChange.Borders))
		{
			if (source.apam(FontChange.BorderLeft) && options.gkd)
			{
				target.apar().arvp(StyleSlot.Left).akqb(source.apar().arvp(StyleSlot.Left));
				slots[StyleSlot.Left] = index;
				target.apaj(FontChange.BorderLeft);
			}
			if (source.apam(FontChange.BorderRight) && options.gke)
			{
				target.apar().arvp(StyleSlot.Right).akqb(source.apar().arvp(StyleSlot.Right));
				slots[StyleSlot.Right] = index;
				target.apaj(FontChange.BorderRight);
			}
			if (source.apam(FontChange.BorderTop) && options.gkb)
			{
				target.apar().arvp(StyleSlot.Top).akqb(source.apar().arvp(StyleSlot.Top));
				slots[StyleSlot.Top] = index;
				target.apaj(FontChange.BorderTop);
			}
			if (source.apam(FontChange.BorderBottom) && options.gkc)
			{
				target.apar().arvp(StyleSlot.Bottom).akqb(source.apar().arvp(StyleSlot.Bottom));
				slots[StyleSlot.Bottom] = index;
				target.apaj(FontChange.BorderBottom);
			}
			if (source.apar().arvm() != null)
			{
				if (options.gkf && !options.gkb)
				{
					target.apar().arvp(StyleSlot.Top).akqb(source.apar().arvm());
					slots[StyleSlot.Top] = index;
					target.apaj(FontChange.BorderTop);
				}
				if (options.gkg && !options.gkc)
				{
					target.apar().arvp(StyleSlot.Bottom).akqb(source.apar().arvm());
					slots[StyleSlot.Bottom] = index;
					target.apaj(FontChange.BorderBottom);
				}
			}
			if (source.apar().arvo() != null)
			{
				if (options.gkh && !options.gkd)
				{
					target.apar().arvp(StyleSlot.Left).akqb(source.apar().arvo());
					slots[StyleSlot.Left] = index;
					target.apaj(FontChange.BorderLeft);
				}
				if (options.gki && !options.gke)
				{
					target.apar().arvp(StyleSlot.Right).akqb(source.apar().arvo());
					slots[StyleSlot.Right] = index;
					target.apaj(FontChange.BorderRight);
				}
			}
		}
		if (source.apam(FontChange.Pattern))
		{
			if (source.apam(FontChange.FillPattern))
				target.apam(source.apaq());
			if (source.apam(FontChange.ForegroundColor))
			{
				target.aozs.amze(source.aozs);
				target.apaj(FontChange.ForegroundColor);
			}
			if (source.apam(FontChange.BackgroundColor))
			{
				if (target.apaq() == FillPattern4.None || target.apaq() == FillPattern4.Solid)
				{
					target.apam(FillPattern4.Solid);
					target.aozs.amze(source.aozr);
					target.apaj(FontChange.ForegroundColor);
				}
				else
				{
					target.aozr.amze(source.aozr);
					target.apaj(FontChange.BackgroundColor);
				}
			}
		}
		if (source.apam(FontChange.HorizontalAlignment))
			target.apaj(source.apbq());
		if (source.apam(FontChange.VerticalAlignment))
			target.apav(source.apbn());
		if (source.apam(FontChange.WrapText))
			target.apao(source.apbk());
	}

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
				if (range.afra > cell.GetRow() || range.lastColumn < cell.GetRow()
					|| range.afrc > cell.GetColumn() || range.afrd < cell.GetColumn())
					continue;
				return entry;
			}
		}
		return null;
	}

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

	private static StyleResult CollectFormats(WorkbookContext context, EvaluationContext2 cell)
	{
		if (cell == null) return null;
		GroupCollection groups = context.argw();
		StorageRouter storage = context.ardr().ffz();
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
			CellRange5 ruleRange = default(CellRange5);
			for (int k = 0; k < owner.ranges.Count; k++)
			{
				ruleRange = (CellRange5)owner.ranges[k];
				if (ruleRange.afra > cell.GetRow() || ruleRange.lastColumn < cell.GetRow() || ruleRange.afrc > cell.GetColumn() || ruleRange.afrd < cell.GetColumn())
					continue;
				break;
			}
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
			if (format != null && format.apam(FontChange.Pattern) && renderer is GradientPainter)
				continue;
			if (renderer == null)
				continue;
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

	private static bool EvaluateBetween(string op, object lower, object upper, EvaluationContext2 cell, bool flag)
	{
		object value = GetCellValue(cell);
		object ordered = ReferenceResolver.qgc(lower, upper, CellsColor.b("", 9), flag);
		if (ordered == null)
			return false;
		if (!(ordered is bool))
			return false;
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
		string kind = op;
		if (kind == null)
			return false;
		if (kind == CellsColor.b("", 9))
			return (bool)aboveLower && (bool)belowUpper;
		if (kind == CellsColor.b("", 9))
			return !(bool)aboveLower || !(bool)belowUpper;
		return false;
	}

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
			default:
				return false;
		}
		if (!single)
		{
			SpreadsheetNode lowerNode = context.ardr().ffy().aoxm(cell, rule.TokenBytes(), -1);
			object lower = storage.ReadRecord(lowerNode, cell);
			SpreadsheetNode upperNode = context.ardr().ffy().aoxm(cell, rule.SharedTokenBytes(), -1);
			object upper = storage.ReadRecord(upperNode, cell);
			if (!EvaluateBetween(op, lower, upper, cell, context.ardr().fev().ahgo().abzi()))
				return null;
			return rule.Parsed;
		}
		SpreadsheetNode operandNode = context.ardr().ffy().aoxm(cell, rule.TokenBytes(), -1);
		object operand = storage.ReadRecord(operandNode, cell);
		if (!EvaluateComparison(op, operand, cell, context.ardr().fev().ahgo().abzi()))
			return null;
		return rule.Parsed;
	}
}
