// Rest of FormulaPrinter2: the names under which its token helpers (FormulaPrinter2.AppendArrayConstant.cs) use the text being built,
// the workbook and the read position in the token bytes.
using System.Text;

internal partial class FormulaPrinter2
{
	// The formula text being built (FormulaPrinter2.cs formulaBuilder).
	private StringBuilder kiu { get { return formulaBuilder; } set { formulaBuilder = value; } }

	// The workbook the references are printed against (FormulaPrinter2.cs formulaContext).
	private WorkbookContext kiv { get { return formulaContext; } set { formulaContext = value; } }

	// Where the token run ends and the array constants are read from; AppendArrayConstant advances it
	// (FormulaPrinter2.cs offset; twin FormulaPrinter.FormatFormula.cs sets position, WriteArrayConstant reads it).
	private int kiy { get { return offset; } set { offset = value; } }
}
