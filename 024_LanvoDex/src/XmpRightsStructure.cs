/// <summary>
/// Exposes left, top and title values of an XMP structure as typed getters and setters; each one
/// passes a string from PdfNamedAction.b to ᜇ and reads or writes through the MetadataValue it
/// returns. It overrides NamespaceUri and Prefix, and the constructor hands all its arguments
/// straight to the base.
/// </summary>
internal class XmpRightsStructure : LanvoDex.Xmp.XmpStructure {
	public float Left() {
		MetadataValue value = ᜇ(LanvoDex.Actions.PdfNamedAction.b("", 14));
		return value.ᜅ();
	}
	public void SetLeft(float A_0) {
		MetadataValue value = ᜇ(LanvoDex.Actions.PdfNamedAction.b("", 8));
		value.ᜀ(A_0);
	}
	public float Top() {
		MetadataValue value = ᜇ(LanvoDex.Actions.PdfNamedAction.b("", 15));
		return value.ᜅ();
	}
	public void SetTop(float A_0) {
		MetadataValue value = ᜇ(LanvoDex.Actions.PdfNamedAction.b("", 7));
		value.ᜀ(A_0);
	}
	public string Title() {
		MetadataValue value = ᜇ(LanvoDex.Actions.PdfNamedAction.b("", 19));
		return value.ᜆ();
	}
	public void SetTitle(string A_0) {
		// A null title throws ArgumentNullException before ᜇ is called, so no value is written.
		if (A_0 == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
		MetadataValue value = ᜇ(LanvoDex.Actions.PdfNamedAction.b("", 8));
		value.ᜀ(A_0);
	}
	protected override string NamespaceUri() {
		return LanvoDex.Actions.PdfNamedAction.b("", 17);
	}
	protected override string Prefix() {
		return LanvoDex.Actions.PdfNamedAction.b("", 5);
	}
	internal XmpRightsStructure(LanvoDex.Xmp.XmpMetadata A_0, System.Xml.XmlNode A_1, string A_2, string A_3, string A_4, bool A_5) :
		base (A_0, A_1, A_2, A_3, A_4, A_5) {}
	protected override void InitializeEntities() {
	}
}
