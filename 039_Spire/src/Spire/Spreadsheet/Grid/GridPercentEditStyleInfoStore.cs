/*
 * Declares the style keys of a percent editor cell: a decimal value and maximum plus an
 * empty-state flag. They are registered in the static constructor on one StaticData descriptor,
 * which StaticDataStore returns for every instance, and Clone builds a new store of this type and
 * passes it to CloneProperties.
 */
using System;
using Spire.Windows.Styles;

namespace Spire.Spreadsheet.Grid
{
	[Serializable]
	[SerializeSetting("sd")]
	internal class GridPercentEditStyleInfoStore : StyleInfoStore
	{
		public GridPercentEditStyleInfoStore()
		{
		}

		protected override StaticData StaticDataStore
		{
			get
			{
				return GridPercentEditStyleInfoStore.StaticDataInfo;
			}
		}

		public override object Clone()
		{
			StyleInfoStore gridPercentEditStyleInfoStore = new GridPercentEditStyleInfoStore();
			this.CloneProperties(gridPercentEditStyleInfoStore);
			return gridPercentEditStyleInfoStore;
		}

		static GridPercentEditStyleInfoStore()
		{
			GridPercentEditStyleInfoStore.StaticDataInfo = new StaticData(typeof(GridPercentEditStyleInfoStore), typeof(GridPercentEditStyleInfo), true);
			// Value and Maximum are both plain decimal, so neither key's registered type admits
			// null.
			GridPercentEditStyleInfoStore.Value = GridPercentEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(decimal), "");
			GridPercentEditStyleInfoStore.AllowEmptyState = GridPercentEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(bool), "");
			GridPercentEditStyleInfoStore.Maximum = GridPercentEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(decimal), "");
		}

		internal static readonly StaticData StaticDataInfo;

		internal static readonly StyleInfoProperty Value;

		internal static readonly StyleInfoProperty AllowEmptyState;

		internal static readonly StyleInfoProperty Maximum;
	}
}
