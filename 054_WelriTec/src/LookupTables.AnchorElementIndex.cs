// Written from its callers: the anchor child-element table the docx picture anchor reader
// ReadPictureAnchor (DocxReader.ReadPictureAnchor, a DocxReader half) fills on first use and looks element names up in.
using System.Collections.Generic;

internal partial class LookupTables
{
	internal static Dictionary<string, int> AnchorElementIndex;
}
