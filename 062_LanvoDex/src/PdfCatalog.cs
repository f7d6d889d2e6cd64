/*
 * Represents the document catalog dictionary and the objects it links to, such as the form,
 * sections, names, viewer preferences and XMP metadata. A new catalog starts with one name entry,
 * while a loaded one wraps an existing dictionary. Loading reads the names dictionary, or records
 * that it is absent, and then parses the metadata stream. Most setters store the new object in a
 * field and write a reference holder under its key, so the dictionary and the fields stay in step.
 * The form widget, attachments and metadata setters only update their fields.
 */
using System;
using System.IO;
using System.Xml;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Attachments;
using LanvoDex.Fields;
using LanvoDex.Widget;
using LanvoDex.Xmp;

internal partial class PdfCatalog : PdfDictionary
{
	private PdfSectionCollection sections;

	private PdfAttachmentCollection attachments;

	private PdfViewerPreferences viewerPreferences;

	private DocumentNames names;

	private XmpMetadata metadata;

	private PdfForm form;

	private PdfFormWidget formWidget;

	/// <summary>
	/// Set only by the loading constructor when the catalog has no names entry. GetNames then
	/// returns null instead of creating one.
	/// </summary>
	private bool namesMissing;

	private PdfDictionary viewerPreferencesDictionary = new PdfDictionary();

	internal PdfCatalog()
	{
		int stringId = 7;
		this.SetProperty(PdfNamedAction.DecryptString("", stringId), new PdfName(PdfNamedAction.DecryptString("", stringId)));
	}

	internal PdfCatalog(PdfCrossTable crossTable, PdfDictionary dictionary)
		: base(dictionary)
	{
		int stringId = 1;
		this.crossTable = crossTable;
		// Dereferencing resolves an indirect reference, and the "as" cast yields null when the
		// entry is absent or is not a dictionary.
		PdfDictionary namesDictionary = PdfCrossTable.Dereference(this.GetValue(PdfNamedAction.DecryptString("", stringId))) as PdfDictionary;
		if (namesDictionary != null)
		{
			this.names = new DocumentNames(namesDictionary);
		}
		else
		{
			this.namesMissing = true;
		}
		this.ReadMetadata();
		// Runs after the names and metadata have been read, so the wrapper is registered with
		// those fields filled.
		base.SetWrapper(this);
	}

	public PdfViewerPreferences GetViewerPreferences()
	{
		return this.viewerPreferences;
	}

	public void SetViewerPreferences(PdfViewerPreferences value)
	{
		// Assigning the same instance again is a no-op and leaves the dictionary untouched.
		if (this.viewerPreferences == value)
		{
			return;
		}
		this.viewerPreferences = value;
		// This branch runs only when the entry already exists and a cross table is present, which
		// only the loading constructor sets. The prior value is read as a dictionary and as a
		// reference holder before SetProperty replaces it. SetItem then stores a copy of that
		// dictionary, or the holder when the prior value was not a dictionary.
		if (this.GetValue(PdfNamedAction.DecryptString("", 17)) != null && this.GetCrossTable() != null)
		{
			this.viewerPreferencesDictionary = (this.GetValue(PdfNamedAction.DecryptString("", 17)) as PdfDictionary);
			PdfReferenceHolder holder = this.GetValue(PdfNamedAction.DecryptString("", 17)) as PdfReferenceHolder;
			this.SetProperty(PdfNamedAction.DecryptString("", 17), new PdfReferenceHolder(value));
			if (this.viewerPreferencesDictionary != null)
			{
				this.SetItem(PdfNamedAction.DecryptString("", 17), new PdfDictionary(this.viewerPreferencesDictionary));
				return;
			}
			this.SetItem(PdfNamedAction.DecryptString("", 17), holder);
			return;
		}
		this.SetProperty(PdfNamedAction.DecryptString("", 17), new PdfReferenceHolder(value));
	}

	internal PdfCrossTable GetCrossTable()
	{
		return crossTable;
	}

	public PdfForm GetForm()
	{
		return form;
	}

	public void SetForm(PdfForm value)
	{
		if (form != value)
		{
			form = value;
			SetProperty(PdfNamedAction.DecryptString("", 6), new PdfReferenceHolder(form));
		}
	}

	/// <summary>
	/// For a new catalog, the first call creates an empty DocumentNames and stores it. A loaded
	/// catalog returns the names it read, or null when it had none.
	/// </summary>
	public DocumentNames GetNames()
	{
		if (!namesMissing)
		{
			CreateNames();
		}
		return names;
	}

	internal PdfDictionary GetOutlines()
	{
		PdfDictionary result;
		// Returns null both when the key is absent and when the dereferenced value is not a
		// dictionary.
		if (!this.ContainsKey(PdfNamedAction.DecryptString("", 5)))
		{
			result = null;
		}
		else
		{
			result = (PdfCrossTable.Dereference(this.GetValue(PdfNamedAction.DecryptString("", 5))) as PdfDictionary);
		}
		return result;
	}

