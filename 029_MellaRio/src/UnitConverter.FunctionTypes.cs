// The type lists FormulaUtil's static constructor scans: the formula token classes (one class for each token code) and the error value types.
using System;

internal partial class UnitConverter
{
	// One built token class for each FormulaToken code; where two renderings carry the same code, the one the
	// formula parser (FormulaUtil) names is listed (RelativeRefPtg, Reference3dToken, NameReferencePtg, Area3DPtg, AttrToken,
	// FunctionVarToken, MemFuncToken), else the one other built files name.
	internal static Type[] tdl = new Type[]
	{
		typeof(Area3DPtg),
		typeof(AreaErr3dPtg),
		typeof(AreaErrPtg),
		typeof(AreaPtg),
		typeof(ArrayPtg),
		typeof(AttrToken),
		typeof(BooleanPtg),
		typeof(BinaryOperatorToken),
		typeof(CellRangeListToken),
		typeof(RelativeRefPtg),
		typeof(ErrorValuePtg),
		typeof(SharedAreaPtg),
		typeof(NameReferencePtg),
		typeof(FunctionVarToken),
		typeof(FunctionToken),
		typeof(RefErrorPtg),
		typeof(MemFuncToken),
		typeof(MissingArgumentPtg),
		typeof(NameToken),
		typeof(NumberPtg),
		typeof(ParenthesesToken),
		typeof(Reference3dToken),
		typeof(RelativeAreaPtg),
		typeof(StringConstantPtg),
		typeof(UnaryOperatorToken)
	};

	// The types that carry the error value names and codes (RecordCodeAttribute2).
	internal static Type[] FunctionTypes = new Type[]
	{
		typeof(ErrorValuePtg),
		typeof(RefErrorPtg)
	};
}
