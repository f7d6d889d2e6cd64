using System;

using Spire.Spreadsheet.Grid;

namespace Spire.Spreadsheet
{
	/// <summary>
	/// Summary description for CellExcelRangeExtended event
	/// </summary>
	public class ExcelRangeExtendedEventArgs : EventArgs
	{
		private GridRangeInfo m_originalRange;
		private GridRangeInfo m_newRange;
		internal ExcelRangeExtendedEventArgs( GridRangeInfo originalRange, GridRangeInfo newRange)
			: base()
		{
			m_originalRange = originalRange;
			m_newRange = newRange;
		}


		/// <summary>
		/// The <see cref="OriginalRange"/> parameter.
		/// </summary>
		internal GridRangeInfo OriginalRange
		{
			get
			{
				return this.m_originalRange;
			}
			set
			{
				this.m_originalRange = value;
			}
		}

		/// <summary>
		/// The <see cref="NewRange"/> parameter.
		/// </summary>
		internal GridRangeInfo NewRange
		{
			get
			{
				return this.m_newRange;
			}
			set
			{
				this.m_newRange = value;
			}
		}
	}
}
