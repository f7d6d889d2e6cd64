/*
 * Exposes the background values of a PseudoElementStyle as typed properties. Each getter calls the
 * base ᜀ with its PropertyType key and a second argument built by the spec type's ᜁ (a transparent
 * sprẅ for the color). It then reads Value, and for most properties passes it through one more
 * call to reach the public type. Image, Position and Size return Value directly.
 */
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundProperties : CssPropertyContainer
{
    internal BackgroundProperties(PseudoElementStyle style) : base(style) { }
    public Color BackgroundColor
    {
        get
        {
            // The color goes through ColorBuilder, which is fed the converted sprẅ value together
            // with the result of ᜉ, before ᜀ yields the final Color.
            return new ColorBuilder(base.ᜀ<sprẅ>(PropertyType.BackgroundColor, sprẅ.CreateTransparent()).Value.ᜂ(), ᜉ()).ᜀ();
        }
    }
    public Box Clip
    {
        get
        {
            return base.ᜀ<ClipSpec>(PropertyType.BackgroundClip, ClipSpec.ᜁ()).Value.ᜁ();
        }
    }
    public CueValue Image
    {
        get
        {
            return base.ᜀ<ImageSpec>(PropertyType.BackgroundImage, ImageSpec.ᜁ()).Value;
        }
    }
    public Box Origin
    {
        get
        {
            return base.ᜀ<OriginSpec>(PropertyType.BackgroundOrigin, OriginSpec.ᜁ()).Value.ᜁ();
        }
    }
    public ObjectPositionValue Position
    {
        get
        {
            return base.ᜀ<PositionSpec>(PropertyType.BackgroundPosition, PositionSpec.ᜁ()).Value;
        }
    }
    public RepeatType Repeat
    {
        get
        {
            return base.ᜀ<RepeatSpec>(PropertyType.BackgroundRepeat, RepeatSpec.ᜁ()).Value.ᜁ();
        }
    }
    public AttachmentType Attachment
    {
        get
        {
            return base.ᜀ<AttachmentSpec>(PropertyType.BackgroundAttachment, AttachmentSpec.ᜁ()).Value.ᜁ();
        }
    }
    public SizeValue Size
    {
        get
        {
            return base.ᜀ<SizeSpec>(PropertyType.BackgroundSize, SizeSpec.ᜁ()).Value;
        }
    }
}
