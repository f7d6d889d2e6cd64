/*
 * Exposes a style context's background properties as typed values. Each getter asks the base
 * GetProperty for one PropertyType key, supplying a fresh default instance of that property class,
 * then unwraps the result through Header(). Most getters unwrap one level further through
 * GetValue(). BackgroundColor also combines the stored color with CurrentColor() to produce a
 * System.Drawing.Color.
 */
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundStyle : StyleBase
{
	internal BackgroundStyle(StyleContext A_0)
		: base(A_0)
	{
	}

	public Color BackgroundColor()
	{
		// The declared color and this style's CurrentColor() both go into a ColorResolver, and its
		// Resolve() result is what callers receive.
		return new ColorResolver(base.GetProperty<BackgroundColorProperty>(PropertyType.BackgroundColor, BackgroundColorProperty.CreateDefault()).Header().ColorValue(), this.CurrentColor()).Resolve();
	}

	public Box BackgroundClip()
	{
		return base.GetProperty<BackgroundClipProperty>(PropertyType.BackgroundClip, BackgroundClipProperty.CreateDefault()).Header().GetValue();
	}

	public ListStyleImageValue BackgroundImage()
	{
		return base.GetProperty<BackgroundImageProperty>(PropertyType.BackgroundImage, BackgroundImageProperty.Default()).Header();
	}

	public Box BackgroundOrigin()
	{
		return base.GetProperty<BackgroundOriginProperty>(PropertyType.BackgroundOrigin, BackgroundOriginProperty.CreateDefault()).Header().GetValue();
	}

	public BackgroundPosition BackgroundPosition()
	{
		return base.GetProperty<BackgroundPositionProperty>(PropertyType.BackgroundPosition, BackgroundPositionProperty.CreateDefault()).Header();
	}

	public RepeatType BackgroundRepeat()
	{
		// The default here comes from CreateInitial(), not CreateDefault() as in most other
		// getters.
		return base.GetProperty<BackgroundRepeatProperty>(PropertyType.BackgroundRepeat, BackgroundRepeatProperty.CreateInitial()).Header().GetValue();
	}

	public AttachmentType BackgroundAttachment()
	{
		// The default comes from CreateScroll().
		return base.GetProperty<BackgroundAttachmentProperty>(PropertyType.BackgroundAttachment, BackgroundAttachmentProperty.CreateScroll()).Header().GetValue();
	}

	public BackgroundSizeValue BackgroundSize()
	{
		return base.GetProperty<BackgroundSizeProperty>(PropertyType.BackgroundSize, BackgroundSizeProperty.CreateDefault()).Header();
	}
}
