/// <summary>
/// Namespace constants for WordML 2003 and its auxHint extension, and for the XSLT and XSL-FO
/// namespaces.
/// </summary>
internal class WordMlNamespaces {
    internal const string WordMlNamespace = "http://schemas.microsoft.com/office/word/2003/wordml";
    internal const string XslTransformNamespace = "http://www.w3.org/1999/XSL/Transform";
    internal const string AuxHintNamespace = "http://schemas.microsoft.com/office/word/2003/auxHint";
    internal const string XslFormatNamespace = "http://www.w3.org/1999/XSL/Format";
}
