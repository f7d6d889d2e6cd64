using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using WelriTec;
using WelriTec.Interface;

internal class HyperlinkInfo
{
	public HyperlinkInfo(string url, string target, string tooltip)
	{
		if (url == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 7));
		}
		this.url = url;
		this.Target(target);
		this.Tooltip(tooltip);
	}

	public string Url()
	{
		return this.url;
	}

	public string Target()
	{
		return this.target;
	}

	public void Target(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 4));
		}
		this.target = value;
	}

	public string Tooltip()
	{
		return this.tooltip;
	}

	public void Tooltip(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 16));
		}
		this.tooltip = value;
	}

	internal HyperlinkInfo Clone()
	{
		return (HyperlinkInfo)base.MemberwiseClone();
	}

	private readonly string url = "";

	private string target = "";

	private string tooltip = "";
}

internal class OrdinalComparer2 : IComparer
{
	private OrdinalComparer2()
	{
	}

	public int Compare(object x, object y)
	{
		return string.CompareOrdinal((string)x, (string)y);
	}

	public static readonly IComparer Instance = new OrdinalComparer2();
}

internal class IgnoreCaseComparer : IComparer
{
	private IgnoreCaseComparer()
	{
	}

	public int Compare(object x, object y)
	{
		if (x == y)
		{
			return 0;
		}
		if (x == null)
		{
			return -1;
		}
		if (y == null)
		{
			return 1;
		}
		string first = (string)x;
		string second = (string)y;
		int firstLength = first.Length;
		int secondLength = second.Length;
		int i = 0;
		int j = 0;
		while (i < firstLength && j < secondLength)
		{
			int c = first[i];
			int c2 = second[j];
			if ((c | c2) > 127)
			{
				if (c != c2)
				{
					c = this.ToUpperChar((char)c);
					c2 = this.ToUpperChar((char)c2);
					if (c != c2)
					{
						c = this.ToLowerChar((char)c);
						c2 = this.ToLowerChar((char)c2);
						if (c != c2)
						{
							return c - c2;
						}
					}
				}
			}
			else
			{
				if (c >= 'a' && c <= 'z')
				{
					c ^= 32;
				}
				if (c2 >= 'a' && c2 <= 'z')
				{
					c2 ^= 32;
				}
				if (c != c2)
				{
					return c - c2;
				}
			}
			i++;
			j++;
		}
		return firstLength - secondLength;
	}

	private char ToUpperChar(char value)
	{
		return char.ToUpper(value, CultureInfo.InvariantCulture);
	}

	private char ToLowerChar(char value)
	{
		return char.ToLower(value, CultureInfo.InvariantCulture);
	}

	public static readonly IComparer Instance = new IgnoreCaseComparer();
}

internal class ResourceEntry
{
	public ResourceEntry()
	{
	}

	public string Name()
	{
		return this.name;
	}

	public void Name(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 17));
		}
		this.name = value;
	}

	public string Category()
	{
		return this.category;
	}

	public void Category(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 15));
		}
		this.category = value;
	}

	public bool IsEnabled()
	{
		return this.isEnabled;
	}

	public void IsEnabled(bool value)
	{
		this.isEnabled = value;
	}

	public string Location()
	{
		return this.location;
	}

	public void Location(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 7));
		}
		this.location = value;
	}

	public byte[] Payload()
	{
		return this.payload;
	}

	public void Payload(byte[] value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 14));
		}
		this.payload = value;
	}

	public ResourceEntry Clone()
	{
		return (ResourceEntry)base.MemberwiseClone();
	}

	private string name = "";

	private string category = "";

	private bool isEnabled;

	private string location = "";

	private byte[] payload = ArrayComparer.ddh;
}

#if WELRITEC_ENTRYCOLLECTION2_UNUSED // EntryCollection2 (a list of CollectionItem, inaccessible here): named by no built file
[DefaultMember("Item")]
internal class EntryCollection2 : IEnumerable
{
	internal int Count()
	{
		return this.items.Count;
	}

	internal CollectionItem Item(int index)
	{
		return (CollectionItem)this.items[index];
	}

	public IEnumerator GetEnumerator()
	{
		return this.items.GetEnumerator();
	}

	internal void Add(CollectionItem item)
	{
		this.items.Add(item);
	}

	public EntryCollection2()
	{
	}

	private readonly ArrayList items = new ArrayList();
}
#endif

internal class DocumentSettings
{
	internal const int ModeNone = 0;

	internal const int ModeSingle = 1;

	internal const int ModeDouble = 2;

	internal const int ModeTriple = 3;

	internal const int ModeQuadruple = 4;

	internal const int DefaultTabStop = 720;

	internal const int HalfTabStop = 360;

	internal const int DefaultDpi = 96;

	internal const MeasureUnit DefaultUnit = (MeasureUnit)3;

	internal const int DefaultMarginTwips = 180;

	internal const int DefaultGutterTwips = 180;

