/*
 * Attaches a settable CellFormat to a ContinuousBreak-derived node; it stays null until assigned.
 */
using WelriTec.Formatting;

internal class CellFormatContainer : ContinuousBreak
{
	private CellFormat m_cellFormat;

	#region Properties

	internal CellFormat CellFormat
	{
		get
		{
			return m_cellFormat;
		}
		set
		{
			m_cellFormat = value;
		}
	}

	#endregion

	public CellFormatContainer()
	{
	}
}
