// Written from its caller (TextBoxFormatConverter.ReadShapeProperties, the .doc text box reader; twin 055 TextBoxConverter
// ReadFormatExtended, which names it ReadShapeProperties): the text box fill read back from its shape
// container, the reverse of ShapeRecordBuilder.ApplyBackground (ApplyTextBoxFormat), over the container's fill getters
// HasBackgroundFill, GetBackgroundType, GetBackgroundFillType, GetFillColor, GetGradientShadingStyle/Variant, GetLinkedImage.
namespace WelriTec.Formatting
{
	public partial class TextBoxFormat
	{
		/// <summary>
		/// Reads the fill of the text box (type, gradient, picture or texture) from <paramref name="shape" />'s
		/// properties; <paramref name="document" />'s drawing holds the fill picture.
		/// </summary>
		internal void ReadShapeProperties(ShapeRecordBuilder shape, Document document)
		{
			Background fill = FillEfects;
			if (!shape.HasBackgroundFill())
			{
				fill.Type = WelriTec.Documents.BackgroundType.NoBackground;
				return;
			}
			fill.Type = shape.GetBackgroundType();
			fill.FillType = shape.GetBackgroundFillType();
			switch (fill.Type)
			{
				case WelriTec.Documents.BackgroundType.Gradient:
					fill.Gradient.Color1 = shape.GetFillColor(false);
					fill.Gradient.Color2 = shape.GetFillColor(true);
					fill.Gradient.ShadingStyle = shape.GetGradientShadingStyle(fill.FillType);
					fill.Gradient.ShadingVariant = shape.GetGradientShadingVariant(fill.Gradient.ShadingStyle);
					break;
				case WelriTec.Documents.BackgroundType.Picture:
				case WelriTec.Documents.BackgroundType.Texture:
					fill.ImageRecord = shape.GetLinkedImage(document.Escher);
					fill.PictureBackColor = shape.GetFillColor(true);
					break;
			}
		}
	}
}
