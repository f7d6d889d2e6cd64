// Written from its caller: the custom-property value-type table the docx custom properties reader
// ReadPropertyValue (DocxReader.CustomXmlParts, a DocxReader half) fills on first use and looks the vt: element names up in.
using System.Collections.Generic;

internal partial class LookupTables
{
	internal static Dictionary<string, int> ahsp;
}
