// Written from its twin: the field half of the partial class FunctionToken (src/FunctionToken.cs), held by no
// folder. FunctionToken's constructors, accessors, InfillPTG, ToByteArray, ToString and Calculate use these two fields; the twin
// rendering FunctionPtg.cs (out) declares them at lines 16-17: the function id and the parameter count it takes.
internal partial class FunctionToken
{
	private ExcelFunction m_function = ExcelFunction.NONE;

	private byte m_paramCount;
}
