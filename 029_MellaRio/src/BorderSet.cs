/*
 * Builds four border sides as StyleEntry objects, each given a color through SetColor. The left
 * side also gets an effect entry unless kind is one of the listed values. GetBorderWidth maps the
 * left side's parsed name to a width.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class BorderSet
{
	internal BorderSet(CellErrorValue kind)
	{
		int num1 = 10;

		Left = new StyleEntry(RecordTableEnumerator.b(""+ '\x1992', num1));
		Left.Data.SetColor((FormulaErrorKind) 4, 4);

		// The listed kinds skip the left side's effect entry; every other kind gets it.
		switch (kind)
		{
			case ((CellErrorValue)19):
			case ((CellErrorValue)20):
			case ((CellErrorValue)32):
			case ((CellErrorValue)85):
			case ((CellErrorValue)86):
			case ((CellErrorValue)87):
			case ((CellErrorValue)88):
			case ((CellErrorValue)185):
			case ((CellErrorValue)186):
				break;

			default:
				Left.Data.Effects.AddEntry(new CacheSlot((OptionKind2) 1, 50000));
				break;
		}

		Top = new StyleEntry(RecordTableEnumerator.b(""+ '\x1992', num1));
		Top.Data.SetColor((FormulaErrorKind) 4, 4);

		Right = new StyleEntry(RecordTableEnumerator.b(""+ '\x1992', num1));
		Right.Data.SetColor((FormulaErrorKind) 4, 4);

		Bottom = new StyleEntry(RecordTableEnumerator.b(""+ '\x1992', num1));
		Bottom.Data.SetColor((FormulaErrorKind) 4, 1);
	}


	internal void CopyFrom(BorderSet other)
	{
		Left.CopyFrom(other.Left);
		Bottom.CopyFrom(other.Bottom);
		Top.CopyFrom(other.Top);
		Right.CopyFrom(other.Right);
	}


	internal StyleEntry Left;

	internal StyleEntry Bottom;

	internal StyleEntry Top;

	internal StyleEntry Right;

	internal int GetBorderWidth(DrawingObject shape)
	{
		// Only the left side's name decides: 0 gives 0, 1 or below (negatives too) gives 9525, and
		// anything larger gives 25400.
		int num1 = EnumTextConverter2.ParseInt(Left.Name);

		if (num1 == 0)
		{
			return 0;
		}

		if (num1 <= 1)
		{
			return 9525;
		}

		return 25400;
	}
}
