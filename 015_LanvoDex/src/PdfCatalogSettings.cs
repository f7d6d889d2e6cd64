internal partial class PdfCatalogSettings : PdfDictionary {
	private LanvoDex.PdfSectionCollection sections;

	private LanvoDex.Attachments.PdfAttachmentCollection attachments;

	private LanvoDex.PdfViewerPreferences viewerPreferences;

	private AttachmentSet layers;

	private LanvoDex.Xmp.XmpMetadata xmpMetadata;

	private LanvoDex.Fields.PdfForm form;

	private LanvoDex.Widget.PdfFormWidget formWidget;

	/// <summary>
	/// Layers calls EnsureLayers while this is false; EnsureLayers does nothing once layers exists,
	/// so repeat calls add no second entry.
	/// </summary>
	private bool layersLoaded;

	private PdfDictionary resources = new PdfDictionary();

	/// <summary>
	/// The new catalog starts with a single name entry.
	/// </summary>
	internal PdfCatalogSettings()
	{
		int num = 9;
		this[LanvoDex.Actions.PdfNamedAction.b("", num)] = new PdfName(LanvoDex.Actions.PdfNamedAction.b("", num));
	}

	public LanvoDex.PdfViewerPreferences ViewerPreferences()
	{
		return viewerPreferences;
	}

	internal PdfFileDocument StreamResources()
	{
		return fileDocument;
	}

	public LanvoDex.Fields.PdfForm Form()
	{
		return form;
	}

	public void Form(LanvoDex.Fields.PdfForm value)
	{
		int num = 15;
		// The field and the catalog entry are written only when the instance changes, so assigning
		// the same form again writes nothing.
		if (form != value)
		{
			form = value;
			this[LanvoDex.Actions.PdfNamedAction.b("", num)] = new IndirectObjectHolder(form);
		}
	}

	public AttachmentSet Layers()
	{
		if (!layersLoaded)
		{
			EnsureLayers();
		}
		return layers;
	}

	internal LanvoDex.Widget.PdfFormWidget FormWidget()
	{
		return formWidget;
	}

	internal void FormWidget(LanvoDex.Widget.PdfFormWidget value)
	{
		int num = 4;
		// Rejects null but, unlike Form and Sections, stores only the field and writes no catalog
		// entry; Attachments and XmpMetadata follow the same rule.
		if (value == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		formWidget = value;
	}

	internal LanvoDex.PdfSectionCollection Sections()
	{
		return sections;
	}

	internal void Sections(LanvoDex.PdfSectionCollection value)
	{
		int num = 16;
		// Same change check as Form, and the indirect holder wraps the new collection.
		if (sections != value)
		{
			sections = value;
			this[LanvoDex.Actions.PdfNamedAction.b("", num)] = new IndirectObjectHolder(value);
		}
	}

	internal LanvoDex.Attachments.PdfAttachmentCollection Attachments()
	{
		return attachments;
	}

	internal void Attachments(LanvoDex.Attachments.PdfAttachmentCollection value)
	{
		int num = 8;
		if (value == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		attachments = value;
	}

	internal LanvoDex.Xmp.XmpMetadata XmpMetadata()
	{
		return xmpMetadata;
	}

	internal void XmpMetadata(LanvoDex.Xmp.XmpMetadata value)
	{
		int num = 7;
		if (value == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		xmpMetadata = value;
	}

	internal void EnsureLayers()
	{
		int num = 2;
		// Creates the attachment set on first call only and stores it in the catalog wrapped in an
		// indirect holder, so the catalog entry and the field share one object.
		if (layers == null)
		{
			layers = new AttachmentSet();
			IndirectObjectHolder holder = new IndirectObjectHolder(layers);
			this[LanvoDex.Actions.PdfNamedAction.b("", num)] = holder;
		}
	}

	internal void InitializeActions()
	{
		int num = 4;
		// Builds one action dictionary of name and string entries, one of them an empty string,
		// and places it in a fresh array stored in the catalog; each call builds a new dictionary
		// and array.
		PdfDictionary action = new PdfDictionary();
		action[LanvoDex.Actions.PdfNamedAction.b("", num)] = new PdfName(LanvoDex.Actions.PdfNamedAction.b("", num));
		action[LanvoDex.Actions.PdfNamedAction.b("", num)] = new PdfString(LanvoDex.Actions.PdfNamedAction.b("", num));
		action[LanvoDex.Actions.PdfNamedAction.b("", num)] = new PdfString(string.Empty);
		action[LanvoDex.Actions.PdfNamedAction.b("", num)] = new PdfString(LanvoDex.Actions.PdfNamedAction.b("", num));
		action[LanvoDex.Actions.PdfNamedAction.b("", num)] = new PdfName(LanvoDex.Actions.PdfNamedAction.b("", num));
		action[LanvoDex.Actions.PdfNamedAction.b("", num)] = new PdfString(LanvoDex.Actions.PdfNamedAction.b("", num));
		PdfArray actions = new PdfArray();
		// On an empty array, inserting at index 0 is the same as appending.
		actions.Insert(0, action);
		this[LanvoDex.Actions.PdfNamedAction.b("", num)] = actions;
	}
}
