/*
 * Declares the style keys of a floating-point editor cell: a nullable double value, double bounds,
 * an empty-state flag, a red-negatives flag and two validation-mode keys. All are registered in
 * the static constructor on one StaticData descriptor, which StaticDataStore returns for every
 * instance. Clone builds a new store of this type and passes it to CloneProperties.
 */
using Spire.Windows.Controls;
using Spire.Windows.Styles;

namespace Spire.Spreadsheet.Grid
{
	/// <summary>
	/// Carries no Serializable or SerializeSetting attribute, unlike most stores in this folder.
	/// </summary>
	internal class GridDoubleEditStyleInfoStore : StyleInfoStore
	{
		public GridDoubleEditStyleInfoStore()
		{
		}

		protected override StaticData StaticDataStore
		{
			get
			{
				return GridDoubleEditStyleInfoStore.StaticDataInfo;
			}
		}

		public override object Clone()
		{
			StyleInfoStore gridDoubleEditStyleInfoStore = new GridDoubleEditStyleInfoStore();
			this.CloneProperties(gridDoubleEditStyleInfoStore);
			return gridDoubleEditStyleInfoStore;
		}

		static GridDoubleEditStyleInfoStore()
		{
			GridDoubleEditStyleInfoStore.StaticDataInfo = new StaticData(typeof(GridDoubleEditStyleInfoStore), typeof(GridDoubleEditStyleInfo), true);
			// Value is registered as double?, so it may hold null, while Maximum and Minimum below
			// are plain double.
			GridDoubleEditStyleInfoStore.Value = GridDoubleEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(double?), "");
			GridDoubleEditStyleInfoStore.AllowEmptyState = GridDoubleEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(bool), "");
			GridDoubleEditStyleInfoStore.Maximum = GridDoubleEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(double), "");
			GridDoubleEditStyleInfoStore.Minimum = GridDoubleEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(double), "");
			GridDoubleEditStyleInfoStore.DisplayNegativeNumberInRed = GridDoubleEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(bool), "");
			// Inside typeof, MinValidation and MaxValidation name the types, not the same-named
			// static fields of this class.
			GridDoubleEditStyleInfoStore.MinValidation = GridDoubleEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(MinValidation), "");
			GridDoubleEditStyleInfoStore.MaxValidation = GridDoubleEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(MaxValidation), "");
		}

		internal static readonly StaticData StaticDataInfo;

		internal static readonly StyleInfoProperty Value;

		internal static readonly StyleInfoProperty AllowEmptyState;

		internal static readonly StyleInfoProperty Maximum;

		internal static readonly StyleInfoProperty Minimum;

		internal static readonly StyleInfoProperty DisplayNegativeNumberInRed;

		internal static readonly StyleInfoProperty MinValidation;

		internal static readonly StyleInfoProperty MaxValidation;
	}
}
