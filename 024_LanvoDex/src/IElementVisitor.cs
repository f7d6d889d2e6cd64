/*
 * Receives an operator together with its style context and argument list for export.
 */
using System.Collections;

internal interface IElementVisitor
{
	void ExportOperator(TextureBrush2 cGXGs, StyleContext op, ArrayList args);
}
