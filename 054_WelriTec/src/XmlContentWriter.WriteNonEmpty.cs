// Written from its callers (the VML callout writer CalloutWriter in the 055 file holding FormatConstants):
// an attribute written only when its value has text (as 055 MarkupWriter.WriteNonEmpty and WelriTec/ContentWriter.cs
// WriteStringValue: the callout options that differ from their defaults).

internal partial class XmlContentWriter
{
	internal void WriteNonEmpty(string localName, string value)
	{
		if (SupportUtils.HasText(value))
		{
			WriteAttributeString(localName, value);
		}
	}
}
