/*
 * Holds web display settings for one Document, such as a URL, a target, several flags, a dpi
 * starting at 96 and a resolution starting at Size800x600. The constructor builds an array of
 * string and ScreenSize pairs and hands it, with two hashtables, to DictionaryHelper.
 * ParseResolution and FormatResolution each pass one of those tables back to DictionaryHelper.
 * FindSection walks the lazily built helper to find a WebSection by Id.
 */
using System.Collections;
using WelriTec;

internal partial class WebSettings:OwnerHolder
{
	private Document document;
	
	private DocumentHelper helper;
	
	private string url;
	
	private bool enabled;
	
	private WebTarget target;
	
	private bool visible;
	
	private bool ready;
	
	private bool locked;
	
	private bool hidden;
	
	private bool modified;
	
	private int dpi = 96;
	
	private ScreenSize resolution = ScreenSize.Size800x600;
	
	private readonly Hashtable resolutionsByName;
	
	private readonly Hashtable namesByResolution;
	
	public Document SourceDocument
	{
		get
		{
			return this.document;
		}
	}
	
	public DocumentHelper Helper
	{
		get
		{
			if (this.helper == null)
			{
				this.helper = new DocumentHelper(this.document);
			}
			return this.helper;
		}
	}
	
	public string Url
	{
		get
		{
			return this.url;
		}
		set
		{
			this.url = value;
		}
	}
	
	public bool Enabled
	{
		get
		{
			return this.enabled;
		}
		set
		{
			this.enabled = value;
		}
	}
	
	public WebTarget Target
	{
		get
		{
			return this.target;
		}
		set
		{
			this.target = value;
		}
	}
	
	public bool Visible
	{
		get
		{
			return this.visible;
		}
		set
		{
			this.visible = value;
		}
	}
	
	public bool Ready
	{
		get
		{
			return this.ready;
		}
		set
		{
			this.ready = value;
		}
	}
	
	public bool Locked
	{
		get
		{
			return this.locked;
		}
		set
		{
			this.locked = value;
		}
	}
	
	public bool Hidden
	{
		get
		{
			return this.hidden;
		}
		set
		{
			this.hidden = value;
		}
	}
	
	public bool Modified
	{
		get
		{
			return this.modified;
		}
		set
		{
			this.modified = value;
		}
	}
	
	public int Dpi
	{
		get
		{
			return this.dpi;
		}
		set
		{
			this.dpi = value;
		}
	}
	
	public ScreenSize Resolution
	{
		get
		{
			return this.resolution;
		}
		set
		{
			this.resolution = value;
		}
	}
	
	public WebSettings(Document A_0):base(A_0, A_0)
	{
		this.resolutionsByName = new Hashtable();
		this.namesByResolution = new Hashtable();
		this.document = A_0;
		// The 22 slots form 11 pairs: each even index holds a string and the odd index after it
		// holds its ScreenSize.
		object[] array = new object[22];
		array[0] = "";
		array[1] = ScreenSize.Size1024x768;
		array[2] = "";
		array[3] = ScreenSize.Size1152x882;
		array[4] = "";
		array[5] = ScreenSize.Size1152x900;
		array[6] = "";
		array[7] = ScreenSize.Size1280x1024;
		array[8] = "";
		array[9] = ScreenSize.Size1600x1200;
		array[10] = "";
		array[11] = ScreenSize.Size1800x1440;
		array[12] = "";
		array[13] = ScreenSize.Size1920x1200;
		array[14] = "";
		array[15] = ScreenSize.Size544x376;
		array[16] = "";
		array[17] = ScreenSize.Size640x480;
		array[18] = "";
		array[19] = ScreenSize.Size720x512;
		array[20] = "";
		array[21] = ScreenSize.Size800x600;
		// Runs only after both tables exist, since they are created at the top of the constructor.
		DictionaryHelper.ᜁ(array, this.resolutionsByName, this.namesByResolution);
	}
	
	public WebSection FindSection(int A_0)
	{
		// Each element the helper enumerates is cast to WebSection, and the first whose Id matches
		// is returned, so with duplicate Ids later sections are never found.
		foreach (WebSection current in this.Helper)
		{
			if (current.Id == A_0)
			{
				return current;
			}
		}
		// No match, including an empty helper, gives null, so callers must check the result.
		return null;
	}
	
	internal ScreenSize ParseResolution(string A_0)
	{
		// Size800x600 is passed as the fallback argument, the same value the resolution field
		// starts with.
		return (ScreenSize)DictionaryHelper.ᜀ(this.resolutionsByName, A_0, ScreenSize.Size800x600);
	}
	
	internal string FormatResolution(ScreenSize A_0)
	{
		// Uses the ScreenSize-keyed table, with a string fallback.
		return (string)DictionaryHelper.ᜀ(this.namesByResolution, A_0, "");
	}
}
