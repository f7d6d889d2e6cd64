// Written from its callers (session 25 WT129, for WebSettings.Helper / FindSection and WebSection.Helper): the list of
// HTML divisions (WebSection) of the web settings, or the divisions nested in one division; the document's own list kind.
using WelriTec;
using WelriTec.Collections;

internal class DocumentHelper : CollectionEx
{
	internal DocumentHelper(Document doc) : base(doc, doc)
	{
	}
}
