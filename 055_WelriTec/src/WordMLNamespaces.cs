/// <summary>
/// Collects the XML namespace URIs for WordprocessingML 2003 and related schemas as string
/// constants.
/// </summary>
internal class WordMLNamespaces
{
	#region Constructor
	/// <summary>
	/// Private, so the class is never instantiated; only its constants are used.
	/// </summary>
	private WordMLNamespaces()
	{
	}
	#endregion
	
	#region Namespace constants
	internal const string Aml = "http://schemas.microsoft.com/aml/2001/core";
	internal const string WordML = "http://schemas.microsoft.com/office/word/2003/wordml";
	internal const string AuxHint = "http://schemas.microsoft.com/office/word/2003/auxHint";
	internal const string WordMLSp2 = @"http://schemas.microsoft.com/office/word/2003/wordml/sp2";
	internal const string SchemaLibrary = "http://schemas.microsoft.com/schemaLibrary/2003/core";
	internal const string DataTypes = "uuid:C2F41010-65B3-11d1-A29F-00AA00C14882";
	#endregion
}
