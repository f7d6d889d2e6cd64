/// <summary>
/// Holds the WordprocessingML 2003 namespace URIs and one uuid string as constants. The private
/// constructor stops the class from being instantiated, so its values are read through the type
/// name.
/// </summary>
internal class XmlNamespaces
{
    internal const string AmlCoreNamespace = "http://schemas.microsoft.com/aml/2001/core";
    internal const string WordmlNamespace = "http://schemas.microsoft.com/office/word/2003/wordml";
    internal const string AuxHintNamespace = "http://schemas.microsoft.com/office/word/2003/auxHint";
    internal const string Sp2Namespace = "http://schemas.microsoft.com/office/word/2003/wordml/sp2";
    internal const string SchemaLibraryNamespace = "http://schemas.microsoft.com/schemaLibrary/2003/core";
    internal const string WordDocumentUuid = "uuid:C2F41010-65B3-11d1-A29F-00AA00C14882";

    private XmlNamespaces()
    {
    }
}