	internal PdfDictionary GetNamesDictionary()
	{
		PdfDictionary result;
		// A missing entry is created as an empty dictionary and the catalog is marked changed, so
		// the new entry is written out.
		if (!this.ContainsKey(PdfNamedAction.DecryptString("", 11)))
		{
			result = new PdfDictionary();
			this.SetProperty(PdfNamedAction.DecryptString("", 11), result);
			this.SetChanged(true);
		}
		else
		{
			result = (PdfCrossTable.Dereference(this.GetValue(PdfNamedAction.DecryptString("", 11))) as PdfDictionary);
		}
		return result;
	}

	internal PdfFormWidget GetFormWidget()
	{
		return formWidget;
	}

	/// <summary>
	/// Null throws ArgumentNullException and leaves the current widget in place.
	/// </summary>
	internal void SetFormWidget(PdfFormWidget value)
	{
		if (value != null)
		{
			formWidget = value;
			return;
		}
		throw new ArgumentNullException(PdfNamedAction.DecryptString("", 0));
	}

	internal PdfSectionCollection GetSections()
	{
		return sections;
	}

	internal void SetSections(PdfSectionCollection value)
	{
		if (sections != value)
		{
			sections = value;
			SetProperty(PdfNamedAction.DecryptString("", 10), new PdfReferenceHolder(sections));
		}
	}

	internal PdfAttachmentCollection GetAttachments()
	{
		return attachments;
	}

	internal void SetAttachments(PdfAttachmentCollection value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 4));
		}
		attachments = value;
	}

	internal XmpMetadata GetMetadata()
	{
		return metadata;
	}

	internal void SetMetadata(XmpMetadata value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 8));
		}
		metadata = value;
	}

	/// <summary>
	/// Idempotent: it only creates and links a names object when none exists yet.
	/// </summary>
	internal void CreateNames()
	{
		if (this.names == null)
		{
			this.names = new DocumentNames();
			PdfReferenceHolder holder = new PdfReferenceHolder(this.names);
			this.SetProperty(PdfNamedAction.DecryptString("", 11), holder);
		}
	}

	private void ReadMetadata()
	{
		// A missing or non-stream entry leaves metadata null.
		PdfStream stream = PdfCrossTable.Dereference(this.GetValue(PdfNamedAction.DecryptString("", 18))) as PdfStream;
		if (stream != null)
		{
			if (stream.IsCompressed())
			{
				stream.Decompress();
			}
			MemoryStream input = new MemoryStream(stream.GetData());
			XmlDocument xmlDocument = new XmlDocument();
			// With no resolver, external DTDs and entities are not fetched while parsing.
			xmlDocument.XmlResolver = null;
			try
			{
				xmlDocument.Load(input);
			}
			catch (XmlException)
			{
				// If the first parse fails, the stream is decompressed once more and parsed again.
				// Any failure on that retry is swallowed and leaves metadata null.
				try
				{
					stream.Decompress();
					input = new MemoryStream(stream.GetData());
					xmlDocument.Load(input);
				}
				catch (Exception)
				{
					return;
				}
			}
			this.metadata = new XmpMetadata(xmlDocument)
			{
				IsLoaded = true
			};
		}
	}

	/// <summary>
	/// Builds one dictionary with six entries, one of them an empty string, wraps it in a
	/// single-element array and stores the array on the catalog. Each call replaces any earlier
	/// array.
	/// </summary>
	internal void CreateOutputIntents()
	{
		PdfDictionary outputIntent = new PdfDictionary();
		outputIntent.SetProperty(PdfNamedAction.DecryptString("", 12), new PdfName(PdfNamedAction.DecryptString("", 12)));
		outputIntent.SetProperty(PdfNamedAction.DecryptString("", 12), new PdfString(PdfNamedAction.DecryptString("", 12)));
		outputIntent.SetProperty(PdfNamedAction.DecryptString("", 12), new PdfString(string.Empty));
		outputIntent.SetProperty(PdfNamedAction.DecryptString("", 12), new PdfString(PdfNamedAction.DecryptString("", 12)));
		outputIntent.SetProperty(PdfNamedAction.DecryptString("", 12), new PdfName(PdfNamedAction.DecryptString("", 12)));
		outputIntent.SetProperty(PdfNamedAction.DecryptString("", 12), new PdfString(PdfNamedAction.DecryptString("", 12)));
		PdfArray outputIntents = new PdfArray();
		outputIntents.Insert(0, outputIntent);
		this.SetProperty(PdfNamedAction.DecryptString("", 12), outputIntents);
	}
}
