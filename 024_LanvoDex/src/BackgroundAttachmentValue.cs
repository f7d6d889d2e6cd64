/*
 * Wraps the background-attachment property as an AttachmentType value, built from parsed CSS
 * terms, from a fixed value, or from neither.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundAttachmentValue : CssPropertyBase<AttachmentType>{
    internal BackgroundAttachmentValue(CssTerm term,IList<CssTerm> terms) : 
        base(PropertyType.BackgroundAttachment, term, terms){
    }
    private BackgroundAttachmentValue() : 
        base(PropertyType.BackgroundAttachment){
    }
    private BackgroundAttachmentValue(AttachmentType value) : 
        base(PropertyType.BackgroundAttachment, value){
    }
    /// <summary>
    /// Supplies the base's default through the parameterless constructor, which passes no
    /// AttachmentType, unlike CreateScroll.
    /// </summary>
    protected override PropertyBase<CascadedValue<AttachmentType>> CreateDefault(){
        return new BackgroundAttachmentValue();
    }
    /// <summary>
    /// Gives outside callers a Scroll instance without CSS terms.
    /// </summary>
    public static BackgroundAttachmentValue CreateScroll(){
        return new BackgroundAttachmentValue(AttachmentType.Scroll);
    }
}
