/*
 * Models background-attachment as an enumerated property over AttachmentType, built either from
 * parsed terms or directly from an enum value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Implementation of BackgroundAttachmentProperty   class
/// 
/// background-attachment Specification URL:http://dev.w3.org/csswg/css3-background/#background-attachment
/// </summary>
internal class BackgroundAttachmentProperty : EnumProperty<AttachmentType>
{
    #region C'tors
    private BackgroundAttachmentProperty() { }

    internal BackgroundAttachmentProperty(CssTerm property, IList<CssTerm> values)
        : base(PropertyType.BackgroundAttachment, property, values)
    {
    }

    /// <summary>
    /// Takes the value straight from an enum member with no terms to parse; CreateScrollDefault
    /// builds its instance this way.
    /// </summary>
    private BackgroundAttachmentProperty(AttachmentType attachment)
        : base(PropertyType.BackgroundAttachment, attachment)
    {
    }
    #endregion

    #region Methods

    protected override PropertyBase<EnumValue<AttachmentType>> CreateEmpty()
    {
        // Bare instance made through the private parameterless constructor.
        return new BackgroundAttachmentProperty();
    }

    /// <summary>
    /// Gets Default BackgroundAttachmentProperty
    /// </summary>
    public static BackgroundAttachmentProperty CreateScrollDefault()
    {
        // Returns a new object on each call, holding AttachmentType.Scroll.
        return new BackgroundAttachmentProperty(AttachmentType.Scroll);
    }

    #endregion
}
