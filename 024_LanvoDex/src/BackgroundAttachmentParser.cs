using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents a background-attachment value.
/// </summary>
internal class BackgroundAttachmentParser : EnumProperty<AttachmentType>
{
    /// <summary>
    /// Initializes new instance of the BackgroundAttachmentParser class.
    /// </summary>
    /// <param name="token">Initializing token.</param>
    /// <param name="items">Child items.</param>
    internal BackgroundAttachmentParser(ComponentValue2 token, IList<ComponentValue2> items) :
        base(PropertyType.BackgroundAttachment, token, items)
    {
    }

    /// <summary>
    /// Used only by CreateEmpty to produce an instance without a value.
    /// </summary>
    private BackgroundAttachmentParser()
    {
    }

    /// <summary>
    /// Sets a fixed attachment directly, without any token parsing.
    /// </summary>
    private BackgroundAttachmentParser(AttachmentType type) :
        base(PropertyType.BackgroundAttachment, type)
    {
    }
    
    /// <summary>
    /// Creates an empty property value.
    /// </summary>
    /// <returns>Property value.</returns>
    protected override CssProperty<CssValue2<AttachmentType>> CreateEmpty()
    {
        return new BackgroundAttachmentParser();
    }
    
    /// <summary>
    /// Creates new instance of property value class with the default attachment.
    /// </summary>
    public static BackgroundAttachmentParser CreateDefault()
    {
        // The background scrolls with the content unless a value says otherwise.
        return new BackgroundAttachmentParser(AttachmentType.Scroll);
    }
}
