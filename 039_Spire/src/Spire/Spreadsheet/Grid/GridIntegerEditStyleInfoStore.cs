/*
 * Declares the style keys of an integer editor cell: an int value and maximum, an empty-state flag
 * and two validation-mode keys. They are registered in the static constructor on one StaticData
 * descriptor, which StaticDataStore returns for every instance. Clone builds a new store of this
 * type and hands it to CloneProperties.
 */
using Spire.Windows.Controls;
using Spire.Windows.Styles;

namespace Spire.Spreadsheet.Grid
{
	/// <summary>
	/// Like the double editor store, this class has no Serializable or SerializeSetting attribute.
	/// </summary>
	internal class GridIntegerEditStyleInfoStore : StyleInfoStore
	{
		public GridIntegerEditStyleInfoStore()
		{
		}

		protected override StaticData StaticDataStore
		{
			get
			{
				return GridIntegerEditStyleInfoStore.StaticDataInfo;
			}
		}

		public override object Clone()
		{
			StyleInfoStore gridIntegerEditStyleInfoStore = new GridIntegerEditStyleInfoStore();
			this.CloneProperties(gridIntegerEditStyleInfoStore);
			return gridIntegerEditStyleInfoStore;
		}

		static GridIntegerEditStyleInfoStore()
		{
			GridIntegerEditStyleInfoStore.StaticDataInfo = new StaticData(typeof(GridIntegerEditStyleInfoStore), typeof(GridIntegerEditStyleInfo), true);
			// Value is a plain int, so unlike the double store's nullable value, its registered
			// type has no null.
			GridIntegerEditStyleInfoStore.Value = GridIntegerEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(int), "");
			GridIntegerEditStyleInfoStore.AllowEmptyState = GridIntegerEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(bool), "");
			GridIntegerEditStyleInfoStore.Maximum = GridIntegerEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(int), "");
			GridIntegerEditStyleInfoStore.MinValidation = GridIntegerEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(MinValidation), "");
			GridIntegerEditStyleInfoStore.MaxValidation = GridIntegerEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(MaxValidation), "");
		}

		internal static readonly StaticData StaticDataInfo;

		internal static readonly StyleInfoProperty Value;

		internal static readonly StyleInfoProperty AllowEmptyState;

		internal static readonly StyleInfoProperty Maximum;

		internal static readonly StyleInfoProperty MinValidation;

		internal static readonly StyleInfoProperty MaxValidation;
	}
}
