// Written from its callers (the .doc writers' picture and texture fills: ShapeRecordBuilder
// ApplyBackgroundPicture; its renderings ShapeContainer.3/.5, PictureShape3, 055 ShapeContainer): the back colour of a
// picture or texture fill (fillBackColor, [MS-ODRAW] 0x0183), written only when it is not white.
using System.Drawing;

namespace WelriTec
{
	public partial class Background
	{
		private Color m_pictureBackColor = Color.White;

		internal Color PictureBackColor
		{
			get { return m_pictureBackColor; }
			set { m_pictureBackColor = value; }
		}
	}
}