	internal const int DefaultZoomStep = 1;

	internal const int DefaultZoomScale = 1;

	internal const int MaxPageWidth = 1800;

	internal const int DefaultPageWidth = 1440;

	private IDocumentSettings layout;

	private Document document;

	private Dictionary<string, string> properties;

	internal DocumentSettings(Document document)
	{
		this.document = document;
		this.footnoteSettings = new FootEndnoteOptions((IDocument)this.document, true);
		this.viewSetup = new WelriTec.Formatting.ViewSetup(this.document);
	}

	internal bool IsEditingLocked()
	{
		return !this.ProtectionEnabled || this.ProtectFormsOnly || this.IsFormLocked || this.IsAnnotationLocked || this.IsSpacingDefault;
	}

	internal bool AllowFormatting2()
	{
		return this.AllowImages || (this.AllowStyling || (this.AllowTables || this.AllowNumbering || this.AllowFormatting));
	}

	internal void AllowFormatting2(bool value)
	{
		this.AllowImages = value;
		this.AllowStyling = value;
		this.AllowTables = value;
		this.AllowNumbering = value;
		this.AllowFormatting = value;
	}

	internal byte FontSize()
	{
		return this.fontSize;
	}

	internal void FontSize(byte value)
	{
		this.fontSize = value;
	}

	internal IDocumentSettings Layout()
	{
		if (this.layout == null)
		{
			this.layout = new IDocumentSettings();
		}
		return this.layout;
	}

	internal void Layout(IDocumentSettings value)
	{
		this.layout = value;
	}

	internal Dictionary<string, string> Properties()
	{
		if (this.properties == null)
		{
			this.properties = new Dictionary<string, string>();
		}
		return this.properties;
	}

	internal ProtectionType Protection()
	{
		switch (this.ProtectionLevel)
		{
		case 0:
			return ProtectionType.AllowOnlyRevisions;
		case 1:
			return ProtectionType.AllowOnlyComments;
		case 2:
			return ProtectionType.AllowOnlyFormFields;
		case 3:
			if (!this.IsPasswordSet)
			{
				return ProtectionType.NoProtection;
			}
			return ProtectionType.AllowOnlyReading;
		default:
			return ProtectionType.NoProtection;
		}
	}

	internal void Protection(ProtectionType value)
	{
		this.IsProtected = false;
		this.ProtectionLevel = 3;
		switch (value)
		{
		case ProtectionType.NoProtection:
			this.IsPasswordSet = false;
			this.IsProtected = false;
			this.ProtectionLevel = 3;
			this.IsProtectionLocked(false);
			break;
		case ProtectionType.AllowOnlyRevisions:
			this.IsProtected = true;
			this.ProtectionLevel = 0;
			break;
		case ProtectionType.AllowOnlyComments:
			this.IsProtected = true;
			this.ProtectionLevel = 1;
			break;
		case ProtectionType.AllowOnlyFormFields:
			this.IsProtected = true;
			this.ProtectionLevel = 2;
			break;
		case ProtectionType.AllowOnlyReading:
			this.IsPasswordSet = true;
			this.IsProtected = true;
			this.ProtectionLevel = 3;
			break;
		default:
			throw new ArgumentException(BookmarkStart.b("", 19));
		}
		if (this.Protection() != ProtectionType.NoProtection && this.PasswordHash == 0u)
		{
			this.PasswordHash = 0u;
		}
	}

	internal void SetProtection(ProtectionType type, string password)
	{
		this.Protection(type);
		if (type != ProtectionType.NoProtection)
		{
			this.IsProtectionLocked(true);
		}
		if (string.IsNullOrEmpty(password))
		{
			this.PasswordHash = 0u;
			return;
		}
		if (type != ProtectionType.NoProtection)
		{
			this.PasswordHash = spr6336.aatb(password);
		}
	}

	internal bool IsProtectionLocked()
	{
		return this.LockComments || this.LockRevisions || this.LockFormFields;
	}

	internal void IsProtectionLocked(bool value)
	{
		switch (this.Protection())
		{
		case ProtectionType.AllowOnlyFormFields:
			this.LockFormFields = value;
			break;
		case ProtectionType.AllowOnlyComments:
		case ProtectionType.AllowOnlyReading:
			this.LockComments = value;
			break;
		case ProtectionType.AllowOnlyRevisions:
			this.LockRevisions = value;
			break;
		case ProtectionType.NoProtection:
			this.LockComments = false;
			this.LockFormFields = false;
			this.LockRevisions = false;
			break;
		}
	}

