// Written from its caller, the WPF Word viewer 057 (DocDocumentViewer.LoadFromFile(path, format, validation type)): the file
// form of LoadFromStream(Stream, FileFormat, XHTMLValidationType) (Document.cs), which loads as without the type.
using WelriTec.Documents;

namespace WelriTec
{
	public partial class Document
	{
		/// <summary>
		/// Loads the document from a file; the validation type is that of the HTML reader (see LoadFromStream).
		/// </summary>
		public void LoadFromFile(string fileName, FileFormat fileFormat, XHTMLValidationType validationType)
		{
			LoadFromFile(fileName, fileFormat);
		}
	}
}
