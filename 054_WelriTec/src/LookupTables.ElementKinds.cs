// Written from its callers (DocxPackageWriter.FindPrecedingTocField ReadXmlTextValues): the string-switch cache
// of the element names whose relationship ids it collects (filled by the caller on first use).
using System.Collections.Generic;

internal partial class LookupTables
{
	internal static Dictionary<string, int> ElementKinds;
}
