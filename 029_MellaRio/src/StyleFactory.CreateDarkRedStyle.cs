/*
 * Static factories that each build a new CellFormat7 tied to the given WorkbookContext, configure
 * it and return it. Most of the setup goes through SetCustomValue, which gets a target
 * (SecondColumn, FirstColumn and so on), a small integer code turned into a string,
 * FormulaErrorKind.Value, a colour packed by ToArgb, and 0.0. Some factories also call Rules() for
 * vjc or viv, set a solid fill and back colour, or set vertical alignment and rotation. No state
 * is shared between calls, so every call returns an independent object that the caller owns. The
 * two factories with a bool parameter apply their SetCustomValue calls only when it is true.
 */
using System.Drawing;

internal partial class StyleFactory
{
	internal static CellFormat7 CreateDarkRedStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		// 0.ToString() gives the string "0"; Color.FromArgb(128, 0, 0) has full alpha 255, and
		// ToArgb packs it into one int before it is passed on.
		result.SetCustomValue(SecondColumn, 0.ToString(), FormulaErrorKind.Value, Color.FromArgb(128, 0, 0).ToArgb(), 0.0);
		return result;
	}

	internal static CellFormat7 CreateBlackStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		// Same shape as CreateDarkRedStyle, but with code "6" and the ARGB of Color.Black on the
		// SecondColumn target.
		result.SetCustomValue(SecondColumn, 6.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return result;
	}

	internal static CellFormat7 CreateDoubleBlackStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		// Code "35" goes to both SecondColumn and ThirdColumn with the same colour, so the two
		// targets end up with matching settings.
		result.SetCustomValue(SecondColumn, 35.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.SetCustomValue(ThirdColumn, 35.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return result;
	}

	internal static CellFormat7 CreateBlackQuadRunStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		// Code "33" goes to five targets with the same colour; FirstColumn comes last in this
		// sequence, as it does in most multi-target factories here.
		result.SetCustomValue(SecondColumn, 33.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.SetCustomValue(ThirdColumn, 33.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.SetCustomValue(FourthColumn, 33.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.SetCustomValue(FifthColumn, 33.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.SetCustomValue(FirstColumn, 33.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return result;
	}

	internal static CellFormat7 CreateBoldStyle2(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		// Rules() is called again for each setting instead of being kept in a local, so every
		// change goes through that accessor on the format.
		result.Rules().vjc(true);
		return result;
	}

	internal static CellFormat7 CreateBoldWhiteHeaderStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		// Here Rules() gets vjc(true) and then a white viv, while the SetCustomValue calls below
		// use black, and the fill set after them is solid black.
		result.Rules().vjc(true);
		result.Rules().viv(Color.White);
		result.SetCustomValue(SecondColumn, 31.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.SetCustomValue(ThirdColumn, 31.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.SetCustomValue(FourthColumn, 31.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.SetCustomValue(FirstColumn, 31.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		// A solid pattern is set before BackColor, the same order used in every factory here that
		// fills.
		result.PatternKind(FillPattern3.Solid);
		result.BackColor(Color.Black);
		return result;
	}

	internal static CellFormat7 CreateBoldTextStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		// This body makes exactly the same calls as CreateBoldStyle2, so the two methods return
		// formats with identical settings.
		result.Rules().vjc(true);
		return result;
	}

	internal static CellFormat7 CreateGreyFillStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		result.PatternKind(FillPattern3.Solid);
		// FromArgb(192, 192, 192) is an opaque mid grey with equal red, green and blue parts.
		result.BackColor(Color.FromArgb(192, 192, 192));
		return result;
	}

	internal static CellFormat7 CreateBoldLabelStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		result.Rules().vjc(true);
		// Only FirstColumn gets a value, code "0", alongside vjc(true).
		result.SetCustomValue(FirstColumn, 0.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return result;
	}

	internal static CellFormat7 CreateBoldWhiteFilledStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		result.Rules().vjc(true);
		result.Rules().viv(Color.White);
		result.PatternKind(FillPattern3.Solid);
		result.BackColor(Color.Black);
		return result;
	}

	internal static CellFormat7 CreateBoldGreyLabelStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		result.Rules().vjc(true);
		// This factory combines the vjc(true) setting and a FirstColumn value (code "1") with the
		// same grey solid fill as CreateGreyFillStyle.
		result.SetCustomValue(FirstColumn, 1.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.PatternKind(FillPattern3.Solid);
		result.BackColor(Color.FromArgb(192, 192, 192));
		return result;
	}

	internal static CellFormat7 CreateBoldThreeRunStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		result.Rules().vjc(true);
		// Code "0" goes to ThirdColumn, FourthColumn and FirstColumn; SecondColumn is left at
		// whatever the constructor sets.
		result.SetCustomValue(ThirdColumn, 0.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.SetCustomValue(FourthColumn, 0.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.SetCustomValue(FirstColumn, 0.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return result;
	}

	internal static CellFormat7 CreateThreeRunStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		// Same three targets as CreateBoldThreeRunStyle, but with code "2" and no Rules() call.
		result.SetCustomValue(ThirdColumn, 2.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.SetCustomValue(FourthColumn, 2.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.SetCustomValue(FirstColumn, 2.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return result;
	}

	internal static CellFormat7 CreateOptionalRunStyle(WorkbookContext A_0, bool A_1)
	{
		CellFormat7 result = new CellFormat7(A_0);
		result.Rules().vjc(true);
		// When A_1 is false, the returned format has only vjc(true) applied; when true, code "2"
		// also goes to the Second, Third and Fourth targets.
		if (A_1)
		{
			result.SetCustomValue(SecondColumn, 2.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
			result.SetCustomValue(ThirdColumn, 2.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
			result.SetCustomValue(FourthColumn, 2.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		}
		return result;
	}

	internal static CellFormat7 CreateOptionalBodyStyle(WorkbookContext A_0, bool A_1)
	{
		CellFormat7 result = new CellFormat7(A_0);
		// When A_1 is false, no setter is called, so the caller gets the format exactly as the
		// constructor left it.
		if (A_1)
		{
			result.SetCustomValue(SecondColumn, 1.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
			result.SetCustomValue(ThirdColumn, 1.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
			result.SetCustomValue(FourthColumn, 1.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		}
		return result;
	}

	internal static CellFormat7 CreateBoldAlignedStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		result.Rules().vjc(true);
		// VerticalAlignment is set to ItemKind.Center before the FirstColumn value here, whereas
		// CreateTwoRunAlignedStyle sets it after its values.
		result.VerticalAlignment(ItemKind.Center);
		result.SetCustomValue(FirstColumn, 2.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return result;
	}

	internal static CellFormat7 CreateTwoRunAlignedStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		result.SetCustomValue(SecondColumn, 0.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.SetCustomValue(ThirdColumn, 0.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.VerticalAlignment(ItemKind.Center);
		return result;
	}

	internal static CellFormat7 CreateTwoRunStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		// Code "1" goes only to SecondColumn and ThirdColumn; neither Rules() nor alignment is
		// changed.
		result.SetCustomValue(SecondColumn, 1.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.SetCustomValue(ThirdColumn, 1.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return result;
	}

	internal static CellFormat7 CreateSwappedTwoRunStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		result.Rules().vjc(true);
		// Targets are set in the order Fourth, First, Third with code "3"; SecondColumn is not
		// touched.
		result.SetCustomValue(FourthColumn, 3.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.SetCustomValue(FirstColumn, 3.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.SetCustomValue(ThirdColumn, 3.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return result;
	}

	internal static CellFormat7 CreateSingleRunStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		result.SetCustomValue(SecondColumn, 5.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return result;
	}

	internal static CellFormat7 CreateSingleRunFormatStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		// Code "18" on FourthColumn here; CreateSingleRunPlainStyle uses the same code and colour
		// on SecondColumn instead.
		result.SetCustomValue(FourthColumn, 18.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return result;
	}

	internal static CellFormat7 CreateSingleRunPlainStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		result.SetCustomValue(SecondColumn, 18.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return result;
	}

	internal static CellFormat7 CreateShortRunStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		// Code "3" on SecondColumn only, the same pattern as CreateSingleRunStyle, which uses "5".
		result.SetCustomValue(SecondColumn, 3.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return result;
	}

	internal static CellFormat7 CreateSequenceRunStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		result.SetCustomValue(SecondColumn, 1.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		// Code "1" goes to Second, Fourth and First, skipping ThirdColumn.
		result.SetCustomValue(FourthColumn, 1.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.SetCustomValue(FirstColumn, 1.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return result;
	}

	internal static CellFormat7 CreateColoredQuadRunStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		// Code "4" goes to four targets, all with the Color.Black ARGB value.
		result.SetCustomValue(SecondColumn, 4.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.SetCustomValue(ThirdColumn, 4.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.SetCustomValue(FourthColumn, 4.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.SetCustomValue(FirstColumn, 4.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return result;
	}

	internal static CellFormat7 CreateDarkRedHeaderStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		result.Rules().vjc(true);
		result.Rules().viv(Color.FromArgb(128, 0, 0));
		// The colour packed here is the same opaque dark red passed to viv just above; four
		// targets get it, while FirstColumn below gets black.
		result.SetCustomValue(SecondColumn, 18.ToString(), FormulaErrorKind.Value, Color.FromArgb(128, 0, 0).ToArgb(), 0.0);
		result.SetCustomValue(ThirdColumn, 18.ToString(), FormulaErrorKind.Value, Color.FromArgb(128, 0, 0).ToArgb(), 0.0);
		result.SetCustomValue(FourthColumn, 18.ToString(), FormulaErrorKind.Value, Color.FromArgb(128, 0, 0).ToArgb(), 0.0);
		// SixthColumn is set only in this factory; FifthColumn is set only in
		// CreateBlackQuadRunStyle.
		result.SetCustomValue(SixthColumn, 18.ToString(), FormulaErrorKind.Value, Color.FromArgb(128, 0, 0).ToArgb(), 0.0);
		result.SetCustomValue(FirstColumn, 18.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return result;
	}

	internal static CellFormat7 CreateRotatedHeaderStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		result.Rules().vjc(true);
		result.Rules().viv(Color.FromArgb(128, 128, 0));
		// This vjc overload takes an int, 12, and is applied in addition to vjc(true) on the same
		// Rules() object.
		result.Rules().vjc(12);
		// Rotation(90) is combined with ItemKind.Distributed vertical alignment, a pairing
		// repeated in CreateRotatedBlackStyle.
		result.Rotation(90);
		result.VerticalAlignment(ItemKind.Distributed);
		result.SetCustomValue(SecondColumn, 19.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.SetCustomValue(ThirdColumn, 19.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		// Only FourthColumn gets the dark red ARGB value; the other three targets get black with
		// the same code "19".
		result.SetCustomValue(FourthColumn, 19.ToString(), FormulaErrorKind.Value, Color.FromArgb(128, 0, 0).ToArgb(), 0.0);
		result.SetCustomValue(FirstColumn, 19.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return result;
	}

	internal static CellFormat7 CreateRotatedBlackStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		result.Rules().vjc(true);
		// FromArgb(0, 0, 0) has the same ToArgb value as Color.Black, but in System.Drawing it is
		// not the named known colour, so Color.Equals against Color.Black returns false.
		result.Rules().viv(Color.FromArgb(0, 0, 0));
		result.Rules().vjc(12);
		result.Rotation(90);
		result.VerticalAlignment(ItemKind.Distributed);
		// Same layout as CreateRotatedHeaderStyle, with code "5" instead of "19" and again dark
		// red only on FourthColumn.
		result.SetCustomValue(SecondColumn, 5.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.SetCustomValue(ThirdColumn, 5.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.SetCustomValue(FourthColumn, 5.ToString(), FormulaErrorKind.Value, Color.FromArgb(128, 0, 0).ToArgb(), 0.0);
		result.SetCustomValue(FirstColumn, 5.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return result;
	}

	internal static CellFormat7 CreateColumnRunStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		// Code "6" goes to the four targets used by CreateColoredQuadRunStyle, with no Rules()
		// call.
		result.SetCustomValue(SecondColumn, 6.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.SetCustomValue(ThirdColumn, 6.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.SetCustomValue(FourthColumn, 6.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		result.SetCustomValue(FirstColumn, 6.ToString(), FormulaErrorKind.Value, Color.Black.ToArgb(), 0.0);
		return result;
	}

	internal static CellFormat7 CreateBlackAlignedStyle(WorkbookContext A_0)
	{
		CellFormat7 result = new CellFormat7(A_0);
		// Black goes to viv with distributed vertical alignment, but no SetCustomValue call, fill
		// or rotation.
		result.Rules().viv(Color.Black);
		result.VerticalAlignment(ItemKind.Distributed);
		return result;
	}
}
