/*
 * Declares the style keys of a currency editor cell: a decimal value, its two bounds and two
 * boolean flags. All are registered in the static constructor on one StaticData descriptor, which
 * StaticDataStore returns for every instance. Clone builds a new store of this type and hands it
 * to CloneProperties, so the copy shares the same descriptor.
 */
using System;
using Spire.Windows.Styles;

namespace Spire.Spreadsheet.Grid
{
	[Serializable]
	[SerializeSetting("sd")]
	internal class GridCurrencyEditStyleInfoStore : StyleInfoStore
	{
		public GridCurrencyEditStyleInfoStore()
		{
		}

		protected override StaticData StaticDataStore
		{
			get
			{
				return GridCurrencyEditStyleInfoStore.StaticDataInfo;
			}
		}

		public override object Clone()
		{
			StyleInfoStore gridCurrencyEditStyleInfoStore = new GridCurrencyEditStyleInfoStore();
			this.CloneProperties(gridCurrencyEditStyleInfoStore);
			return gridCurrencyEditStyleInfoStore;
		}

		static GridCurrencyEditStyleInfoStore()
		{
			GridCurrencyEditStyleInfoStore.StaticDataInfo = new StaticData(typeof(GridCurrencyEditStyleInfoStore), typeof(GridCurrencyEditStyleInfo), true);
			GridCurrencyEditStyleInfoStore.Value = GridCurrencyEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(decimal), "");
			GridCurrencyEditStyleInfoStore.AllowEmptyState = GridCurrencyEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(bool), "");
			GridCurrencyEditStyleInfoStore.DisplayNegativeNumberInRed = GridCurrencyEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(bool), "");
			// Maximum is registered as nullable decimal, while Value and Minimum are plain
			// decimal, so only the upper bound's registered type admits no value.
			GridCurrencyEditStyleInfoStore.Maximum = GridCurrencyEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(decimal?), "");
			GridCurrencyEditStyleInfoStore.Minimum = GridCurrencyEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(decimal), "");
		}

		internal static readonly StaticData StaticDataInfo;

		internal static readonly StyleInfoProperty Value;

		internal static readonly StyleInfoProperty AllowEmptyState;

		internal static readonly StyleInfoProperty DisplayNegativeNumberInRed;

		internal static readonly StyleInfoProperty Maximum;

		internal static readonly StyleInfoProperty Minimum;
	}
}
