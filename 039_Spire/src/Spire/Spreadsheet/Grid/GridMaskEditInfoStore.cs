/*
 * Declares the style keys of a masked-edit cell: the text and clipboard text, the mask and its
 * restriction settings, a format character, length limits and a validation mode. All are
 * registered in the static constructor on one StaticData descriptor, which StaticDataStore returns
 * for every instance. Clone creates a new store of this type and passes it to CloneProperties.
 */
using System;
using Spire.Windows.Controls;
using Spire.Windows.Styles;

namespace Spire.Spreadsheet.Grid
{
	[Serializable]
	[SerializeSetting("sd")]
	internal class GridMaskEditInfoStore : StyleInfoStore
	{
		public GridMaskEditInfoStore()
		{
		}

		protected override StaticData StaticDataStore
		{
			get
			{
				return GridMaskEditInfoStore.StaticDataInfo;
			}
		}

		public override object Clone()
		{
			StyleInfoStore gridMaskEditInfoStore = new GridMaskEditInfoStore();
			this.CloneProperties(gridMaskEditInfoStore);
			return gridMaskEditInfoStore;
		}

		static GridMaskEditInfoStore()
		{
			GridMaskEditInfoStore.StaticDataInfo = new StaticData(typeof(GridMaskEditInfoStore), typeof(GridMaskEditInfo), true);
			GridMaskEditInfoStore.Text = GridMaskEditInfoStore.StaticDataInfo.RegisterProperty(typeof(string), "");
			GridMaskEditInfoStore.ClipboardText = GridMaskEditInfoStore.StaticDataInfo.RegisterProperty(typeof(string), "");
			// RestrictValueToMask is registered with type string, not bool, and
			// RestrictValueToMaskSymbol below is a string as well.
			GridMaskEditInfoStore.RestrictValueToMask = GridMaskEditInfoStore.StaticDataInfo.RegisterProperty(typeof(string), "");
			GridMaskEditInfoStore.Mask = GridMaskEditInfoStore.StaticDataInfo.RegisterProperty(typeof(string), "");
			GridMaskEditInfoStore.RestrictValueToMaskSymbol = GridMaskEditInfoStore.StaticDataInfo.RegisterProperty(typeof(string), "");
			// DateTimeFormatString is registered with type char, so it holds a single character
			// despite its name.
			GridMaskEditInfoStore.DateTimeFormatString = GridMaskEditInfoStore.StaticDataInfo.RegisterProperty(typeof(char), "");
			GridMaskEditInfoStore.RestrictInput = GridMaskEditInfoStore.StaticDataInfo.RegisterProperty(typeof(string), "");
			// MinLength and MaxLength are int keys, and nothing in this class checks that the
			// minimum stays below the maximum.
			GridMaskEditInfoStore.MinLength = GridMaskEditInfoStore.StaticDataInfo.RegisterProperty(typeof(int), "");
			GridMaskEditInfoStore.MaxLength = GridMaskEditInfoStore.StaticDataInfo.RegisterProperty(typeof(int), "");
			// Validation takes the StringValidation type.
			GridMaskEditInfoStore.Validation = GridMaskEditInfoStore.StaticDataInfo.RegisterProperty(typeof(StringValidation), "");
		}

		internal static readonly StaticData StaticDataInfo;

		internal static readonly StyleInfoProperty Text;

		internal static readonly StyleInfoProperty ClipboardText;

		internal static readonly StyleInfoProperty RestrictValueToMask;

		internal static readonly StyleInfoProperty Mask;

		internal static readonly StyleInfoProperty RestrictValueToMaskSymbol;

		internal static readonly StyleInfoProperty DateTimeFormatString;

		internal static readonly StyleInfoProperty RestrictInput;

		internal static readonly StyleInfoProperty MinLength;

		internal static readonly StyleInfoProperty MaxLength;

		internal static readonly StyleInfoProperty Validation;
	}
}
