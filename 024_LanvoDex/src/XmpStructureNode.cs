/// <summary>
/// Wraps an XMP structure in typed getters and setters, each passing the result of
/// LanvoDex.Actions.PdfNamedAction.b with an integer index as the property key, and the two
/// ReadDescription overrides return results of that same call. Getters return
/// GetSimpleProperty(key).GetValue(), IsEnabled reads GetBoolValue() instead, and GetItems fetches
/// an ordered Seq array property. Each string setter throws ArgumentNullException on null, using
/// the same key it then writes, before calling SetValue; SetEnabled passes its bool straight
/// through. The constructor forwards every argument to the XmpStructure base, and
/// InitializeEntities is an empty override.
/// </summary>
internal class XmpStructureNode : LanvoDex.Xmp.XmpStructure {
	protected override string ReadDescriptionDefault() {
		return LanvoDex.Actions.PdfNamedAction.b("", 1);
	}

	protected override string ReadDescriptionAlt() {
		return LanvoDex.Actions.PdfNamedAction.b("", 18);
	}

	public string GetKeywords() {
		return GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 14)).GetValue();
	}

	public void SetCreator(string value) {
		if (value == null) {
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
		}
		GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 6)).SetValue(value);
	}

	public string GetProducer() {
		return GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 13)).GetValue();
	}

	public void SetTitle(string value) {
		if (value == null) {
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
		}
		GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 3)).SetValue(value);
	}

	public string GetCreatorTool() {
		return GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 4)).GetValue();
	}

	public void SetKeywords(string value) {
		if (value == null) {
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
		}
		GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 2)).SetValue(value);
	}

	public string GetLabel() {
		return GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 10)).GetValue();
	}

	public void SetProducer(string value) {
		if (value == null) {
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
		GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 8)).SetValue(value);
	}

	public string GetSubtitle() {
		return GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 5)).GetValue();
	}

	public void SetSubject(string value) {
		if (value == null) {
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
		}
		GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 12)).SetValue(value);
	}

	public bool IsEnabled() {
		return GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 12)).GetBoolValue();
	}

	public void SetEnabled(bool value) {
		GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 1)).SetValue(value);
	}

	public string GetDescription() {
		return GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 12)).GetValue();
	}

	public void SetDescription(string value) {
		if (value == null) {
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
		}
		GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 4)).SetValue(value);
	}

	public XmpArrayProperty GetItems() {
		return GetArrayProperty(LanvoDex.Actions.PdfNamedAction.b("", 9), LanvoDex.Xmp.XmpArrayType.Seq);
	}

	internal XmpStructureNode(LanvoDex.Xmp.XmpMetadata xmp, System.Xml.XmlNode parent, string prefix, string localName, string namespaceUri, bool insertAsResource)
		: base(xmp, parent, prefix, localName, namespaceUri, insertAsResource)
	{
	}

	protected override void InitializeEntities()
	{
	}
}
