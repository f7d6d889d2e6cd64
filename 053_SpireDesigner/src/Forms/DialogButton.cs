using System.Drawing;
using System.Windows.Forms;

namespace Spire.Designer.Forms
{
	/// <summary>
	/// The button of the licence dialogs: a button with an image, font and image offset.
	/// </summary>
	internal class DialogButton : Button
	{
		public void SetOffset(Point value)
		{
			Padding = new Padding(value.X, value.Y, 0, 0);
		}

		public void SetImage(Image image)
		{
			Image = image;
		}

		public void SetFont(Font font)
		{
			Font = font;
		}
	}

	/// <summary>
	/// The look of the dialogs: no own image, the default control font.
	/// </summary>
	internal static class Theme
	{
		internal static class Images
		{
			internal static readonly Image Default = null;
		}

		internal static class Fonts
		{
			internal static readonly Font Default = Control.DefaultFont;
		}
	}
}
