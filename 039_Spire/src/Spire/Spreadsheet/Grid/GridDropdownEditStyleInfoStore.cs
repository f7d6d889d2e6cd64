/*
 * Declares the single style key of a dropdown editor cell, a boolean for restricting values to the
 * list. It is registered in the static constructor on a StaticData descriptor that StaticDataStore
 * returns for every instance, and Clone builds a new store of this type and passes it to
 * CloneProperties.
 */
using System;
using System.Windows;
using Spire.Windows.Controls;
using Spire.Windows.Styles;

namespace Spire.Spreadsheet.Grid
{
	[Serializable]
	[SerializeSetting("sd")]
	internal class GridDropdownEditStyleInfoStore : StyleInfoStore
	{
		public GridDropdownEditStyleInfoStore()
		{
		}

		protected override StaticData StaticDataStore
		{
			get
			{
				return GridDropdownEditStyleInfoStore.StaticDataInfo;
			}
		}

		public override object Clone()
		{
			StyleInfoStore gridDropdownEditStyleInfoStore = new GridDropdownEditStyleInfoStore();
			this.CloneProperties(gridDropdownEditStyleInfoStore);
			return gridDropdownEditStyleInfoStore;
		}

		/// <summary>
		/// StaticDataInfo is created before the key is registered, since RegisterProperty is called
		/// on it.
		/// </summary>
		static GridDropdownEditStyleInfoStore()
		{
			GridDropdownEditStyleInfoStore.StaticDataInfo = new StaticData(typeof(GridDropdownEditStyleInfoStore), typeof(GridDropdownEditStyleInfo), true);
			GridDropdownEditStyleInfoStore.RestrictValueToList = GridDropdownEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(bool), "");
		}

		internal static readonly StaticData StaticDataInfo;

		internal static readonly StyleInfoProperty RestrictValueToList;
	}
}
