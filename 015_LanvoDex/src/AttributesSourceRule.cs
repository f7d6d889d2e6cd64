/*
 * Marks a CSS parse error whose source is reported as the attributes source type.
 */
using System.Runtime.CompilerServices;

internal class AttributesSourceRule : CssParseError
{
    public AttributesSourceRule(string text) : base(text)
    {
    }

    [SpecialName]
    public override SourceDescriptor.SourceType Source()
    {
        return SourceDescriptor.SourceType.Attributes;
    }
}
