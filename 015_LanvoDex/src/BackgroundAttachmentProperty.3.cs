/*
 * Defines the background attachment property on the enum property base, so this class adds no
 * parsing of its own for AttachmentType keywords. CreateInitial builds the property with Scroll,
 * and CreateEmpty returns a blank instance of this exact type.
 */
using System.Collections.Generic;
internal class BackgroundAttachmentProperty
: EnumPropertyBase<LanvoDex.General.Paper.Css.Model.AttachmentType>
{
internal
BackgroundAttachmentProperty(CssToken nameToken,IList<CssToken>valueTokens)
:base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundAttachment,nameToken,valueTokens)
{}
BackgroundAttachmentProperty()
{}
/// <summary>
/// This constructor is private, so a preset value is reached only through CreateInitial.
/// </summary>
BackgroundAttachmentProperty(LanvoDex.General.Paper.Css.Model.AttachmentType value)
:base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundAttachment,value)
{}
protected
override PropertyBase<StructValueNode<LanvoDex.General.Paper.Css.Model.AttachmentType>>CreateEmpty()
{
return new BackgroundAttachmentProperty();
}
#region =====================================================
public static
BackgroundAttachmentProperty CreateInitial()
{
return new BackgroundAttachmentProperty(LanvoDex.General.Paper.Css.Model.AttachmentType.Scroll);
}
#endregion
}
