// AttributeSink.GetPrefix under the name XmlContentWriter calls it by (the "prefix:" part of a qualified name, or empty).
internal partial class AttributeSink
{
	internal static string pvl(string qualifiedName) { return GetPrefix(qualifiedName); }
}
