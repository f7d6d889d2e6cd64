// Written from its callers: WorksheetXmlReader2.ReadSheet ReadSheet, the chart series reader, which passes the
// (reference, cached/literal values, format code, kind) array ReadStringArray/ReadTagArray return for each of the
// series' five data elements with two flags: (false, true) twice, (false, false) twice and (true, false) once.
// The flags and the three series formulas follow the twin writer SheetXmlWriter.WriteNode/.WriteRecordElement: the category and x values are
// LowerBoundFormula (written with detectNumeric), the values and y values Formula(), the bubble sizes
// UpperBoundFormula; the writer writes the reference when there is one, else the literal items, so the reader takes
// the reference, else the literal values. The format code (values[2]) and the kind marker (values[3]) are not kept:
// nothing on CellEntry holds them (the writer derives the multi-level form from the chart's own tokens).
internal partial class WorksheetXmlReader2
{
	private void ApplyRangeValues(CellEntry entry, string[] values, bool isBubbleSize, bool isCategory)
	{
		string text = values[0];
		if (text == null)
		{
			text = values[1];
		}
		if (isBubbleSize)
		{
			entry.UpperBoundText = text;
		}
		else if (isCategory)
		{
			entry.LowerBoundText = text;
		}
		else
		{
			entry.FormulaText = text;
		}
	}
}
