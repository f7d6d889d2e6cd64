/*
 * Typed read access to background style properties over a StyleContext. Each getter calls the
 * inherited GetProperty with a PropertyType key, its property class as the type argument, and the
 * result of that class's own static method. It then calls jsd() on the result and, for enum-like
 * values, jsh() as well. BackgroundColor alone goes one step further: it passes the value through
 * ColorComputer together with this object's Source() to get a System.Drawing.Color. No state is
 * kept here beyond the base context.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundProperties : StyleRuleBase
{
  internal BackgroundProperties(StyleContext context)
    : base(context)
  {
  }

  [SpecialName]
  public System.Drawing.Color BackgroundColor()
  {
    // jri() extracts the raw value that ColorComputer resolves. mes() yields the final color.
    return new ColorComputer(this.GetProperty<BackgroundColorProperty>(PropertyType.BackgroundColor, BackgroundColorProperty.atlc()).jsd().jri(), this.Source()).mes();
  }

  [SpecialName]
  public Box BackgroundClip()
  {
    return this.GetProperty<BackgroundClipProperty>(PropertyType.BackgroundClip, BackgroundClipProperty.jut()).jsd().jsh();
  }

  [SpecialName]
  public ComputedValue BackgroundImage()
  {
    // The image value is returned as ComputedValue straight from jsd(), with no further
    // conversion.
    return this.GetProperty<BackgroundImageProperty>(PropertyType.BackgroundImage, BackgroundImageProperty.adve()).jsd();
  }

  [SpecialName]
  public Box BackgroundOrigin()
  {
    return this.GetProperty<BackgroundOriginProperty>(PropertyType.BackgroundOrigin, BackgroundOriginProperty.ablm()).jsd().jsh();
  }

  [SpecialName]
  public BackgroundPositionValue BackgroundPosition()
  {
    return this.GetProperty<BackgroundPositionProperty>(PropertyType.BackgroundPosition, BackgroundPositionProperty.afim()).jsd();
  }

  [SpecialName]
  public RepeatType BackgroundRepeat()
  {
    return this.GetProperty<BackgroundRepeatProperty>(PropertyType.BackgroundRepeat, BackgroundRepeatProperty.apin()).jsd().jsh();
  }

  [SpecialName]
  public AttachmentType BackgroundAttachment()
  {
    return this.GetProperty<BackgroundAttachmentProperty>(PropertyType.BackgroundAttachment, BackgroundAttachmentProperty.vhz()).jsd().jsh();
  }

  [SpecialName]
  public BackgroundSizeValue BackgroundSize()
  {
    // Position and size return their specialised value types directly from jsd().
    return this.GetProperty<BackgroundSizeProperty>(PropertyType.BackgroundSize, BackgroundSizeProperty.xfo()).jsd();
  }
}
