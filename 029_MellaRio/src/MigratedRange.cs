/*
 * Lets one range object be reused for single cells: ResetRowColumn collapses all four bounds to
 * one cell and drops cached validation and rich text.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal class MigratedRange : XlsRange, IMigrantRange {
	internal MigratedRange(AppHost application, IWorksheet worksheet)
		: base(application, worksheet) {
	}

	public void ResetRowColumn(int row, int column) {
		m_dataValidation = null;
		m_rtfString = null;
		m_iBottomRow = row;
		m_iTopRow = row;
		m_iRightColumn = column;
		m_iLeftColumn = column;
		m_style?.SetFormatIndex(ExtendedFormatIndex);
	}
}
