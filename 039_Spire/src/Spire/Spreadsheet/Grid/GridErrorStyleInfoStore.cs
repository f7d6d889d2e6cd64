/*
 * Declares the style keys of an error indicator cell: the error kind, an image with its alignment
 * and width, text with its font, width and brushes, and padding. All are registered in the static
 * constructor on one StaticData descriptor, which StaticDataStore returns to every instance. After
 * registration the image key's SerializeMode is set to Skip, so XML serialization is told to pass
 * over that one key. Clone creates a new store of this type and passes it to CloneProperties.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Spire.Spreadsheet.Cells;
using Spire.Windows.Styles;

namespace Spire.Spreadsheet.Grid
{
	[Serializable]
	[SerializeSetting("sd")]
	internal class GridErrorStyleInfoStore : StyleInfoStore
	{
		public GridErrorStyleInfoStore()
		{
		}

		protected override StaticData StaticDataStore
		{
			get
			{
				return GridErrorStyleInfoStore.StaticDataInfo;
			}
		}

		public override object Clone()
		{
			StyleInfoStore gridErrorStyleInfoStore = new GridErrorStyleInfoStore();
			this.CloneProperties(gridErrorStyleInfoStore);
			return gridErrorStyleInfoStore;
		}

		static GridErrorStyleInfoStore()
		{
			GridErrorStyleInfoStore.StaticDataInfo = new StaticData(typeof(GridErrorStyleInfoStore), typeof(GridErrorStyleInfo), true);
			// In a typeof operand, ErrorType and ImageContentAlignment resolve to the types; the
			// fields sharing those names are not consulted there.
			GridErrorStyleInfoStore.ErrorType = GridErrorStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(ErrorType), "");
			GridErrorStyleInfoStore.ImageContentAlignment = GridErrorStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(ImageContentAlignment), "");
			GridErrorStyleInfoStore.Image = GridErrorStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(BitmapImage), "");
			GridErrorStyleInfoStore.Text = GridErrorStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(string), "");
			GridErrorStyleInfoStore.TextFont = GridErrorStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(string), "");
			GridErrorStyleInfoStore.Background = GridErrorStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(Brush), "");
			GridErrorStyleInfoStore.Foreground = GridErrorStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(Brush), "");
			// The text and image widths use WPF GridLength, which can express auto and star sizes
			// as well as fixed pixels.
			GridErrorStyleInfoStore.TextWidth = GridErrorStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(GridLength), "");
			GridErrorStyleInfoStore.ImageWidth = GridErrorStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(GridLength), "");
			GridErrorStyleInfoStore.Padding = GridErrorStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(CellMarginsInfo), "");
			// Must run after Image is assigned above, since moving it earlier would dereference a
			// null field. Image is the only key here whose serialize mode is changed.
			GridErrorStyleInfoStore.Image.SerializeMode = SerializeXmlBehavior.Skip;
		}

		internal static readonly StaticData StaticDataInfo;

		internal static readonly StyleInfoProperty ErrorType;

		internal static readonly StyleInfoProperty ImageContentAlignment;

		internal static readonly StyleInfoProperty Image;

		internal static readonly StyleInfoProperty Text;

		internal static readonly StyleInfoProperty TextFont;

		internal static readonly StyleInfoProperty Background;

		internal static readonly StyleInfoProperty Foreground;

		internal static readonly StyleInfoProperty TextWidth;

		internal static readonly StyleInfoProperty ImageWidth;

		internal static readonly StyleInfoProperty Padding;
	}
}
