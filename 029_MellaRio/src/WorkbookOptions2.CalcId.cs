// Rest of WorkbookOptions2 (src/WorkbookOptions2.cs), from its callers: the calcPr calcId and
// fullCalcOnLoad attributes read from the workbook part (WorkbookContext.SetCalculationId / SetFullCalculationOnLoad)
// and written back by the workbook part writer (WorkbookPartWriter: CalcId(), IsFullCalcOnLoad()).
internal partial class WorkbookOptions2
{
	private string calcId;

	private bool fullCalcOnLoad;

	internal string CalcId()
	{
		return calcId;
	}

	internal void SetCalcId(string value)
	{
		calcId = value;
	}

	internal bool IsFullCalcOnLoad()
	{
		return fullCalcOnLoad;
	}

	internal void SetFullCalcOnLoad(bool value)
	{
		fullCalcOnLoad = value;
	}
}
