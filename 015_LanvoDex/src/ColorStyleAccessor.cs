/*
 * Exposes computed text color, font size and line height for one style context; each getter reads
 * an item through the inherited ivd lookup and unwraps it with ilo.
 */
using System.Drawing;

class ColorStyleAccessor : ComputedStyleAccessor
{
	internal ColorStyleAccessor(StyleContext context)
		: base(context)
	{
	}

	public Color TextColor
	{
		get
		{
			ColorProperty color = this.ivd<BackgroundColorItem>(BackgroundColorItem.__n6b86b273ff34fce19d6b804e(this.ivc().iva())).ilo();
			// The color value is converted against the accessor's ivc() context, and ksu()
			// produces the System.Drawing Color that is returned.
			return new ColorConverter3(color.GetColorValue(), this.ivc()).ksu();
		}
	}

	public LengthValue FontSize
	{
		get
		{
			return this.ivd<TextEmphasisPositionProperty>(TextEmphasisPositionProperty.Initial).ilo();
		}
	}

	public LineHeightValue LineHeight
	{
		get
		{
			return this.ivd<BackgroundAttachmentItem>(BackgroundAttachmentItem.srw()).ilo();
		}
	}
}
