// Written from its callers (WebSettings.Helper / FindSection, WebSection.Helper and DocxReader.ProcessSettingsPackage Apply): the list of
// HTML divisions (WebSection) of the web settings, or the divisions nested in one division; the document's own list kind.
using WelriTec;
using WelriTec.Collections;

internal class DocumentHelper : CollectionEx
{
	internal DocumentHelper(Document doc) : base(doc, doc)
	{
	}

	// DocxReader.ProcessSettingsPackage: a division read from w:divs (w:div) joins the list.
	internal void Apply(WebSection division)
	{
		this.InnerList.Add(division);
	}
}
