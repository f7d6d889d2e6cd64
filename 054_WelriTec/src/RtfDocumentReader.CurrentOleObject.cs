// Written from its callers (RtfDocumentReader.ProcessText, lines 152-164).
using WelriTec.Fields;

internal partial class RtfDocumentReader
{
	// The OLE object whose \object group is being read (its \objclass text is the ProgID); the twin RtfReader.cs:499 declares it so.
	private DocOleObject currentOleObject;
}
