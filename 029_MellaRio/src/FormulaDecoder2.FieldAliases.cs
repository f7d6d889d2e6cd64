// Rest of FormulaDecoder2: the names under which its token helpers (FormulaDecoder2.cs, .2, .3) use the text being
// built and the read position in the token bytes.
using System.Text;

internal partial class FormulaDecoder2
{
	// The formula text being built (Spreadsheet.ConditionalFormat.cs builder).
	private StringBuilder aybr { get { return builder; } set { builder = value; } }

	// Offset of the next token byte the helpers read (ReadRecords and the reference readers advance it).
	private int aybu;
}
