/// <summary>
/// Groups four GuideValue instances, for fill, line, shadow and text box, each created with the
/// set.
/// </summary>
internal class ShapeStyleSet
{
	internal GuideValue FillStyle = new GuideValue();

	internal GuideValue LineStyle = new GuideValue();

	internal GuideValue ShadowStyle = new GuideValue();

	internal GuideValue TextBoxStyle = new GuideValue();
}
