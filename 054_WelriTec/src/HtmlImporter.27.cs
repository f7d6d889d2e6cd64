/*
 * Holds the shared state of an HTML importer that builds paragraphs and tables into a document
 * body, plus helpers that read or lazily create the current section, element context and
 * paragraph. Nested HTML is tracked with many stacks; the top of each stack is the state of the
 * innermost open element. GetOrCreateParagraph is the single point where a new paragraph is
 * appended to the current body regions and formatted. ConvertHtml sets an optional paragraph style
 * and list style, runs one ImportBody call, then resets both. Dispose clears and nulls most
 * collections, so the instance is not meant to be used afterwards.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using System.Drawing;
using System.Net;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Collections;

/// <summary>
///  Represents an Html Document Parser
/// </summary>
internal partial class HtmlImporter : ConverterBase, IDisposable
{
	#region Const -Internal
	private const string StrictXhtmlSchemaResource = "WelriTec.Resources.xhtml1-strict.xsd";
	private const string TransitionalXhtmlSchemaResource = "WelriTec.Resources.xhtml1-transitional.xsd";
	private const string SpaceText = " ";
	private const string PictureNotFoundResource = "WelriTec.Resources.picture_notfound.jpg";
	private const float DefaultLeftIndent = 35f;
	private const float DefaultSpacingPoints = 3f;
	private const float DefaultLineSpacing = 4.5f;
	private const float DefaultBorderWidth = .75f;
	private const float DefaultPageMargin = 36f;
	private const float DefaultListIndentStep = 3f;
	private const float DefaultImageSize = 36f;
	#endregion

	#region Consts - Private
	/// <summary>
	/// Built once in the constructor and never reassigned, so every parse on this instance reuses
	/// the same Regex objects.
	/// </summary>
	private readonly Regex WhitespaceRegex;
	private readonly Regex EntityRegex;
	private readonly Regex StyleRegex;
	private readonly Regex StyleRegexIgnoreCase;
	private readonly Regex ClassRegex;
	private readonly Regex DeclarationRegex;
	private readonly Regex LinkRegex;
	#endregion

	#region Member
	internal XmlDocument Document;
	/// <summary>
	/// The top entry is the current element context; only when it is empty does
	/// GetOrCreateCurrentElement fall back to CurrentElement.
	/// </summary>
	private Stack<ElementContext> ElementStack;
	private BodyRegionCollection bodyRegions;
	private Stack<BodyRegionCollection> BodyStack;
	private Stack<Table> TableStack;
	/// <summary>
	/// Null means the next GetOrCreateParagraph call creates, appends and formats a fresh
	/// paragraph.
	/// </summary>
	private Paragraph currentParagraph;
	private Table currentTable;
	private List<Dictionary<string, string>> AttributeSets;
	private string BaseDirectoryText;
	private Uri baseUri;
	private int ListDepth;
	private bool IsPreformatted;
	private Stack<ListStyle> ListStyleStack;
	private ElementContext CurrentElement;
	internal float CurrentMarginLeft;
	private VerticalAlignment cellVerticalAlignment;
	private bool IsFirstRow;
	private bool IsBoldText;
	private bool IsItalicText;
	private bool IsUnderlineText;
	private int CurrentRowIndex;
	private Stack<bool> BoldStates;
	private ElementContext currentContext;
	private Stack<ElementContext> SavedElements;
	private bool IsListItemOpen;
	private Stack<ElementContext> OpenElements;
	private Stack<bool> ItalicStates;
	private bool IsSpanOpen;
	private bool IsLinkOpen;
	private ElementContext PendingContainer;
	private bool IsParagraphDirty;
	private Stack<ElementContext> ContainerStack;
	private Stack<bool> HiddenStates;
	/// <summary>
	/// Set by ConvertHtml for the length of one import and applied last to each paragraph
	/// GetOrCreateParagraph creates.
	/// </summary>
	public IParagraphStyle paragraphStyle;
	private ImportState TextState;
	private bool IsNewParagraph;
	private int ListLevel;
	private ListStyle CurrentListStyle;
	private Stack<RowFormat> RowFormats;
	private StyleResolver styleResolver;
	private Stack<Color> ColorStack;
	private DocumentWrapper ResourceCatalog;
	private bool IsSkippingContent;
	private bool IsContentSuppressed;
	private Stack<bool> PreserveSpaceStates;
	private Stack<bool> VisibilityStates;
	private Stack<CellFrame> SectionStack;
	private int FieldDepth;
	private Stack<bool> ParagraphStates;
	private Stack<bool> ListStates;
	private Stack<Field> fieldStack;
	private Stack<BorderSettings> RunStack;
	private Stack<BitTables> NoteStack;
	private Stack<List<Dictionary<string, string>>> AttributeSetStack;
	private Stack<TableRow> rowStack;
	private Stack<Table> tableStack;
	private Stack<TableCell> cellStack;
	private Stack<XmlNode> nodeStack;
	private Dictionary<int, XmlNode> NodeById;
	private List<string> Warnings;
	private ElementContext RootElement;
	#endregion

	/// <summary>
	/// Gets the current section frame.
	/// </summary>
	internal CellFrame CurrentSection()
	{
		// Peeks without popping, so callers can query the section repeatedly; null when no section
		// frame is open.
		if (SectionStack.Count > 0)
			return SectionStack.Peek();
		return null;
	}

	/// <summary>
	/// Gets the current working path.
	/// </summary>
	protected string GetBaseDirectory()
	{
		return BaseDirectoryText;
	}

	/// <summary>
	/// Sets the current working path.
	/// </summary>
	protected void SetBaseDirectory(string value)
	{
		BaseDirectoryText = value;
	}

	/// <summary>
	/// Gets the current style being used.
	/// </summary>
	protected ElementContext GetOrCreateCurrentElement()
	{
		// Prefers the innermost pushed context and creates a fallback context only when the stack
		// is empty and CurrentElement is null.
		if (ElementStack.Count > 0)
			return ElementStack.Peek();
		if (CurrentElement == null)
			CurrentElement = new ElementContext();
		return CurrentElement;
	}

	/// <summary>
	/// Sets the current style being used.
	/// </summary>
	protected void SetCurrentElement(ElementContext value)
	{
		// Replaces the top entry instead of pushing, so the stack depth stays the same; with an
		// empty stack the value goes to CurrentElement, which the getter then returns.
		if (ElementStack.Count > 0)
		{
			ElementStack.Pop();
			ElementStack.Push(value);
		}
		else
			CurrentElement = value;
	}

	/// <summary>
	/// Gets the current paragraph being used.
	/// </summary>
	protected Paragraph GetOrCreateParagraph()
	{
		// bodyRegions must already be assigned, since the new paragraph takes its Document from it
		// and is appended to it at once.
		if (currentParagraph == null)
		{
			currentParagraph = new Paragraph(bodyRegions.Document);
			bodyRegions.Add(currentParagraph);
			if (CurrentSection() != null)
			{
				// A DivId is taken from the section only if ParagraphStates is empty, ListStates
				// is empty, or the top of ListStates is true; for example, one entry in
				// ParagraphStates with false on top of ListStates leaves DivId unset.
				if (ParagraphStates.Count == 0 || ListStates.Count == 0 || ListStates.Peek())
					currentParagraph.Format.DivId = CurrentSection().GetDivId();
			}
			// Formatting runs in a fixed order: paragraph style, then paragraph format, then
			// parent borders when IsParagraphDirty is set, and the ConvertHtml style after all of
			// them.
			ApplyParagraphStyle();
			ApplyParagraphFormat2();
			if (IsParagraphDirty)
				ApplyParentBorders();
			if (paragraphStyle != null)
				currentParagraph.ApplyStyle(paragraphStyle);
		}
		return currentParagraph;
	}

	/// <summary>
	/// Creates the stack on first use, because it starts null and Dispose sets it back to null.
	/// </summary>
	private Stack<ListStyle> EnsureListStyleStack()
	{
		if (ListStyleStack == null)
			ListStyleStack = new Stack<ListStyle>();
		return ListStyleStack;
	}

	/// <summary>
	/// Returns null both when the stack was never created and when it is empty, so callers need
	/// only one null check.
	/// </summary>
	private ListStyle PeekListStyle()
	{
		if (ListStyleStack != null && ListStyleStack.Count != 0)
			return ListStyleStack.Peek();
		return null;
	}

	/// <summary>
	/// bodyRegions, Document, baseUri, AttributeSets and ListStyleStack stay null here and must be
	/// set by the import before the members that use them run.
	/// </summary>
	public HtmlImporter()
	{
		WhitespaceRegex = new Regex("");
		EntityRegex = new Regex("", RegexOptions.IgnoreCase);
		StyleRegex = new Regex("");
		StyleRegexIgnoreCase = new Regex("", RegexOptions.IgnoreCase);
		ClassRegex = new Regex("");
		DeclarationRegex = new Regex("");
		LinkRegex = new Regex("");
		ElementStack = new Stack<ElementContext>();
		BodyStack = new Stack<BodyRegionCollection>();
		TableStack = new Stack<Table>();
		// ListDepth and CurrentRowIndex start at -1 rather than 0.
		ListDepth = -1;
		CurrentElement = new ElementContext();
		// Cells default to middle vertical alignment until a style changes it.
		cellVerticalAlignment = VerticalAlignment.Middle;
		CurrentRowIndex = -1;
		BoldStates = new Stack<bool>();
		SavedElements = new Stack<ElementContext>();
		OpenElements = new Stack<ElementContext>();
		ItalicStates = new Stack<bool>();
		ContainerStack = new Stack<ElementContext>();
		HiddenStates = new Stack<bool>();
		RowFormats = new Stack<RowFormat>();
		styleResolver = new StyleResolver();
		ColorStack = new Stack<Color>();
		PreserveSpaceStates = new Stack<bool>();
		VisibilityStates = new Stack<bool>();
		SectionStack = new Stack<CellFrame>();
		ParagraphStates = new Stack<bool>();
		ListStates = new Stack<bool>();
		fieldStack = new Stack<Field>();
		RunStack = new Stack<BorderSettings>();
		NoteStack = new Stack<BitTables>();
		AttributeSetStack = new Stack<List<Dictionary<string, string>>>();
		rowStack = new Stack<TableRow>();
		tableStack = new Stack<Table>();
		cellStack = new Stack<TableCell>();
		nodeStack = new Stack<XmlNode>();
		NodeById = new Dictionary<int, XmlNode>();
		Warnings = new List<string>();
	}

	/// <summary>
	/// After this call ElementStack and the other stacks are null, so GetOrCreateCurrentElement and
	/// GetOrCreateParagraph would throw NullReferenceException.
	/// </summary>
	public void Dispose()
	{
		Document = null;
		bodyRegions = null;
		currentParagraph = null;
		currentTable = null;
		BaseDirectoryText = null;
		baseUri = null;
		currentContext = null;
		paragraphStyle = null;
		TextState = null;
		CurrentElement = null;
		PendingContainer = null;
		CurrentListStyle = null;
		// Each collection is checked for null before clearing, so a second Dispose call does
		// nothing further.
		if (ElementStack != null)
		{
			ElementStack.Clear();
			ElementStack = null;
		}
		if (NodeById != null)
		{
			NodeById.Clear();
			NodeById = null;
		}
		if (BodyStack != null)
		{
			BodyStack.Clear();
			BodyStack = null;
		}
		if (TableStack != null)
		{
			TableStack.Clear();
			TableStack = null;
		}
		if (AttributeSets != null)
		{
			AttributeSets.Clear();
			AttributeSets = null;
		}
		if (ListStyleStack != null)
		{
			ListStyleStack.Clear();
			ListStyleStack = null;
		}
		if (BoldStates != null)
		{
			BoldStates.Clear();
			BoldStates = null;
		}
		if (OpenElements != null)
		{
			OpenElements.Clear();
			OpenElements = null;
		}
		if (ItalicStates != null)
		{
			ItalicStates.Clear();
			ItalicStates = null;
		}
		if (ContainerStack != null)
		{
			ContainerStack.Clear();
			ContainerStack = null;
		}
		if (HiddenStates != null)
		{
			HiddenStates.Clear();
			HiddenStates = null;
		}
		if (RowFormats != null)
		{
			RowFormats.Clear();
			RowFormats = null;
		}
		if (styleResolver != null)
		{
			styleResolver.Clear();
			styleResolver = null;
		}
		if (ColorStack != null)
		{
			ColorStack.Clear();
			ColorStack = null;
		}
		if (SavedElements != null)
		{
			SavedElements.Clear();
			SavedElements = null;
		}
		if (ParagraphStates != null)
		{
			ParagraphStates.Clear();
			ParagraphStates = null;
		}
		if (ListStates != null)
		{
			ListStates.Clear();
			ListStates = null;
		}
	}

	/// <summary>
	/// Reads the text that an element links to, from the web or from a local file.
	/// </summary>
	private string LoadSourceText(XmlElement element)
	{
		string source = element.GetAttribute("");
		string charset = element.GetAttribute("");
		Uri uri = null;

		// An absolute, well-formed source is used directly; any other source is resolved against
		// baseUri with the Uri(Uri, string) constructor, and stays a file path when baseUri is
		// null.
		if (Uri.IsWellFormedUriString(source, UriKind.Absolute))
			uri = new Uri(source);
		else if (baseUri != null)
			uri = new Uri(baseUri, source);

		if (uri != null)
		{
			try
			{
				using (WebClient client = new WebClient())
				{
					// Default Windows credentials are attached only when IsSameOriginAsBase
					// returns true for the resolved URI.
					if (IsSameOriginAsBase(uri))
						client.Credentials = CredentialCache.DefaultCredentials;
					client.Headers.Set("", "");
					// With detectEncoding set, a byte-order mark in the stream takes precedence
					// over the charset attribute; without a charset, detection falls back to
					// UTF-8.
					using (Stream stream = client.OpenRead(uri))
					using (StreamReader reader = string.IsNullOrEmpty(charset)
						? new StreamReader(stream, true)
						: new StreamReader(stream, Encoding.GetEncoding(charset), true))
					{
						return reader.ReadToEnd();
					}
				}
			}
			catch (Exception)
			{
				// Any download or decoding error, including an unknown charset name, yields null,
				// and the local-file lookup below is not tried once a URI has been formed.
				return null;
			}
		}

		string filePath = null;
		// The source is tried as a path on its own first, then combined with the base directory;
		// Path.Combine throws ArgumentNullException if the base directory was never set.
		if (File.Exists(source))
		{
			filePath = source;
		}
		else
		{
			string combinedPath = Path.Combine(GetBaseDirectory(), source);
			if (File.Exists(combinedPath))
				filePath = combinedPath;
		}

		if (filePath == null)
			return null;

		// Unlike the web branch, errors here, such as an unknown charset passed to
		// Encoding.GetEncoding, are not caught and reach the caller.
		using (Stream fileStream = File.OpenRead(filePath))
		using (StreamReader fileReader = string.IsNullOrEmpty(charset)
			? new StreamReader(fileStream, true)
			: new StreamReader(fileStream, Encoding.GetEncoding(charset), true))
		{
			return fileReader.ReadToEnd();
		}
	}

	/// <summary>
	/// Null arguments keep the current paragraph and list styles instead of clearing them, so
	/// values already set on the instance stay in effect for this import.
	/// </summary>
	public void ConvertHtml(IBody body, string html, int headingLevel, int fontBiger, IParagraphStyle paragraphStyle, ListStyle listStyle)
	{
		if (paragraphStyle != null)
			this.paragraphStyle = paragraphStyle;
		if (listStyle != null)
			CurrentListStyle = listStyle;
		ImportBody(body, html, headingLevel, fontBiger);
		// Both overrides are reset to null after ImportBody returns, even if they held values
		// before this call.
		this.paragraphStyle = null;
		CurrentListStyle = null;
	}
}