	internal DocumentSettings Clone()
	{
		DocumentSettings clone = (DocumentSettings)base.MemberwiseClone();
		clone.shapeSettings = this.shapeSettings.aemr();
		clone.tabSettings = this.tabSettings.ket();
		clone.footnoteSettings = (FootEndnoteOptions)(object)this.footnoteSettings.jct();
		clone.viewSetup = this.viewSetup.ajor(this.document);
		clone.compatibilitySettings = new PropertyFlags(this.compatibilitySettings.Flags());
		clone.listSettings = this.listSettings.lnv();
		clone.styleCollection = this.styleCollection.dah();
		clone.pendingItems = new ArrayList();
		foreach (string item in this.pendingItems)
		{
			clone.pendingItems.Add(item);
		}
		return clone;
	}

	private byte fontSize = 11;

	internal bool DisplayEnabled = true;

	internal string CustomText = string.Empty;

	internal bool IsVisible = true;

	internal TabSettings tabSettings = new TabSettings();

	internal bool AllowFormatting = true;

	internal bool AllowStyling = true;

	internal bool AllowNumbering = true;

	internal bool AllowTables = true;

	internal bool AllowImages = true;

	internal float TabStopWidth = 720f;

	internal int HalfTabStopWidth = 360;

	internal int MarginTwips = 180;

	internal int GutterTwips = 180;

	internal int ZoomStep = 1;

	internal int ZoomScale = 1;

	internal bool IsZoomEnabled = true;

	internal int PageWidthLimit = 1800;

	internal int PageWidth = 1440;

	internal bool IsSpacingEnabled = true;

	internal int Dpi = 96;

	internal MeasureUnit Unit = (MeasureUnit)3;

	internal bool IsUnitEnabled = true;

	internal LocaleSettings listSettings = new LocaleSettings();

	internal StyleCollection2 styleCollection = new StyleCollection2();

	internal ArrayList pendingItems = new ArrayList();

	internal int ColumnCount = 9;

	internal bool UseDocumentGrid = true;

	internal int PageWidthTwips = 4095;

	internal int PageHeightTwips = 20516;

	internal PropertyFlags compatibilitySettings = new PropertyFlags();

	internal LayoutMode2 layoutMode = (LayoutMode2)2;

	internal ShapeSettings shapeSettings = new ShapeSettings();

	internal bool HasTrackedChanges;

	internal bool ShowHiddenText;

	internal bool ShowFieldCodes;

	internal bool ShowBookmarks;

	internal bool ShowParagraphMarks;

	internal bool ShowTabs;

	internal bool ShowSpaces;

	internal bool ShowObjects;

	internal bool UseSmartQuotes;

	internal bool AutoSpaceAsianText;

	internal bool ProtectFormsOnly;

	internal bool ProtectReadonly;

	internal bool HasCustomLocale;

	internal bool IsFilled;

	internal bool ProtectionEnabled;

	internal BorderSettings borderTop;

	internal BorderSettings borderBottom;

	internal bool UseFixedWidth;

	internal bool AllowHyphenation;

	internal bool IsCompatibilityMode;

	internal bool IsSaved;

	internal BreakKind backgroundColor;

	internal bool IsHidden;

	internal bool IsLocked;

	internal int CurrentPage;

	internal bool IsDirty;

	internal bool IsReadOnly;

	internal bool IsBusy;

	internal bool IsPrinting;

	internal bool IsProtected;

	internal int ProtectionLevel;

	internal bool IsPasswordSet;

	internal uint PasswordHash;

	internal bool LockComments;

	internal bool LockRevisions;

	internal bool LockFormFields;

	internal bool IsLockedDown;

	internal bool IsAnnotationLocked;

	internal bool IsFormLocked;

	internal int RevisionCount;

	internal bool IsWrapped;

	internal WelriTec.CharacterSpacing characterSpacing;

	internal bool IsSpacingDefault;

	internal bool IsKerningEnabled;

	internal LocaleIDs DefaultLocale;

	internal string languageTag;

	internal string fontFamily;

	internal string themeName;

	internal bool UseKerning;

	internal bool IsCharacterScaled;

	internal bool HasDefaultTabs;

	internal bool AutoHyphenateCaps;

	internal bool IsRtl;

	internal bool IsTocLocked;

	internal bool HasComplexScript;

	internal bool IsGridSnap;

	internal bool IsFullScreen;

	internal bool ShowRuler;

	internal bool ShowGridLines;

	internal bool HasWatermark;

	internal bool IsBorderVisible;

	internal bool IsShadowed;

	internal string watermarkText;

	internal bool IsTrackingFormatting;

	internal bool IsAutoCorrect;

	internal bool IsSmartParagraphSelect;

	internal int ZoomPercent;

	internal int ViewMode;

	internal FootEndnoteOptions footnoteSettings;

	internal WelriTec.Formatting.ViewSetup viewSetup;

	internal bool IsGutterAtTop;

	internal bool IsMirrorMargins;

	internal bool IsBookFold;

	internal bool HasSeparateFirstPage;

	internal bool IsLandscape;

	internal bool IsDraftMode;

	internal bool IsWebLayout;

	internal bool IsOutlineView;

	internal int SelectionStart;

	internal int SelectionEnd;
}
