/*
 * Ties a cell buffer to a border-settings node with its own attribute list, and ForwardTo passes
 * the target and options to the inherited flw.
 */
using MellaRio.Core.Converter.Spreadsheet;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle.cellsColor;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle.xf;

internal class SheetBinding : BorderSettings
{
	internal SheetBinding(CellBuffer buffer)
		: base(buffer, NodeKind2.defName, buffer)
	{
		fll = new AttributeList(this);
	}

	internal void ForwardTo(SheetBinding target, CopyOptions options)
	{
		flw(target, options);
	}
}
