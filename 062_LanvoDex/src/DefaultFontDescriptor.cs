/// <summary>
/// Text attribute with no members of its own; all behavior comes from its base.
/// </summary>
internal class DefaultFontDescriptor : TextAttributeBase
{

}
