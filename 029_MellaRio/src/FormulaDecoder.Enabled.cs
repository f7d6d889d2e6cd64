// Rest of FormulaDecoder, written from its callers (for FormulaDecoder.cs/.2.cs and TextEncoder): the names under
// which the WorkbookContext half (constructor, token loop ParseFormulaAt, AppendPoolString) uses the one field set of
// FormulaDecoder.ParseFormulaAt.cs.
using System.Text;

internal partial class FormulaDecoder
{
	// The formula text being built (FormulaDecoder.ParseFormulaAt.cs output).
	private StringBuilder formulaBuilder { get { return output; } set { output = value; } }

	// The workbook's record context the name tokens are read against (the workbook's own WorkbookContext).
	private WorkbookContext nameTable { get { return workbook.Sheets(); } set { workbook = value.rgl(); } }

	// Where the token run ends and the array constants begin; ParseArrayConstant reads them from there (FormulaDecoder.ParseFormulaAt.cs position).
	private int limit { get { return position; } set { position = value; } }

	// Whether references are written in brackets (FormulaDecoder.ParseFormulaAt.cs isEnabled; TextEncoder.SetOptions, EncoderSelector.SetFlag).
	internal bool Enabled { get { return isEnabled; } set { isEnabled = value; } }
}
