/// <summary>
/// Exposes both ActionSource constructors internally and adds no behaviour of its own.
/// </summary>
internal class XmlDocumentReader : ActionSource {
	internal XmlDocumentReader(System.IO.Stream A_0)
		: base(A_0)
	{
	}

	internal XmlDocumentReader(string A_0, System.Collections.Hashtable A_1)
		: base(A_0, A_1)
	{
	}
}
