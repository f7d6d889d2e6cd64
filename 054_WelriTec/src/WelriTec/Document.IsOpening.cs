// Written from its callers (RtfDocumentReader.ParseTokens, lines 11 and 167).
namespace WelriTec
{
	public partial class Document
	{
		/// <summary>
		/// True while a reader fills the document (the RTF reader sets it at the start of ParseTokens and clears it at the end).
		/// </summary>
		internal bool IsOpening { get; set; }
	}
}
