/*
 * Attaches a settable RowFormat to a BaseNode-derived node; the format stays null until set.
 */
using WelriTec.Formatting;

internal class RowFormatContainer : BaseNode
{
	private RowFormat m_rowFormat;

	#region Properties

	internal RowFormat RowFormat
	{
		get
		{
			return m_rowFormat;
		}
		set
		{
			m_rowFormat = value;
		}
	}

	#endregion

	public RowFormatContainer()
	{
	}
}
