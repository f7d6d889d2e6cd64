// Written from its callers (for CellRecordEncoder.EncodeSheetArea/.TokenizeFormula, CellValueHelpers, FormulaDecoder.ParseFormulaAt and FormulaDecoder3.BuildOffsetMap):
// BinaryConstants is the function table RecordDefinition under the names those renderings give it. The hashed names follow
// RecordDefinition's declaration order (Code ahvv, Name ahvw, MinArgs ahvx, MaxArgs ahvy, ..., ScalarKinds ahwb, UnsetKinds ahwc,
// ListKinds ahwd, TripleKinds ahwe, PairKinds ahwf, TripleWithMiddleKinds ahwg, ReversedPairKinds ahwh); the twins agree:
// CellFormulaEncoder.WriteCellRecord/RecordEncoder.BuildOperandTypes (FindRecordByName, Code == 480, UnsetKinds when not found, ArgKinds, MinArgs == MaxArgs,
// ResultKind), CellFormulaEncoder.EncodeSheetArea/RecordEncoder.EncodeExtendedRecord (the SUM attribute returns UnsetKinds), FormulaPrinter.ParseFormula (FindRecordByCode,
// Name, MaxArgs as the argument count).
global using BinaryConstants = global::RecordDefinition;

internal partial class RecordDefinition
{
	internal ushort ahvv { get { return Code; } }

	internal string ahvw { get { return Name; } }

	internal byte ahvx { get { return MinArgs; } }

	internal byte ahvy { get { return MaxArgs; } }

	internal OperandKind[] ahvz { get { return ArgKinds; } }

	internal OperandKind ahwa { get { return ResultKind; } }

	internal int ArgumentCount { get { return MaxArgs; } }

	internal static OperandKind[] ahwb { get { return ScalarKinds; } }

	internal static OperandKind[] ahwc { get { return UnsetKinds; } }

	internal static OperandKind[] ahwd { get { return ListKinds; } }

	internal static OperandKind[] ahwf { get { return PairKinds; } }

	internal static OperandKind[] ahwh { get { return ReversedPairKinds; } }

	internal static OperandKind[] SumArgumentKinds { get { return UnsetKinds; } }

	internal static RecordDefinition ahwr(int code)
	{
		return FindRecordByCode(code);
	}

	internal static RecordDefinition Find(int code)
	{
		return FindRecordByCode(code);
	}

	internal static RecordDefinition ahws(string name, GridlineMode mode)
	{
		return FindRecordByName(name, mode);
	}

	internal static bool ahws(int code)
	{
		return IsSpecialCode(code);
	}
}
