internal partial class AnimationPresetFactory
{
	/// <summary>
	/// Builds seven CellFormat7 objects from the context, each set up by a fixed run of calls. It
	/// then wraps them in a new NamedStyle tied to context.GetStyleCollection() and returns that
	/// style. Nothing is cached or branched on, so each call makes a new style with new formats. In
	/// this preset, every fill call on slots 1 and 2 passes 4 as its third argument, except in
	/// format 5, which passes 1.
	/// </summary>
	internal static NamedStyle BuildPresetOne(WorkbookContext context)
	{
		// The array holds exactly seven formats. count is read and then incremented by each
		// formats[count++] assignment, so the first new format lands at index 0 and the seventh at
		// 6. Adding an eighth construction without growing the array would throw
		// IndexOutOfRangeException.
		CellFormat7[] formats = new CellFormat7[7];
		int count = 0;
		// format is the working reference for the most recent construction. The chained assignment
		// below stores the same object in the array and in format, so the calls that follow set up
		// the object just stored.
		CellFormat7 format;

		// Format 0 gets a solid pattern and then the same four arguments for slots 1 and 2.
		// Throughout this class, any format that sets slot 1 also sets slot 2 with identical
		// arguments. Keep the two in step when editing.
		formats[count++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 4, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 4, -0.249977111117893);

		// Format 1 repeats format 0's calls exactly but is a separate instance. Each of the two
		// entries it ends up in (FirstRowStripe here, FirstColumn for format 0) therefore gets its
		// own object.
		formats[count++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 4, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 4, -0.249977111117893);

		// Format 2 adds bold through Rules() and a slot 0 call with third argument 0. Its slots 1
		// and 2 match formats 0 and 1, and it ends with SetCustomValue at index 3. It is
		// registered as FirstColumnStripe.
		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 4, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 4, -0.249977111117893);
		format.SetCustomValue(3, "", FormulaErrorKind.Theme, 0, 0.0);

