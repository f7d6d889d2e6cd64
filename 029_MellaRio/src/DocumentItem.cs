/*
 * Holds the state of a document item as plain get/set properties, plus a small session record that
 * remembers the name reported by a FontInfo2 and later checks another FontInfo2 against it.
 * DocumentItem mostly stores whatever callers assign. Its only logic is ActiveSession, which
 * builds a FontInfo2 from the current Source on first read and then keeps returning that same
 * instance.
 */
using System.Drawing;

internal class SessionInfo
{
	private string token;

	private string host;

	private string path;

	private string owner;

	internal string Token
	{
		get { return token; }
		set { token = value; }
	}

	internal string Host
	{
		get { return host; }
		set { host = value; }
	}

	internal string Path
	{
		get { return path; }
		set { path = value; }
	}

	internal string Owner
	{
		get { return owner; }
		set { owner = value; }
	}

	/// <summary>
	/// The token is captured once from font.FontName() at construction. Host, Path and Owner stay
	/// null until a caller sets them.
	/// </summary>
	internal SessionInfo(FontInfo2 font)
	{
		token = font.FontName();
	}

	/// <summary>
	/// Returns true only when the given font's name equals the stored token under string Equals.
	/// FontName() is called on the argument, so passing a null font throws.
	/// </summary>
	internal bool IsSameSession(FontInfo2 font)
	{
		if (font.FontName().Equals(token))
		{
			return true;
		}
		return false;
	}
}

/// <summary>
/// A freshly constructed item carries the initial values of the fields below. Strings and
/// references start null, numbers start at zero, and the enum fields start at the values cast in
/// their initializers.
/// </summary>
internal class DocumentItem
{
	private string title;

	private string description;

	private FunctionId parent;

	private Color borderColor = default(Color);

	private Color fillColor = default(Color);

	private string code;

	private bool isVisible;

	private bool isEnabled;

	private bool isLocked;

	private string alias;

	/// <summary>
	/// This field, layout and displayMode start at cast numeric values instead of named members.
	/// Changing these initializers changes what every new item reports before anything is assigned.
	/// </summary>
	private FontWeight kind = (FontWeight)5;

	private double width;

	private string notes;

	private string subtitle;

	private ChartMarkerKind layout = (ChartMarkerKind)6;

	private string summary;

	private WorkbookContext source;

	private FontInfo2 activeSession;

	private bool isDirty;

	/// <summary>
	/// isPinned is the only flag that starts true. Every other bool field starts false.
	/// </summary>
	private bool isPinned = true;

	private TypeKind format;

	private int index;

	private bool isHidden;

	private double height;

	private RecordKind3 displayMode = (RecordKind3)8;

	private string prefix;

	private bool isReadOnly;

	private bool isArchived;

	private SaveMode appearance;

	private HorizontalAlignment2 policy;

	internal string Title
	{
		get { return title; }
		set { title = value; }
	}

	internal string Description
	{
		get { return description; }
		set { description = value; }
	}

	internal FunctionId Parent
	{
		get { return parent; }
		set { parent = value; }
	}

	internal Color BorderColor
	{
		get { return borderColor; }
		set { borderColor = value; }
	}

	internal Color FillColor
	{
		get { return fillColor; }
		set { fillColor = value; }
	}

	internal bool IsVisible
	{
		get { return isVisible; }
		set { isVisible = value; }
	}

	internal bool IsEnabled
	{
		get { return isEnabled; }
		set { isEnabled = value; }
	}

	internal bool IsLocked
	{
		get { return isLocked; }
		set { isLocked = value; }
	}

	internal string Alias
	{
		get { return alias; }
		set { alias = value; }
	}

	internal FontWeight Kind
	{
		get { return kind; }
		set { kind = value; }
	}

	internal string Notes
	{
		get { return notes; }
		set { notes = value; }
	}

	internal string Subtitle
	{
		get { return subtitle; }
		set { subtitle = value; }
	}

	internal string Code
	{
		get { return code; }
		set { code = value; }
	}

	internal ChartMarkerKind Layout
	{
		get { return layout; }
		set { layout = value; }
	}

	internal string Summary
	{
		get { return summary; }
		set { summary = value; }
	}

	internal WorkbookContext Source
	{
		get { return source; }
		set { source = value; }
	}

	/// <summary>
	/// The FontInfo2 is built from source only while the cached field is null. Assigning Source
	/// after the first read does not rebuild it. Setting ActiveSession to null makes the next read
	/// build a new one from whatever Source holds then.
	/// </summary>
	internal FontInfo2 ActiveSession
	{
		get
		{
			if (activeSession == null)
			{
				activeSession = new FontInfo2(source, 1);
			}
			return activeSession;
		}
		set { activeSession = value; }
	}

	internal bool IsDirty
	{
		get { return isDirty; }
		set { isDirty = value; }
	}

	internal bool IsPinned
	{
		get { return isPinned; }
		set { isPinned = value; }
	}

	internal TypeKind Format
	{
		get { return format; }
		set { format = value; }
	}

	internal int Index
	{
		get { return index; }
		set { index = value; }
	}

	internal bool IsHidden
	{
		get { return isHidden; }
		set { isHidden = value; }
	}

	internal double Width
	{
		get { return width; }
		set { width = value; }
	}

	internal double Height
	{
		get { return height; }
		set { height = value; }
	}

	internal RecordKind3 DisplayMode
	{
		get { return displayMode; }
		set { displayMode = value; }
	}

	internal string Prefix
	{
		get { return prefix; }
		set { prefix = value; }
	}

	internal bool IsReadOnly
	{
		get { return isReadOnly; }
		set { isReadOnly = value; }
	}

	internal bool IsArchived
	{
		get { return isArchived; }
		set { isArchived = value; }
	}

	internal SaveMode Appearance
	{
		get { return appearance; }
		set { appearance = value; }
	}

	internal HorizontalAlignment2 Policy
	{
		get { return policy; }
		set { policy = value; }
	}
}
