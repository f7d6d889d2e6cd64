/*
 * Exposes the background values of a ComputedStyle as typed properties. Each getter calls the base
 * class's SetProperty with one PropertyType and a freshly built initial instance of the matching
 * property class, then reads TypedValue from the result. Most getters return that typed value or
 * one member of it. Color also passes the raw value, with the context from GetContext, through
 * ColorValue to get a System.Drawing.Color.
 */
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundProperty : StyleNodeBase
{
    internal BackgroundProperty(ComputedStyle style)
        : base(style)
    {
    }

    public System.Drawing.Color Color
    {
        get
        {
            // The stored color value is resolved together with GetContext() rather than returned
            // raw, so the result depends on the context at the time of the call.
            return new ColorValue(SetProperty<BackgroundColorProperty>(PropertyType.BackgroundColor, BackgroundColorProperty.Default).TypedValue().Value, GetContext()).Color;
        }
    }

    public Box Clip
    {
        get
        {
            return SetProperty<BackgroundClipParser>(PropertyType.BackgroundClip, BackgroundClipParser.Initial).TypedValue().Box;
        }
    }

    public BackgroundImageValue Image
    {
        get
        {
            return SetProperty<BackgroundImageProperty>(PropertyType.BackgroundImage, BackgroundImageProperty.OfDefault).TypedValue();
        }
    }

    public Box Origin
    {
        get
        {
            return SetProperty<BackgroundOriginParser>(PropertyType.BackgroundOrigin, BackgroundOriginParser.Initial).TypedValue().Box;
        }
    }

    public BackgroundPositionValue Position
    {
        get
        {
            // CreateDefault() builds a new default position each time the getter runs.
            return SetProperty<BackgroundPositionProperty>(PropertyType.BackgroundPosition, BackgroundPositionProperty.CreateDefault()).TypedValue();
        }
    }

    public RepeatType Repeat
    {
        get
        {
            // Repeat reads the BackgroundRepeat entry through the BackgroundAttachmentItem class
            // and returns its Value as a RepeatType.
            return SetProperty<BackgroundAttachmentItem>(PropertyType.BackgroundRepeat, BackgroundAttachmentItem.Initial).TypedValue().Value;
        }
    }

    public AttachmentType Attachment
    {
        get
        {
            // The fallback is the instance from CreateScroll(), and Value is returned as an
            // AttachmentType.
            return SetProperty<BackgroundAttachmentProperty>(PropertyType.BackgroundAttachment, BackgroundAttachmentProperty.CreateScroll()).TypedValue().Value;
        }
    }

    public BackgroundSizeValue Size
    {
        get
        {
            return SetProperty<BackgroundSizeParser>(PropertyType.BackgroundSize, BackgroundSizeParser.Initial).TypedValue();
        }
    }
}
