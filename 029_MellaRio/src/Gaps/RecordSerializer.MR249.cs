// Written from its callers for MR249 (FormulaEvaluator3.12 and FormulaEvaluator7.14 append a node's formula text through
// the context's rfp().amfs(StringBuilder, DocumentNode, row, column, flag)): the node overload the twin EncodingRouter
// holds as AppendTo (FormulaPrinter when the workbook is pending, FormulaDecoder3 otherwise), reached over a router
// made once from this serializer's workbook context.
using System.Text;

internal partial class RecordSerializer
{
	private EncodingRouter router;

	internal void amfs(StringBuilder builder, DocumentNode node, int row, int column, bool flag)
	{
		if (router == null)
		{
			router = new EncodingRouter(workbook);
		}
		router.AppendTo(builder, node, row, column, flag);
	}
}
