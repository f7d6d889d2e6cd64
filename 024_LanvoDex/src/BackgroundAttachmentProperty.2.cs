/*
 * Models the CSS background-attachment property as a typed AttachmentType value, built from parsed
 * tokens, with no value, or from one fixed value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
internal class BackgroundAttachmentProperty : CssProperty<AttachmentType>
{
    internal BackgroundAttachmentProperty(CssToken parent, IList<CssToken> values)
        : base(PropertyType.BackgroundAttachment, parent, values)
    {
    }
    private BackgroundAttachmentProperty()
    {
    }
    private BackgroundAttachmentProperty(AttachmentType value)
        : base(PropertyType.BackgroundAttachment, value)
    {
    }
    /// <summary>
    /// Builds the default through the parameterless constructor, so no value is set on it.
    /// </summary>
    protected override PropertyBase<CssPropertyValue<AttachmentType>> CreateDefault()
    {
        return new BackgroundAttachmentProperty();
    }
    /// <summary>
    /// Each read creates a new instance, so callers never share one object.
    /// </summary>
    public static BackgroundAttachmentProperty ScrollAttachment
    {
        get { return new BackgroundAttachmentProperty(AttachmentType.Scroll); }
    }
}
