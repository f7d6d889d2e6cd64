/*
 * Extends GridStyleInfoStore without adding keys, giving the class its own StaticData descriptor
 * tied to SpreadDataStyleInfo. The constructor creates and discards a SpreadDataStyleInfo when
 * that descriptor reports IsEmpty, and Clone copies into a new store of this type.
 */
using System;
using Spire.Spreadsheet.Cells;
using Spire.Windows.Styles;

namespace Spire.Spreadsheet.Grid
{
	[Serializable]
	[SerializeSetting("sd")]
	internal class SpreadDataStyleInfoStore : GridStyleInfoStore
	{
		public SpreadDataStyleInfoStore()
		{
			if (SpreadDataStyleInfoStore.StaticData.IsEmpty)
			{
				new SpreadDataStyleInfo();
			}
		}

		/// <summary>
		/// Returns the same descriptor as StaticDataStore, but as an internal static member, so
		/// code can test it without an instance.
		/// </summary>
		internal static StaticData StaticData
		{
			get
			{
				return SpreadDataStyleInfoStore.StaticDataInfo;
			}
		}

		protected override StaticData StaticDataStore
		{
			get
			{
				return SpreadDataStyleInfoStore.StaticDataInfo;
			}
		}

		public override object Clone()
		{
			GridStyleInfoStore spreadDataStyleInfoStore = new SpreadDataStyleInfoStore();
			this.CloneProperties(spreadDataStyleInfoStore);
			return spreadDataStyleInfoStore;
		}

		static SpreadDataStyleInfoStore()
		{
			SpreadDataStyleInfoStore.StaticDataInfo = new StaticData(typeof(SpreadDataStyleInfoStore), typeof(SpreadDataStyleInfo), false);
		}

		internal static readonly StaticData StaticDataInfo;
	}
}
