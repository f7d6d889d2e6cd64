/*
 * Extends GridStyleInfoStore with one key, the SpreadDataCellType of a data column, registered on
 * its own StaticData descriptor. That descriptor is tied to SpreadDataStyleInfo and built with
 * false as the third argument. The constructor checks whether the descriptor is empty and, if it
 * is, creates and discards a SpreadDataStyleInfo.
 */
using System;
using Spire.Spreadsheet.Cells;
using Spire.Windows.Styles;

namespace Spire.Spreadsheet.Grid
{
	[Serializable]
	[SerializeSetting("sd")]
	internal class SpreadDataColumnStyleInfoStore : GridStyleInfoStore
	{
		public SpreadDataColumnStyleInfoStore()
		{
			if (SpreadDataColumnStyleInfoStore.StaticData.IsEmpty)
			{
				// The new object is never stored, so this line matters only for what constructing
				// it does.
				new SpreadDataStyleInfo();
			}
		}

		internal static StaticData StaticData
		{
			get
			{
				return SpreadDataColumnStyleInfoStore.StaticDataInfo;
			}
		}

		protected override StaticData StaticDataStore
		{
			get
			{
				return SpreadDataColumnStyleInfoStore.StaticDataInfo;
			}
		}

		public override object Clone()
		{
			GridStyleInfoStore spreadDataColumnStyleInfoStore = new SpreadDataColumnStyleInfoStore();
			this.CloneProperties(spreadDataColumnStyleInfoStore);
			return spreadDataColumnStyleInfoStore;
		}

		static SpreadDataColumnStyleInfoStore()
		{
			SpreadDataColumnStyleInfoStore.StaticDataInfo = new StaticData(typeof(SpreadDataColumnStyleInfoStore), typeof(SpreadDataStyleInfo), false);
			SpreadDataColumnStyleInfoStore.SpreadCellType = SpreadDataColumnStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(SpreadDataCellType), "");
		}

		internal static readonly StaticData StaticDataInfo;

		internal static readonly StyleInfoProperty SpreadCellType;
	}
}
