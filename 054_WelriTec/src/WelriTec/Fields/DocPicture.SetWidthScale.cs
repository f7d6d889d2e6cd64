// Written from its callers: the anchor reader ReadPictureAnchor (DocxReader.ReadPictureAnchor, a DocxReader half)
// and DocxParser set a picture's scale, as a percentage, where the shape's own width/height (keys 4131/4132) were read first.
namespace WelriTec.Fields
{
	public partial class DocPicture
	{
		internal void SetWidthScale(float value)
		{
			WidthScale = value;
		}

		internal void SetHeightScale(float value)
		{
			HeightScale = value;
		}
	}
}
