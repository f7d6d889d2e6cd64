/// <summary>
/// String constants for an XML namespace: its URI, prefix and name; Prefix and Name hold the same
/// text.
/// </summary>
internal static class Latex2MathMLNamespace
{
	public const string NamespaceUri = "http://www.e-norsavex/Latex2MathML";
	public const string Prefix = "Latex2MathML";
	public const string Name = "Latex2MathML";
}