		// Format 3 differs from format 2 in one call only: SetCustomValue uses index 4 instead of
		// 3. It is registered as SecondColumnStripe.
		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 4, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 4, -0.249977111117893);
		format.SetCustomValue(4, "", FormulaErrorKind.Theme, 0, 0.0);

		// Format 4 changes the fourth argument of the slot 1 and 2 calls from -0.249977111117893
		// to -0.499984740745262 and uses custom index 5. It is registered as LastHeaderCell.
		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 4, -0.499984740745262);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 4, -0.499984740745262);
		format.SetCustomValue(5, "", FormulaErrorKind.Theme, 0, 0.0);

		// Format 5 breaks from the preset's number. Its slots 1 and 2 pass third argument 1 with
		// 0.0, not 4, and its SetCustomValue uses index 0. It is registered as FirstHeaderCell.
		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0.0);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0.0);
		format.SetCustomValue(0, "", FormulaErrorKind.Theme, 0, 0.0);

		// Format 6 has no bold and no SetCustomValue call. It sets slot 0 before the pattern, then
		// fills slots 1 and 2 with third argument 4 and a zero fourth argument. It is registered
		// as WholeTable.
		formats[count++] = format = new CellFormat7(context);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0.0);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0.0);

		// Entries are added in reverse construction order. Traced: formats[6] goes to WholeTable,
		// [5] to FirstHeaderCell, [4] to LastHeaderCell, [3] to SecondColumnStripe, [2] to
		// FirstColumnStripe, [1] to FirstRowStripe and [0] to FirstColumn. Every AddEntry call
		// passes 1 as its second argument. Inserting or reordering a construction above shifts
		// these indices, so this list must be updated with it.
		NamedStyle style = new NamedStyle(context.GetStyleCollection(), "");
		style.AddEntry(CommentKind.WholeTable, 1, formats[6]);
		style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[5]);
		style.AddEntry(CommentKind.LastHeaderCell, 1, formats[4]);
		style.AddEntry(CommentKind.SecondColumnStripe, 1, formats[3]);
		style.AddEntry(CommentKind.FirstColumnStripe, 1, formats[2]);
		style.AddEntry(CommentKind.FirstRowStripe, 1, formats[1]);
		style.AddEntry(CommentKind.FirstColumn, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Same shape as BuildPresetOne, with 5 in place of 4 as the third argument of the fill calls
	/// on slots 1 and 2. For example, the pair below passes (5, -0.249977111117893) where
	/// BuildPresetOne passes (4, -0.249977111117893).
	/// </summary>
	internal static NamedStyle BuildPresetTwo(WorkbookContext context)
	{
		CellFormat7[] formats = new CellFormat7[7];
		int count = 0;
		CellFormat7 format;

		formats[count++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 5, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 5, -0.249977111117893);

		// As in every preset, formats 0 and 1 are set up by identical calls but built as separate
		// objects.
		formats[count++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 5, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 5, -0.249977111117893);

		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 5, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 5, -0.249977111117893);
		format.SetCustomValue(3, "", FormulaErrorKind.Theme, 0, 0.0);

		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 5, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 5, -0.249977111117893);
		format.SetCustomValue(4, "", FormulaErrorKind.Theme, 0, 0.0);

		// The darker fourth argument, -0.499984740745262, appears only in format 4 of each of
		// presets one to six. All other negative fill values there are -0.249977111117893.
		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 5, -0.499984740745262);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 5, -0.499984740745262);
		format.SetCustomValue(5, "", FormulaErrorKind.Theme, 0, 0.0);

		// Format 5 keeps third argument 1 on slots 1 and 2 in every preset from one to six. It
		// does not follow the preset's number, so a change to the number should leave these two
		// calls alone.
		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0.0);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0.0);
		format.SetCustomValue(0, "", FormulaErrorKind.Theme, 0, 0.0);

		// Format 6 passes 5 with a zero fourth argument, where formats 0 to 4 pass 5 with a
		// negative one.
		formats[count++] = format = new CellFormat7(context);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 5, 0.0);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 5, 0.0);

		// The registration mapping is identical to BuildPresetOne's. Each preset carries its own
		// copy of these seven calls, with no shared helper.
		NamedStyle style = new NamedStyle(context.GetStyleCollection(), "");
		style.AddEntry(CommentKind.WholeTable, 1, formats[6]);
		style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[5]);
		style.AddEntry(CommentKind.LastHeaderCell, 1, formats[4]);
		style.AddEntry(CommentKind.SecondColumnStripe, 1, formats[3]);
		style.AddEntry(CommentKind.FirstColumnStripe, 1, formats[2]);
		style.AddEntry(CommentKind.FirstRowStripe, 1, formats[1]);
		style.AddEntry(CommentKind.FirstColumn, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Same shape as BuildPresetOne, with 6 as the third argument of the fill calls on slots 1 and
	/// 2. Across presets one to six this number rises by one per preset, from 4 up to 9.
	/// </summary>
	internal static NamedStyle BuildPresetThree(WorkbookContext context)
	{
		CellFormat7[] formats = new CellFormat7[7];
		int count = 0;
		CellFormat7 format;

		formats[count++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 6, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 6, -0.249977111117893);

		formats[count++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 6, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 6, -0.249977111117893);

		// In presets one to six, the bold formats 2 to 5 share the same slot 0 call (Theme, 0,
		// 0.0) and differ mainly in the index given to SetCustomValue.
		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 6, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 6, -0.249977111117893);
		format.SetCustomValue(3, "", FormulaErrorKind.Theme, 0, 0.0);

		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 6, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 6, -0.249977111117893);
		format.SetCustomValue(4, "", FormulaErrorKind.Theme, 0, 0.0);

		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 6, -0.499984740745262);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 6, -0.499984740745262);
		format.SetCustomValue(5, "", FormulaErrorKind.Theme, 0, 0.0);

		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0.0);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0.0);
		format.SetCustomValue(0, "", FormulaErrorKind.Theme, 0, 0.0);

		formats[count++] = format = new CellFormat7(context);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 6, 0.0);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 6, 0.0);

		// Because presets one to six repeat the same structure, a structural change such as adding
		// a format or a new call has to be made in each of the six methods to keep them alike.
		NamedStyle style = new NamedStyle(context.GetStyleCollection(), "");
		style.AddEntry(CommentKind.WholeTable, 1, formats[6]);
		style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[5]);
		style.AddEntry(CommentKind.LastHeaderCell, 1, formats[4]);
		style.AddEntry(CommentKind.SecondColumnStripe, 1, formats[3]);
		style.AddEntry(CommentKind.FirstColumnStripe, 1, formats[2]);
		style.AddEntry(CommentKind.FirstRowStripe, 1, formats[1]);
		style.AddEntry(CommentKind.FirstColumn, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Same shape as BuildPresetOne, with 7 as the third argument of the fill calls on slots 1 and
	/// 2, except in format 5.
	/// </summary>
	internal static NamedStyle BuildPresetFour(WorkbookContext context)
	{
		CellFormat7[] formats = new CellFormat7[7];
		int count = 0;
		CellFormat7 format;

		formats[count++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 7, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 7, -0.249977111117893);

		formats[count++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 7, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 7, -0.249977111117893);

		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 7, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 7, -0.249977111117893);
		format.SetCustomValue(3, "", FormulaErrorKind.Theme, 0, 0.0);

		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 7, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 7, -0.249977111117893);
		format.SetCustomValue(4, "", FormulaErrorKind.Theme, 0, 0.0);

		// Format 4 here passes (7, -0.499984740745262), following the same pattern as the other
		// presets in this group.
		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 7, -0.499984740745262);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 7, -0.499984740745262);
		format.SetCustomValue(5, "", FormulaErrorKind.Theme, 0, 0.0);

		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0.0);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0.0);
		format.SetCustomValue(0, "", FormulaErrorKind.Theme, 0, 0.0);

		// The WholeTable format passes 7 with 0.0 for both fill slots.
		formats[count++] = format = new CellFormat7(context);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 7, 0.0);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 7, 0.0);

		NamedStyle style = new NamedStyle(context.GetStyleCollection(), "");
		style.AddEntry(CommentKind.WholeTable, 1, formats[6]);
		style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[5]);
		style.AddEntry(CommentKind.LastHeaderCell, 1, formats[4]);
		style.AddEntry(CommentKind.SecondColumnStripe, 1, formats[3]);
		style.AddEntry(CommentKind.FirstColumnStripe, 1, formats[2]);
		style.AddEntry(CommentKind.FirstRowStripe, 1, formats[1]);
		style.AddEntry(CommentKind.FirstColumn, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Same shape as BuildPresetOne, with 8 as the third argument of the fill calls on slots 1 and
	/// 2, except in format 5.
	/// </summary>
	internal static NamedStyle BuildPresetFive(WorkbookContext context)
	{
		CellFormat7[] formats = new CellFormat7[7];
		int count = 0;
		CellFormat7 format;

		formats[count++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 8, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 8, -0.249977111117893);

		formats[count++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 8, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 8, -0.249977111117893);

		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 8, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 8, -0.249977111117893);
		format.SetCustomValue(3, "", FormulaErrorKind.Theme, 0, 0.0);

		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 8, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 8, -0.249977111117893);
		format.SetCustomValue(4, "", FormulaErrorKind.Theme, 0, 0.0);

		// In every preset, format 4 is the only one that pairs custom index 5 with the darker
		// fourth argument.
		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 8, -0.499984740745262);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 8, -0.499984740745262);
		format.SetCustomValue(5, "", FormulaErrorKind.Theme, 0, 0.0);

		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0.0);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0.0);
		format.SetCustomValue(0, "", FormulaErrorKind.Theme, 0, 0.0);

		// The WholeTable format passes 8 with 0.0 for both fill slots.
		formats[count++] = format = new CellFormat7(context);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 8, 0.0);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 8, 0.0);

		NamedStyle style = new NamedStyle(context.GetStyleCollection(), "");
		style.AddEntry(CommentKind.WholeTable, 1, formats[6]);
		style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[5]);
		style.AddEntry(CommentKind.LastHeaderCell, 1, formats[4]);
		style.AddEntry(CommentKind.SecondColumnStripe, 1, formats[3]);
		style.AddEntry(CommentKind.FirstColumnStripe, 1, formats[2]);
		style.AddEntry(CommentKind.FirstRowStripe, 1, formats[1]);
		style.AddEntry(CommentKind.FirstColumn, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Same shape as BuildPresetOne, with 9, the last value in the 4-to-9 run, as the third
	/// argument of the fill calls on slots 1 and 2, except in format 5.
	/// </summary>
	internal static NamedStyle BuildPresetSix(WorkbookContext context)
	{
		CellFormat7[] formats = new CellFormat7[7];
		int count = 0;
		CellFormat7 format;

		formats[count++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 9, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 9, -0.249977111117893);

		formats[count++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 9, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 9, -0.249977111117893);

		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 9, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 9, -0.249977111117893);
		format.SetCustomValue(3, "", FormulaErrorKind.Theme, 0, 0.0);

		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 9, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 9, -0.249977111117893);
		format.SetCustomValue(4, "", FormulaErrorKind.Theme, 0, 0.0);

		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 9, -0.499984740745262);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 9, -0.499984740745262);
		format.SetCustomValue(5, "", FormulaErrorKind.Theme, 0, 0.0);

		// Format 5 again uses 1 on slots 1 and 2 and custom index 0, matching presets one to five.
		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0.0);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0.0);
		format.SetCustomValue(0, "", FormulaErrorKind.Theme, 0, 0.0);

		// The WholeTable format passes 9 with 0.0 for both fill slots.
		formats[count++] = format = new CellFormat7(context);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 9, 0.0);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 9, 0.0);

		NamedStyle style = new NamedStyle(context.GetStyleCollection(), "");
		style.AddEntry(CommentKind.WholeTable, 1, formats[6]);
		style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[5]);
		style.AddEntry(CommentKind.LastHeaderCell, 1, formats[4]);
		style.AddEntry(CommentKind.SecondColumnStripe, 1, formats[3]);
		style.AddEntry(CommentKind.FirstColumnStripe, 1, formats[2]);
		style.AddEntry(CommentKind.FirstRowStripe, 1, formats[1]);
		style.AddEntry(CommentKind.FirstColumn, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Uses a different shape from presets one to six, though it still builds seven formats and
	/// registers them with the same reverse mapping. Formats 2 to 4 set no pattern and no fill
	/// slots. Format 6 has no slot 0 call. The only SetCustomValue call is in format 4.
	/// </summary>
	internal static NamedStyle BuildPresetSeven(WorkbookContext context)
	{
		CellFormat7[] formats = new CellFormat7[7];
		int count = 0;
		CellFormat7 format;

		// Formats 0 and 1 fill slots 1 and 2 with third argument 0 and fourth argument
		// -0.3499862666707358, a value no other preset uses.
		formats[count++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 0, -0.3499862666707358);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 0, -0.3499862666707358);

		formats[count++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 0, -0.3499862666707358);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 0, -0.3499862666707358);

		// Formats 2 and 3 are identical here: bold plus a slot 0 call with third argument 1. There
		// is no PatternKind, no slot 1 or 2 call, and no SetCustomValue. Unlike presets one to
		// six, the custom index no longer tells them apart.
		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.0);

		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.0);

		// Format 4 is the only format here with SetCustomValue. It uses index 5 like presets one
		// to six, but passes 1 as the third argument where those presets pass 0.
		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.0);
		format.SetCustomValue(5, "", FormulaErrorKind.Theme, 1, 0.0);

		// Format 5 is not bold and has no SetCustomValue. It sets slot 0 with third argument 0 and
		// fills slots 1 and 2 with (1, 0.0), the same fill as format 5 in presets one to six.
		formats[count++] = format = new CellFormat7(context);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0.0);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0.0);

		// Format 6 sets only the pattern and fills slots 1 and 2 with (0, -0.1499984740745262).
		// Its fourth argument is smaller in size than formats 0 and 1's -0.3499862666707358.
		formats[count++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 0, -0.1499984740745262);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 0, -0.1499984740745262);

		// The mapping matches the earlier presets, so formats[2] and formats[3] go to
		// FirstColumnStripe and SecondColumnStripe even though they are built identically here.
		NamedStyle style = new NamedStyle(context.GetStyleCollection(), "");
		style.AddEntry(CommentKind.WholeTable, 1, formats[6]);
		style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[5]);
		style.AddEntry(CommentKind.LastHeaderCell, 1, formats[4]);
		style.AddEntry(CommentKind.SecondColumnStripe, 1, formats[3]);
		style.AddEntry(CommentKind.FirstColumnStripe, 1, formats[2]);
		style.AddEntry(CommentKind.FirstRowStripe, 1, formats[1]);
		style.AddEntry(CommentKind.FirstColumn, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Follows BuildPresetSeven's shape, but its fill calls use positive fourth arguments:
	/// 0.5999938962981048 for formats 0 and 1, and 0.7999816888943144 for format 6. In presets one
	/// to seven, every nonzero fill value is negative.
	/// </summary>
	internal static NamedStyle BuildPresetEight(WorkbookContext context)
	{
		CellFormat7[] formats = new CellFormat7[7];
		int count = 0;
		CellFormat7 format;

		// Formats 0 and 1 pass third argument 4 here, where BuildPresetSeven passes 0.
		formats[count++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0.5999938962981048);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0.5999938962981048);

		formats[count++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0.5999938962981048);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0.5999938962981048);

		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.0);

		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.0);

		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.0);
		format.SetCustomValue(5, "", FormulaErrorKind.Theme, 1, 0.0);

		// Format 5 fills with third argument 5, one above the 4 that formats 0, 1 and 6 use. It is
		// the only fill in this preset with a different third argument.
		formats[count++] = format = new CellFormat7(context);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 5, 0.0);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 5, 0.0);

		// Format 6 uses the larger positive fourth argument, 0.7999816888943144, against
		// 0.5999938962981048 for formats 0 and 1, with the same third argument 4.
		formats[count++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0.7999816888943144);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0.7999816888943144);

		NamedStyle style = new NamedStyle(context.GetStyleCollection(), "");
		style.AddEntry(CommentKind.WholeTable, 1, formats[6]);
		style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[5]);
		style.AddEntry(CommentKind.LastHeaderCell, 1, formats[4]);
		style.AddEntry(CommentKind.SecondColumnStripe, 1, formats[3]);
		style.AddEntry(CommentKind.FirstColumnStripe, 1, formats[2]);
		style.AddEntry(CommentKind.FirstRowStripe, 1, formats[1]);
		style.AddEntry(CommentKind.FirstColumn, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Same calls as BuildPresetEight, with every fill third argument raised by two. Traced:
	/// formats 0, 1 and 6 go from 4 to 6, and format 5 goes from 5 to 7. The fourth arguments and
	/// the bold formats 2 to 4 are unchanged.
	/// </summary>
	internal static NamedStyle BuildPresetNine(WorkbookContext context)
	{
		CellFormat7[] formats = new CellFormat7[7];
		int count = 0;
		CellFormat7 format;

		formats[count++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 6, 0.5999938962981048);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 6, 0.5999938962981048);

		formats[count++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 6, 0.5999938962981048);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 6, 0.5999938962981048);

		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.0);

		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.0);

		formats[count++] = format = new CellFormat7(context);
		format.Rules().SetBold(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.0);
		format.SetCustomValue(5, "", FormulaErrorKind.Theme, 1, 0.0);

		// Format 5 fills with 7, keeping the one-step offset from the 6 used by the other fills
		// that BuildPresetEight has between 5 and 4.
		formats[count++] = format = new CellFormat7(context);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 7, 0.0);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 7, 0.0);

		// Format 6 passes (6, 0.7999816888943144), paired with formats 0 and 1's (6,
		// 0.5999938962981048) as in BuildPresetEight.
		formats[count++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 6, 0.7999816888943144);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 6, 0.7999816888943144);

		// The registration list is unchanged from the other eight presets. Any change to the
		// mapping must be repeated here as well.
		NamedStyle style = new NamedStyle(context.GetStyleCollection(), "");
		style.AddEntry(CommentKind.WholeTable, 1, formats[6]);
		style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[5]);
		style.AddEntry(CommentKind.LastHeaderCell, 1, formats[4]);
		style.AddEntry(CommentKind.SecondColumnStripe, 1, formats[3]);
		style.AddEntry(CommentKind.FirstColumnStripe, 1, formats[2]);
		style.AddEntry(CommentKind.FirstRowStripe, 1, formats[1]);
		style.AddEntry(CommentKind.FirstColumn, 1, formats[0]);
		return style;
	}
}
