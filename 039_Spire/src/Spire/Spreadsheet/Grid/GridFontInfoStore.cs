/*
 * Declares the font style keys of grid cells: family, size, stretch, style, weight, text
 * decorations and writing mode, registered in the static constructor on one StaticData descriptor.
 * The instance constructor sets four of these keys to serialize as strings. Because the keys are
 * static, every new instance rewrites that same shared setting. Clone creates its copy through
 * that constructor and passes it to CloneProperties.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Spire.Windows.Styles;

namespace Spire.Spreadsheet.Grid
{
	[Serializable]
	[SerializeSetting("sd")]
	internal class GridFontInfoStore : StyleInfoStore
	{
		protected override StaticData StaticDataStore
		{
			get
			{
				return GridFontInfoStore.StaticDataInfo;
			}
		}

		/// <summary>
		/// The static constructor has already run, so these four keys exist. Because the setting
		/// lives here, the string mode is applied only once some instance has been created.
		/// </summary>
		public GridFontInfoStore()
		{
			GridFontInfoStore.Family.SerializeMode = SerializeXmlBehavior.SerializeAsString;
			GridFontInfoStore.Stretch.SerializeMode = SerializeXmlBehavior.SerializeAsString;
			GridFontInfoStore.Style.SerializeMode = SerializeXmlBehavior.SerializeAsString;
			GridFontInfoStore.Weight.SerializeMode = SerializeXmlBehavior.SerializeAsString;
		}

		public override object Clone()
		{
			StyleInfoStore gridFontInfoStore = new GridFontInfoStore();
			this.CloneProperties(gridFontInfoStore);
			return gridFontInfoStore;
		}

		static GridFontInfoStore()
		{
			GridFontInfoStore.StaticDataInfo = new StaticData(typeof(GridFontInfoStore), typeof(GridFontInfo), true);
			GridFontInfoStore.Family = GridFontInfoStore.StaticDataInfo.RegisterProperty(typeof(FontFamily), "");
			GridFontInfoStore.Size = GridFontInfoStore.StaticDataInfo.RegisterProperty(typeof(double), "");
			// Only Stretch, Style and Weight use the RegisterProperty overload that takes two more
			// arguments, an integer and true.
			GridFontInfoStore.Stretch = GridFontInfoStore.StaticDataInfo.RegisterProperty(typeof(FontStretch), "", 9, true);
			GridFontInfoStore.Style = GridFontInfoStore.StaticDataInfo.RegisterProperty(typeof(FontStyle), "", 2, true);
			GridFontInfoStore.Weight = GridFontInfoStore.StaticDataInfo.RegisterProperty(typeof(FontWeight), "", 15, true);
			GridFontInfoStore.TextDecorationsValue = GridFontInfoStore.StaticDataInfo.RegisterProperty(typeof(TextDecorationCollection), "");
			// Writing mode is stored as a plain int rather than an enum type.
			GridFontInfoStore.WritingModeValue = GridFontInfoStore.StaticDataInfo.RegisterProperty(typeof(int), "");
		}

		internal static readonly StaticData StaticDataInfo;

		internal static readonly StyleInfoProperty Family;

		internal static readonly StyleInfoProperty Size;

		internal static readonly StyleInfoProperty Stretch;

		internal static readonly StyleInfoProperty Style;

		internal static readonly StyleInfoProperty Weight;

		internal static readonly StyleInfoProperty TextDecorationsValue;

		internal static readonly StyleInfoProperty WritingModeValue;
	}
}
