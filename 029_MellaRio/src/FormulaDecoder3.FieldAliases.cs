// Rest of FormulaDecoder3: the names under which its token-run decoder (FormulaDecoder3.cs ParseFormula,
// FormulaDecoder3.DecodeFormulaTokens.cs DecodeFormulaTokens) uses the fields of FormulaDecoder3.BuildOffsetMap.cs, and the bounds of the run it reads.
using System.Collections;
using System.Text;

internal partial class FormulaDecoder3
{
	// The text being built (FormulaDecoder3.BuildOffsetMap.cs builder).
	private StringBuilder formulaText { get { return builder; } set { builder = value; } }

	// 1 while the external-book index map is built (BuildOffsetMap/ResetState), as ExternalReferenceFormatter's mode.
	private int formulaVersion { get { return mapState; } set { mapState = value; } }

	// External-book index map (BuildOffsetMap).
	private Hashtable externalNames { get { return offsetMap; } set { offsetMap = value; } }

	// Length of the token run and the offset where it ends (0: read to the end of the data).
	private int startIndex;
	private int endIndex;
}
