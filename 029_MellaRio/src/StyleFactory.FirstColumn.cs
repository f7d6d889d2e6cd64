/*
 * Builds preconfigured CellFormat7 objects for a WorkbookContext, one factory per style, each
 * constructing a fresh instance, applying a fixed sequence of setters and returning it. Many
 * factories repeat one pattern: build a string with RecordTableEnumerator.b from a per-method
 * integer, then call SetCustomValue once per chosen column field with that string,
 * FormulaErrorKind.double_1, a packed ARGB colour and 0.0. The only shared state is the six static
 * column fields, which each call reads at the moment it runs. Because nothing is cached, every
 * call returns a separate object and no call order between factories is needed; a field assigned
 * before a factory call affects that call's result.
 */
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class StyleFactory
{
	/// <summary>
	/// The six static column fields are the only state shared across the factories; each one
	/// supplies the first argument of SetCustomValue and is read at call time, so a new value takes
	/// effect only for factory calls made after the assignment.
	/// </summary>
	internal static int FirstColumn;

	internal static int SecondColumn;

	internal static int ThirdColumn;

	internal static int FourthColumn;

	internal static int FifthColumn;

	/// <summary>
	/// SixthColumn is read only by CreateMultiColumnHeaderStyle, and so, through delegation, by
	/// CreateDefaultMultiColumnStyle.
	/// </summary>
	internal static int SixthColumn;

	/// <summary>
	/// Returns a new format whose only change is vjc(true) on its Rules(); CreateBoldOnlyStyle,
	/// CreateBoldBaseStyle and CreateBoldBaseAltStyle have the same body, so changing one does not
	/// change the others.
	/// </summary>
	internal static CellFormat7 CreateBoldStyle(WorkbookContext A_0)
	{
		CellFormat7 obj = new CellFormat7(A_0);
		obj.Rules().vjc(value: true);
		return obj;
	}

	/// <summary>
	/// Sets a horizontal fill pattern and a back colour of RGB 192,192,192; Color.FromArgb with
	/// three arguments sets alpha to 255, so that colour packs to 0xFFC0C0C0.
	/// </summary>
	internal static CellFormat7 CreateGrayFillStyle(WorkbookContext A_0)
	{
		CellFormat7 obj = new CellFormat7(A_0);
		obj.PatternKind(FillPattern3.horizontal);
		obj.BackColor(Color.FromArgb(192, 192, 192));
		return obj;
	}

	/// <summary>
	/// Matches CreateGrayFillStyle, with one extra step: the vertical alignment is set to
	/// ItemKind.Top before the pattern and colour.
	/// </summary>
	internal static CellFormat7 CreateGrayFillBorderStyle(WorkbookContext A_0)
	{
		CellFormat7 obj = new CellFormat7(A_0);
		obj.VerticalAlignment(ItemKind.Top);
		obj.PatternKind(FillPattern3.horizontal);
		obj.BackColor(Color.FromArgb(192, 192, 192));
		return obj;
	}

	/// <summary>
	/// One SetCustomValue call on SecondColumn, with the string built from 6 and black;
	/// Color.Black.ToArgb() is 0xFF000000, which is -16777216 as a signed int.
	/// </summary>
	internal static CellFormat7 CreateSixCharHeaderStyle(WorkbookContext A_0)
	{
		int num = 6;
		CellFormat7 obj = new CellFormat7(A_0);
		CellFormat7 obj2 = obj;
		int num3 = SecondColumn;
		string name = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style = FormulaErrorKind.double_1;
		Color black = Color.Black;
		// Every SetCustomValue call in these factories passes FormulaErrorKind.double_1 and 0.0 as
		// the last argument, so only the column field, the string and the colour differ between
		// styles.
		obj2.SetCustomValue(num3, name, line_style, black.ToArgb(), 0.0);
		return obj;
	}

	/// <summary>
	/// Like CreateSixCharHeaderStyle, but it targets FourthColumn and builds the string from 3.
	/// </summary>
	internal static CellFormat7 CreateThreeCharHeaderStyle(WorkbookContext A_0)
	{
		int num = 3;
		CellFormat7 obj = new CellFormat7(A_0);
		CellFormat7 obj2 = obj;
		int bottom = FourthColumn;
		string name = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style = FormulaErrorKind.double_1;
		Color black = Color.Black;
		obj2.SetCustomValue(bottom, name, line_style, black.ToArgb(), 0.0);
		return obj;
	}

	/// <summary>
	/// The only factory that reaches all six column fields, applied in the order Second, Third,
	/// Fourth, First, Fifth, Sixth; each call builds its string from the same value 15 and uses
	/// black.
	/// </summary>
	internal static CellFormat7 CreateMultiColumnHeaderStyle(WorkbookContext A_0)
	{
		int num = 15;
		CellFormat7 obj = new CellFormat7(A_0);
		CellFormat7 obj2 = obj;
		int num3 = SecondColumn;
		// RecordTableEnumerator.b is called again for each column instead of reusing one result,
		// so each SetCustomValue call gets the string returned by its own call with the same
		// inputs.
		string name = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style = FormulaErrorKind.double_1;
		Color black = Color.Black;
		obj2.SetCustomValue(num3, name, line_style, black.ToArgb(), 0.0);
		CellFormat7 obj3 = obj;
		int num4 = ThirdColumn;
		string name2 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style2 = FormulaErrorKind.double_1;
		black = Color.Black;
		obj3.SetCustomValue(num4, name2, line_style2, black.ToArgb(), 0.0);
		CellFormat7 obj4 = obj;
		int num5 = FourthColumn;
		string name3 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style3 = FormulaErrorKind.double_1;
		black = Color.Black;
		obj4.SetCustomValue(num5, name3, line_style3, black.ToArgb(), 0.0);
		CellFormat7 obj5 = obj;
		int num6 = FirstColumn;
		string name4 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style4 = FormulaErrorKind.double_1;
		black = Color.Black;
		obj5.SetCustomValue(num6, name4, line_style4, black.ToArgb(), 0.0);
		CellFormat7 obj6 = obj;
		int num7 = FifthColumn;
		string name5 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style5 = FormulaErrorKind.double_1;
		black = Color.Black;
		obj6.SetCustomValue(num7, name5, line_style5, black.ToArgb(), 0.0);
		CellFormat7 obj7 = obj;
		int num8 = SixthColumn;
		string name6 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style6 = FormulaErrorKind.double_1;
		black = Color.Black;
		obj7.SetCustomValue(num8, name6, line_style6, black.ToArgb(), 0.0);
		return obj;
	}

	/// <summary>
	/// Delegates in full to CreateMultiColumnHeaderStyle, so any change there also changes the
	/// style this method returns.
	/// </summary>
	internal static CellFormat7 CreateDefaultMultiColumnStyle(WorkbookContext A_0)
	{
		return CreateMultiColumnHeaderStyle(A_0);
	}

	internal static CellFormat7 CreateBoldOnlyStyle(WorkbookContext A_0)
	{
		CellFormat7 obj = new CellFormat7(A_0);
		obj.Rules().vjc(value: true);
		return obj;
	}

	/// <summary>
	/// Applies the first four calls of CreateMultiColumnHeaderStyle in the same order (Second,
	/// Third, Fourth, First), but builds each string from 6 rather than 15 and leaves FifthColumn
	/// and SixthColumn untouched.
	/// </summary>
	internal static CellFormat7 CreateFourColumnStyle(WorkbookContext A_0)
	{
		int num = 6;
		CellFormat7 obj = new CellFormat7(A_0);
		CellFormat7 obj2 = obj;
		int num3 = SecondColumn;
		string name = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style = FormulaErrorKind.double_1;
		Color black = Color.Black;
		obj2.SetCustomValue(num3, name, line_style, black.ToArgb(), 0.0);
		CellFormat7 obj3 = obj;
		int num4 = ThirdColumn;
		string name2 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style2 = FormulaErrorKind.double_1;
		black = Color.Black;
		obj3.SetCustomValue(num4, name2, line_style2, black.ToArgb(), 0.0);
		CellFormat7 obj4 = obj;
		int num5 = FourthColumn;
		string name3 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style3 = FormulaErrorKind.double_1;
		black = Color.Black;
		obj4.SetCustomValue(num5, name3, line_style3, black.ToArgb(), 0.0);
		CellFormat7 obj5 = obj;
		int num6 = FirstColumn;
		string name4 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style4 = FormulaErrorKind.double_1;
		black = Color.Black;
		obj5.SetCustomValue(num6, name4, line_style4, black.ToArgb(), 0.0);
		return obj;
	}

	/// <summary>
	/// Calls two vjc overloads on Rules(), first with true and then with 12, and then passes 90 to
	/// Rotation; no column field is used.
	/// </summary>
	internal static CellFormat7 CreateBoldRotatedStyle(WorkbookContext A_0)
	{
		CellFormat7 obj = new CellFormat7(A_0);
		obj.Rules().vjc(value: true);
		obj.Rules().vjc(12);
		obj.Rotation(90);
		return obj;
	}

	/// <summary>
	/// Two black SetCustomValue calls with strings built from 6, on SecondColumn and then
	/// FirstColumn.
	/// </summary>
	internal static CellFormat7 CreateTwoColumnStyle(WorkbookContext A_0)
	{
		int num = 6;
		CellFormat7 obj = new CellFormat7(A_0);
		CellFormat7 obj2 = obj;
		int num3 = SecondColumn;
		string name = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style = FormulaErrorKind.double_1;
		Color black = Color.Black;
		obj2.SetCustomValue(num3, name, line_style, black.ToArgb(), 0.0);
		CellFormat7 obj3 = obj;
		int num4 = FirstColumn;
		string name2 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style2 = FormulaErrorKind.double_1;
		black = Color.Black;
		obj3.SetCustomValue(num4, name2, line_style2, black.ToArgb(), 0.0);
		return obj;
	}

	/// <summary>
	/// Sets vjc(true) before the columns, then makes four black calls in the order Second, Third,
	/// Fourth, First, each with a string built from 18.
	/// </summary>
	internal static CellFormat7 CreateEighteenCharStyle(WorkbookContext A_0)
	{
		int num = 18;
		CellFormat7 obj = new CellFormat7(A_0);
		obj.Rules().vjc(value: true);
		CellFormat7 obj2 = obj;
		int num3 = SecondColumn;
		string name = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style = FormulaErrorKind.double_1;
		Color black = Color.Black;
		obj2.SetCustomValue(num3, name, line_style, black.ToArgb(), 0.0);
		CellFormat7 obj3 = obj;
		int num4 = ThirdColumn;
		string name2 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style2 = FormulaErrorKind.double_1;
		black = Color.Black;
		obj3.SetCustomValue(num4, name2, line_style2, black.ToArgb(), 0.0);
		CellFormat7 obj4 = obj;
		int num5 = FourthColumn;
		string name3 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style3 = FormulaErrorKind.double_1;
		black = Color.Black;
		obj4.SetCustomValue(num5, name3, line_style3, black.ToArgb(), 0.0);
		CellFormat7 obj5 = obj;
		int num6 = FirstColumn;
		string name4 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style4 = FormulaErrorKind.double_1;
		black = Color.Black;
		obj5.SetCustomValue(num6, name4, line_style4, black.ToArgb(), 0.0);
		return obj;
	}

	/// <summary>
	/// The font-side call viv receives Color.White and vjc receives true, while the cell itself
	/// gets a horizontal pattern with Color.Black as the back colour.
	/// </summary>
	internal static CellFormat7 CreateWhiteBoldGrayStyle(WorkbookContext A_0)
	{
		CellFormat7 obj = new CellFormat7(A_0);
		obj.Rules().viv(Color.White);
		obj.Rules().vjc(value: true);
		obj.PatternKind(FillPattern3.horizontal);
		obj.BackColor(Color.Black);
		return obj;
	}

	/// <summary>
	/// Combines vjc(true) with a single black SetCustomValue on FirstColumn, using a string built
	/// from 19.
	/// </summary>
	internal static CellFormat7 CreateBoldNineteenStyle(WorkbookContext A_0)
	{
		int num = 19;
		CellFormat7 obj = new CellFormat7(A_0);
		obj.Rules().vjc(value: true);
		CellFormat7 obj2 = obj;
		int bottom = FirstColumn;
		string name = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style = FormulaErrorKind.double_1;
		Color black = Color.Black;
		obj2.SetCustomValue(bottom, name, line_style, black.ToArgb(), 0.0);
		return obj;
	}

	/// <summary>
	/// Same body as CreateBoldStyle: a new format with only vjc(true) applied.
	/// </summary>
	internal static CellFormat7 CreateBoldBaseStyle(WorkbookContext A_0)
	{
		CellFormat7 obj = new CellFormat7(A_0);
		obj.Rules().vjc(value: true);
		return obj;
	}

	/// <summary>
	/// Same body as CreateBoldStyle and CreateBoldBaseStyle; it is kept as a separate method, so
	/// callers can point to it on its own.
	/// </summary>
	internal static CellFormat7 CreateBoldBaseAltStyle(WorkbookContext A_0)
	{
		CellFormat7 obj = new CellFormat7(A_0);
		obj.Rules().vjc(value: true);
		return obj;
	}

	/// <summary>
	/// Sets vjc(true), then makes two black calls on SecondColumn and FourthColumn, each with a
	/// string built from 14.
	/// </summary>
	internal static CellFormat7 CreateFourteenCharStyle(WorkbookContext A_0)
	{
		int num = 14;
		CellFormat7 obj = new CellFormat7(A_0);
		obj.Rules().vjc(value: true);
		CellFormat7 obj2 = obj;
		int num3 = SecondColumn;
		string name = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style = FormulaErrorKind.double_1;
		Color black = Color.Black;
		obj2.SetCustomValue(num3, name, line_style, black.ToArgb(), 0.0);
		CellFormat7 obj3 = obj;
		int num4 = FourthColumn;
		string name2 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style2 = FormulaErrorKind.double_1;
		black = Color.Black;
		obj3.SetCustomValue(num4, name2, line_style2, black.ToArgb(), 0.0);
		return obj;
	}

	/// <summary>
	/// Same two columns as CreateFourteenCharStyle (Second, then Fourth), but without vjc and with
	/// strings built from 5.
	/// </summary>
	internal static CellFormat7 CreateFiveCharStyle(WorkbookContext A_0)
	{
		int num = 5;
		CellFormat7 obj = new CellFormat7(A_0);
		CellFormat7 obj2 = obj;
		int num3 = SecondColumn;
		string name = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style = FormulaErrorKind.double_1;
		Color black = Color.Black;
		obj2.SetCustomValue(num3, name, line_style, black.ToArgb(), 0.0);
		CellFormat7 obj3 = obj;
		int num4 = FourthColumn;
		string name2 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style2 = FormulaErrorKind.double_1;
		black = Color.Black;
		obj3.SetCustomValue(num4, name2, line_style2, black.ToArgb(), 0.0);
		return obj;
	}

	/// <summary>
	/// The only factory that takes a second argument: the string comes from
	/// CellTokenMapper.KindToString on the given ImageLayer instead of from
	/// RecordTableEnumerator.b, and it goes to SecondColumn in black.
	/// </summary>
	internal static CellFormat7 CreateTextCellStyle(WorkbookContext A_0, ImageLayer A_1)
	{
		CellFormat7 obj = new CellFormat7(A_0);
		obj.SetCustomValue(SecondColumn, CellTokenMapper.KindToString(A_1), FormulaErrorKind.double_1, Color.Black.ToArgb(), 0.0);
		return obj;
	}

	/// <summary>
	/// Two black calls with strings built from 7, on SecondColumn and then ThirdColumn;
	/// CreateSevenBlackStyle uses the same value and continues on to Fourth and First.
	/// </summary>
	internal static CellFormat7 CreateSevenCharStyle(WorkbookContext A_0)
	{
		int num = 7;
		CellFormat7 obj = new CellFormat7(A_0);
		CellFormat7 obj2 = obj;
		int num3 = SecondColumn;
		string name = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style = FormulaErrorKind.double_1;
		Color black = Color.Black;
		obj2.SetCustomValue(num3, name, line_style, black.ToArgb(), 0.0);
		CellFormat7 obj3 = obj;
		int num4 = ThirdColumn;
		string name2 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style2 = FormulaErrorKind.double_1;
		black = Color.Black;
		obj3.SetCustomValue(num4, name2, line_style2, black.ToArgb(), 0.0);
		return obj;
	}

	/// <summary>
	/// Sets vjc(true), then makes three black calls in the order Second, Fourth, First, skipping
	/// ThirdColumn, each with a string built from 17.
	/// </summary>
	internal static CellFormat7 CreateSeventeenCharStyle(WorkbookContext A_0)
	{
		int num = 17;
		CellFormat7 obj = new CellFormat7(A_0);
		obj.Rules().vjc(value: true);
		CellFormat7 obj2 = obj;
		int num3 = SecondColumn;
		string name = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style = FormulaErrorKind.double_1;
		Color black = Color.Black;
		obj2.SetCustomValue(num3, name, line_style, black.ToArgb(), 0.0);
		CellFormat7 obj3 = obj;
		int num4 = FourthColumn;
		string name2 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style2 = FormulaErrorKind.double_1;
		black = Color.Black;
		obj3.SetCustomValue(num4, name2, line_style2, black.ToArgb(), 0.0);
		CellFormat7 obj4 = obj;
		int num5 = FirstColumn;
		string name3 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style3 = FormulaErrorKind.double_1;
		black = Color.Black;
		obj4.SetCustomValue(num5, name3, line_style3, black.ToArgb(), 0.0);
		return obj;
	}

	/// <summary>
	/// A single black SetCustomValue on FirstColumn with a string built from 2.
	/// </summary>
	internal static CellFormat7 CreateTwoCharStyle(WorkbookContext A_0)
	{
		int num = 2;
		CellFormat7 obj = new CellFormat7(A_0);
		CellFormat7 obj2 = obj;
		int num3 = FirstColumn;
		string name = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style = FormulaErrorKind.double_1;
		Color black = Color.Black;
		obj2.SetCustomValue(num3, name, line_style, black.ToArgb(), 0.0);
		return obj;
	}

	/// <summary>
	/// Differs from the bold factories by calling vja(true) rather than vjc(true) on Rules();
	/// nothing else is set.
	/// </summary>
	internal static CellFormat7 CreateBoldLeftStyle(WorkbookContext A_0)
	{
		CellFormat7 obj = new CellFormat7(A_0);
		obj.Rules().vja(value: true);
		return obj;
	}

	/// <summary>
	/// Four calls in the order Second, Third, Fourth, First, all with RGB 128,128,128, which packs
	/// to 0xFF808080 (-8355712 as a signed int), and all with strings built from 8.
	/// </summary>
	internal static CellFormat7 CreateGreyTextStyle(WorkbookContext A_0)
	{
		int num = 8;
		CellFormat7 obj = new CellFormat7(A_0);
		CellFormat7 obj2 = obj;
		int num3 = SecondColumn;
		string name = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style = FormulaErrorKind.double_1;
		// A new Color is made for each column here; FromArgb with the same channels yields the
		// same ToArgb value each time, so every call receives the same colour integer.
		Color fromArgb = Color.FromArgb(128, 128, 128);
		obj2.SetCustomValue(num3, name, line_style, fromArgb.ToArgb(), 0.0);
		CellFormat7 obj3 = obj;
		int num4 = ThirdColumn;
		string name2 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style2 = FormulaErrorKind.double_1;
		Color fromArgb2 = Color.FromArgb(128, 128, 128);
		obj3.SetCustomValue(num4, name2, line_style2, fromArgb2.ToArgb(), 0.0);
		CellFormat7 obj4 = obj;
		int num5 = FourthColumn;
		string name3 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style3 = FormulaErrorKind.double_1;
		Color fromArgb3 = Color.FromArgb(128, 128, 128);
		obj4.SetCustomValue(num5, name3, line_style3, fromArgb3.ToArgb(), 0.0);
		CellFormat7 obj5 = obj;
		int num6 = FirstColumn;
		string name4 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style4 = FormulaErrorKind.double_1;
		Color fromArgb4 = Color.FromArgb(128, 128, 128);
		obj5.SetCustomValue(num6, name4, line_style4, fromArgb4.ToArgb(), 0.0);
		return obj;
	}

	/// <summary>
	/// Same four columns and order as CreateGreyTextStyle, but in black and with strings built from
	/// 7.
	/// </summary>
	internal static CellFormat7 CreateSevenBlackStyle(WorkbookContext A_0)
	{
		int num = 7;
		CellFormat7 obj = new CellFormat7(A_0);
		CellFormat7 obj2 = obj;
		int num3 = SecondColumn;
		string name = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style = FormulaErrorKind.double_1;
		Color black = Color.Black;
		obj2.SetCustomValue(num3, name, line_style, black.ToArgb(), 0.0);
		CellFormat7 obj3 = obj;
		int num4 = ThirdColumn;
		string name2 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style2 = FormulaErrorKind.double_1;
		black = Color.Black;
		obj3.SetCustomValue(num4, name2, line_style2, black.ToArgb(), 0.0);
		CellFormat7 obj4 = obj;
		int num5 = FourthColumn;
		string name3 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style3 = FormulaErrorKind.double_1;
		black = Color.Black;
		obj4.SetCustomValue(num5, name3, line_style3, black.ToArgb(), 0.0);
		CellFormat7 obj5 = obj;
		int num6 = FirstColumn;
		string name4 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style4 = FormulaErrorKind.double_1;
		black = Color.Black;
		obj5.SetCustomValue(num6, name4, line_style4, black.ToArgb(), 0.0);
		return obj;
	}

	/// <summary>
	/// Mixes colours: Second, Fourth and First get grey 128,128,128, while ThirdColumn alone gets
	/// black; all four strings are built from 5.
	/// </summary>
	internal static CellFormat7 CreateFiveGreyStyle(WorkbookContext A_0)
	{
		int num = 5;
		CellFormat7 obj = new CellFormat7(A_0);
		CellFormat7 obj2 = obj;
		int num3 = SecondColumn;
		string name = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style = FormulaErrorKind.double_1;
		Color fromArgb = Color.FromArgb(128, 128, 128);
		obj2.SetCustomValue(num3, name, line_style, fromArgb.ToArgb(), 0.0);
		CellFormat7 obj3 = obj;
		int num4 = ThirdColumn;
		string name2 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style2 = FormulaErrorKind.double_1;
		// This is the one black call in the method; a change to the grey colour below has to be
		// made at each grey call, because fromArgb is reassigned before each use.
		Color black = Color.Black;
		obj3.SetCustomValue(num4, name2, line_style2, black.ToArgb(), 0.0);
		CellFormat7 obj4 = obj;
		int num5 = FourthColumn;
		string name3 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style3 = FormulaErrorKind.double_1;
		fromArgb = Color.FromArgb(128, 128, 128);
		obj4.SetCustomValue(num5, name3, line_style3, fromArgb.ToArgb(), 0.0);
		CellFormat7 obj5 = obj;
		int num6 = FirstColumn;
		string name4 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style4 = FormulaErrorKind.double_1;
		fromArgb = Color.FromArgb(128, 128, 128);
		obj5.SetCustomValue(num6, name4, line_style4, fromArgb.ToArgb(), 0.0);
		return obj;
	}

	/// <summary>
	/// Three grey calls on Second, Third and Fourth, skipping FirstColumn, with strings built from
	/// 9; CreateNineBlackStyle uses the same value but all four columns in black.
	/// </summary>
	internal static CellFormat7 CreateNineGreyStyle(WorkbookContext A_0)
	{
		int num = 9;
		CellFormat7 obj = new CellFormat7(A_0);
		CellFormat7 obj2 = obj;
		int num3 = SecondColumn;
		string name = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style = FormulaErrorKind.double_1;
		Color fromArgb = Color.FromArgb(128, 128, 128);
		obj2.SetCustomValue(num3, name, line_style, fromArgb.ToArgb(), 0.0);
		CellFormat7 obj3 = obj;
		int num4 = ThirdColumn;
		string name2 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style2 = FormulaErrorKind.double_1;
		fromArgb = Color.FromArgb(128, 128, 128);
		obj3.SetCustomValue(num4, name2, line_style2, fromArgb.ToArgb(), 0.0);
		CellFormat7 obj4 = obj;
		int num5 = FourthColumn;
		string name3 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style3 = FormulaErrorKind.double_1;
		fromArgb = Color.FromArgb(128, 128, 128);
		obj4.SetCustomValue(num5, name3, line_style3, fromArgb.ToArgb(), 0.0);
		return obj;
	}

	/// <summary>
	/// Two black calls on FirstColumn and then ThirdColumn, skipping SecondColumn, with strings
	/// built from 5.
	/// </summary>
	internal static CellFormat7 CreateFiveBlackStyle(WorkbookContext A_0)
	{
		int num = 5;
		CellFormat7 obj = new CellFormat7(A_0);
		CellFormat7 obj2 = obj;
		int num3 = FirstColumn;
		string name = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style = FormulaErrorKind.double_1;
		Color black = Color.Black;
		obj2.SetCustomValue(num3, name, line_style, black.ToArgb(), 0.0);
		CellFormat7 obj3 = obj;
		int num4 = ThirdColumn;
		string name2 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style2 = FormulaErrorKind.double_1;
		black = Color.Black;
		obj3.SetCustomValue(num4, name2, line_style2, black.ToArgb(), 0.0);
		return obj;
	}

	/// <summary>
	/// Sets vjc(true), makes one grey call on FourthColumn with a string built from 0, and then
	/// sets a horizontal pattern with back colour 128,128,0, which packs to 0xFF808000.
	/// </summary>
	internal static CellFormat7 CreateOliveFillStyle(WorkbookContext A_0)
	{
		int num = 0;
		CellFormat7 obj = new CellFormat7(A_0);
		obj.Rules().vjc(value: true);
		CellFormat7 obj2 = obj;
		int num3 = FourthColumn;
		string name = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style = FormulaErrorKind.double_1;
		Color fromArgb = Color.FromArgb(128, 128, 128);
		obj2.SetCustomValue(num3, name, line_style, fromArgb.ToArgb(), 0.0);
		obj.PatternKind(FillPattern3.horizontal);
		obj.BackColor(Color.FromArgb(128, 128, 0));
		return obj;
	}

	/// <summary>
	/// No column field is used: vjc(true), viv with RGB 128,128,0, a horizontal pattern and a back
	/// colour of RGB 51,51,0, which packs to 0xFF333300.
	/// </summary>
	internal static CellFormat7 CreateOliveDarkFillStyle(WorkbookContext A_0)
	{
		CellFormat7 obj = new CellFormat7(A_0);
		obj.Rules().vjc(value: true);
		obj.Rules().viv(Color.FromArgb(128, 128, 0));
		obj.PatternKind(FillPattern3.horizontal);
		obj.BackColor(Color.FromArgb(51, 51, 0));
		return obj;
	}

	/// <summary>
	/// Two black calls on SecondColumn and then ThirdColumn, with strings built from 1.
	/// </summary>
	internal static CellFormat7 CreateOneCharStyle(WorkbookContext A_0)
	{
		int num = 1;
		CellFormat7 obj = new CellFormat7(A_0);
		CellFormat7 obj2 = obj;
		int num3 = SecondColumn;
		string name = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style = FormulaErrorKind.double_1;
		Color black = Color.Black;
		obj2.SetCustomValue(num3, name, line_style, black.ToArgb(), 0.0);
		CellFormat7 obj3 = obj;
		int num4 = ThirdColumn;
		string name2 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style2 = FormulaErrorKind.double_1;
		black = Color.Black;
		obj3.SetCustomValue(num4, name2, line_style2, black.ToArgb(), 0.0);
		return obj;
	}

	/// <summary>
	/// Passes the literal 0 to RecordTableEnumerator.b directly instead of through a local, then
	/// makes one black call on SecondColumn.
	/// </summary>
	internal static CellFormat7 CreateZeroCharStyle(WorkbookContext A_0)
	{
		CellFormat7 obj = new CellFormat7(A_0);
		CellFormat7 obj2 = obj;
		int num2 = SecondColumn;
		string name = RecordTableEnumerator.b("\0\0\0\0", 0);
		FormulaErrorKind line_style = FormulaErrorKind.double_1;
		Color black = Color.Black;
		obj2.SetCustomValue(num2, name, line_style, black.ToArgb(), 0.0);
		return obj;
	}

	/// <summary>
	/// A single black SetCustomValue on ThirdColumn, the only factory whose only column call is on
	/// ThirdColumn, with a string built from 11.
	/// </summary>
	internal static CellFormat7 CreateElevenCharStyle(WorkbookContext A_0)
	{
		int num = 11;
		CellFormat7 obj = new CellFormat7(A_0);
		CellFormat7 obj2 = obj;
		int num3 = ThirdColumn;
		string name = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style = FormulaErrorKind.double_1;
		Color black = Color.Black;
		obj2.SetCustomValue(num3, name, line_style, black.ToArgb(), 0.0);
		return obj;
	}

	/// <summary>
	/// Same as CreateOliveDarkFillStyle without the viv call and with back colour 128,128,0 instead
	/// of 51,51,0.
	/// </summary>
	internal static CellFormat7 CreateOliveFillBorderStyle(WorkbookContext A_0)
	{
		CellFormat7 obj = new CellFormat7(A_0);
		obj.Rules().vjc(value: true);
		obj.PatternKind(FillPattern3.horizontal);
		obj.BackColor(Color.FromArgb(128, 128, 0));
		return obj;
	}

	/// <summary>
	/// Four black calls in the order Second, Third, Fourth, First, with strings built from 9.
	/// </summary>
	internal static CellFormat7 CreateNineBlackStyle(WorkbookContext A_0)
	{
		int num = 9;
		CellFormat7 obj = new CellFormat7(A_0);
		CellFormat7 obj2 = obj;
		int num3 = SecondColumn;
		string name = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style = FormulaErrorKind.double_1;
		Color black = Color.Black;
		obj2.SetCustomValue(num3, name, line_style, black.ToArgb(), 0.0);
		CellFormat7 obj3 = obj;
		int num4 = ThirdColumn;
		string name2 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style2 = FormulaErrorKind.double_1;
		black = Color.Black;
		obj3.SetCustomValue(num4, name2, line_style2, black.ToArgb(), 0.0);
		CellFormat7 obj4 = obj;
		int num5 = FourthColumn;
		string name3 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style3 = FormulaErrorKind.double_1;
		black = Color.Black;
		obj4.SetCustomValue(num5, name3, line_style3, black.ToArgb(), 0.0);
		CellFormat7 obj5 = obj;
		int num6 = FirstColumn;
		string name4 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style4 = FormulaErrorKind.double_1;
		black = Color.Black;
		obj5.SetCustomValue(num6, name4, line_style4, black.ToArgb(), 0.0);
		return obj;
	}

	/// <summary>
	/// A single black SetCustomValue on FourthColumn with a string built from 4.
	/// </summary>
	internal static CellFormat7 CreateFourCharStyle(WorkbookContext A_0)
	{
		int num = 4;
		CellFormat7 obj = new CellFormat7(A_0);
		CellFormat7 obj2 = obj;
		int num3 = FourthColumn;
		string name = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style = FormulaErrorKind.double_1;
		Color black = Color.Black;
		obj2.SetCustomValue(num3, name, line_style, black.ToArgb(), 0.0);
		return obj;
	}

	/// <summary>
	/// Two calls on SecondColumn and then ThirdColumn in RGB 128,0,0, which packs to 0xFF800000
	/// (-8388608 as a signed int), with strings built from 4.
	/// </summary>
	internal static CellFormat7 CreateMaroonTextStyle(WorkbookContext A_0)
	{
		int num = 4;
		CellFormat7 obj = new CellFormat7(A_0);
		CellFormat7 obj2 = obj;
		int num3 = SecondColumn;
		string name = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style = FormulaErrorKind.double_1;
		Color fromArgb = Color.FromArgb(128, 0, 0);
		obj2.SetCustomValue(num3, name, line_style, fromArgb.ToArgb(), 0.0);
		CellFormat7 obj3 = obj;
		int num4 = ThirdColumn;
		string name2 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style2 = FormulaErrorKind.double_1;
		fromArgb = Color.FromArgb(128, 0, 0);
		obj3.SetCustomValue(num4, name2, line_style2, fromArgb.ToArgb(), 0.0);
		return obj;
	}

	/// <summary>
	/// Sets vjc(true), then makes two maroon calls on FourthColumn and then FirstColumn, with
	/// strings built from 11.
	/// </summary>
	internal static CellFormat7 CreateMaroonElevenStyle(WorkbookContext A_0)
	{
		int num = 11;
		CellFormat7 obj = new CellFormat7(A_0);
		obj.Rules().vjc(value: true);
		CellFormat7 obj2 = obj;
		int num3 = FourthColumn;
		string name = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style = FormulaErrorKind.double_1;
		Color fromArgb = Color.FromArgb(128, 0, 0);
		obj2.SetCustomValue(num3, name, line_style, fromArgb.ToArgb(), 0.0);
		CellFormat7 obj3 = obj;
		int num4 = FirstColumn;
		string name2 = RecordTableEnumerator.b("\0\0\0\0", num);
		FormulaErrorKind line_style2 = FormulaErrorKind.double_1;
		fromArgb = Color.FromArgb(128, 0, 0);
		obj3.SetCustomValue(num4, name2, line_style2, fromArgb.ToArgb(), 0.0);
		return obj;
	}
}
