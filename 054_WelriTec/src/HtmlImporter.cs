/*
 * Holds the state for turning HTML into document content: stacks of element states, body regions,
 * tables, list and blockquote contexts, plus the paragraph currently being filled. Paragraphs are
 * created lazily by GetCurrentParagraph, which adds each new one to the current body and formats
 * it from the active list, blockquote and paragraph style. The ImportContent overload with style
 * arguments sets those styles for one import call and clears them afterwards. LoadStyleSheet reads
 * linked stylesheet text from a URI, or else from a local file. Dispose clears and nulls the
 * stacks, so methods that read them, such as GetCurrentElement, cannot run on the instance
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class HtmlImporter : ConverterBase, IDisposable
{
	private const string XhtmlStrictResourceName = "WelriTec.Resources.xhtml1-strict.xsd";
	private const string XhtmlTransitionalResourceName = "WelriTec.Resources.xhtml1-transitional.xsd";
	private const string WhiteSpace = " ";
	private const string NOTFOUNDPICPATH = "WelriTec.Resources.picture_notfound.jpg";
	private const float ListIndentStep = 35f;
	private const float CellPaddingLeft = 3f;
	private const float BorderSpacing = 4.5f;
	private const float DefaultBorderWidth = 0.75f;
	private const float DefaultTabWidth = 36f;
	private const float CellPaddingRight = 3f;
	private const float DefaultListIndent = 36f;
	private readonly Regex _newLine;
	private readonly Regex _repeatedSpace;
	/// <summary>
	/// Matches any single whitespace character.
	/// </summary>
	private readonly Regex _whitespace = new Regex("\\s", RegexOptions.IgnoreCase);
	internal XmlDocument SourceXml;

	#region Variables
	/// <summary>
	/// The top of this stack is the current element; when it is empty, _rootElement stands in for
	/// it.
	/// </summary>
	private Stack<ElementState> _elementStates = new Stack<ElementState>();
	private BodyRegionCollection _currentBody;
	private Stack<BodyRegionCollection> _bodyRegionStack = new Stack<BodyRegionCollection>();
	private Stack<Table> _tableStack = new Stack<Table>();
	/// <summary>
	/// Null means the next GetCurrentParagraph call starts a new paragraph in _currentBody.
	/// </summary>
	private Paragraph _appendingPara;
	private Table _appendingTable;
	private List<Dictionary<string, string>> _listLevelNumberings;
	private string _basePath;
	private Uri _baseUri;
	private int _tabsOnLine = -1;
	private bool _ignoreNextWhiteSpace;
	private Stack<ListStyle> _listStyles;
	private ElementState _rootElement = new ElementState();
	private Stack<ElementState> _pendingElementStates = new Stack<ElementState>();
	internal float LeftIndent;

	private HorizontalAlignment _horizonalAlignment;
	private HorizontalAlignment _horizonalAlignmentForDiv;
	private bool _lastSpanMulnoFlush = false;
	private bool paragraphAdded = false;
	private bool spanParagraphAdded = false;
	private bool _isEndedTableOfContent = false;
	private int _spancounter = -1;
	private Stack<bool> _paragraphAddedStack = new Stack<bool>();

	private ElementState _listState;
	private bool _isInList;
	private Stack<ElementState> _listStateStack = new Stack<ElementState>();
	private Stack<bool> _isInListStack = new Stack<bool>();
	private bool _isDefinedList;
	private bool _isTextbox;

	private ElementState _blockquoteState;
	private bool _isInBlockquote;
	private Stack<ElementState> _blockquoteStack = new Stack<ElementState>();
	private Stack<bool> _isInBlockquoteStack = new Stack<bool>();

	public IParagraphStyle CurrentParagraphStyle;
	private NodeContext _nodeContext;
	private bool _isCell;
	private int _tableLevel;

	/// <summary>
	/// default NumberingStyle.
	/// </summary>
	private ListStyle _listStyle;
	private Stack<RowFormat> _RowFormatStack = new Stack<RowFormat>();
	private PendingRunCache _pendingRuns = new PendingRunCache();
	private Stack<Color> _styleBgcolorStack = new Stack<Color>();
	#endregion

	protected string GetBasePath()
	{
		return _basePath;
	}

	protected void SetBasePath(string value)
	{
		_basePath = value;
	}

	/// <summary>
	/// Falls back to the root element when no element is pushed, and recreates the root if it was
	/// nulled, for example by Dispose.
	/// </summary>
	protected ElementState GetCurrentElement()
	{
		if (_elementStates.Count > 0)
		{
			return _elementStates.Peek();
		}
		if (_rootElement == null)
		{
			_rootElement = new ElementState();
		}
		return _rootElement;
	}

	/// <summary>
	/// Replaces the top entry in place, so the stack depth does not change; with an empty stack the
	/// root element is replaced instead.
	/// </summary>
	protected void SetCurrentElement(ElementState value)
	{
		if (_elementStates.Count > 0)
		{
			_elementStates.Pop();
			_elementStates.Push(value);
			return;
		}
		_rootElement = value;
	}

	/// <summary>
	/// Needs _currentBody to be set. The new paragraph is added to the body before formatting, and
	/// the paragraph style is applied after list and blockquote formatting.
	/// </summary>
	protected Paragraph GetCurrentParagraph()
	{
		if (_appendingPara == null)
		{
			_appendingPara = new Paragraph(_currentBody.Document);
			_currentBody.Add(_appendingPara);
			if (_isInList)
			{
				ApplyListFormat();
			}
			if (_isInBlockquote)
			{
				ApplyBlockquoteFormat();
			}
			if (CurrentParagraphStyle != null)
			{
				_appendingPara.ApplyStyle(CurrentParagraphStyle);
			}
		}
		return _appendingPara;
	}

	/// <summary>
	/// Creates the stack on first use, so callers that push never see null.
	/// </summary>
	private Stack<ListStyle> GetListStyles()
	{
		if (_listStyles == null)
		{
			_listStyles = new Stack<ListStyle>();
		}
		return _listStyles;
	}

	/// <summary>
	/// Returns null when no list style has been pushed, not the default _listStyle.
	/// </summary>
	private ListStyle GetCurrentListStyle()
	{
		if (_listStyles != null && _listStyles.Count != 0)
		{
			return _listStyles.Peek();
		}
		return null;
	}

	#region Public Methods
	public HtmlImporter()
	{
		// Matches runs of CR and LF characters, so "a\r\n\r\nb" has one match covering all four
		// characters.
		_newLine = new Regex(@"[\r\n]+");
		// Matches two or more consecutive spaces, for example the three spaces in "a   b"; a
		// single space does not match.
		_repeatedSpace = new Regex(@"\x20[\x20]+");
	}

	/// <summary>
	/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
	/// </summary>
	public void Dispose()
	{
		SourceXml = null;
		_currentBody = null;
		_appendingPara = null;
		_appendingTable = null;
		_basePath = null;
		_baseUri = null;
		_listState = null;
		CurrentParagraphStyle = null;
		_nodeContext = null;
		_rootElement = null;
		_blockquoteState = null;
		_listStyle = null;
		if (_elementStates != null)
		{
			_elementStates.Clear();
			_elementStates = null;
		}
		if (_bodyRegionStack != null)
		{
			_bodyRegionStack.Clear();
			_bodyRegionStack = null;
		}
		if (_tableStack != null)
		{
			_tableStack.Clear();
			_tableStack = null;
		}
		if (_listLevelNumberings != null)
		{
			_listLevelNumberings.Clear();
			_listLevelNumberings = null;
		}
		if (_listStyles != null)
		{
			_listStyles.Clear();
			_listStyles = null;
		}
		if (_pendingElementStates != null)
		{
			_pendingElementStates.Clear();
			_pendingElementStates = null;
		}
		if (_paragraphAddedStack != null)
		{
			_paragraphAddedStack.Clear();
			_paragraphAddedStack = null;
		}
		if (_listStateStack != null)
		{
			_listStateStack.Clear();
			_listStateStack = null;
		}
		if (_isInListStack != null)
		{
			_isInListStack.Clear();
			_isInListStack = null;
		}
		if (_blockquoteStack != null)
		{
			_blockquoteStack.Clear();
			_blockquoteStack = null;
		}
		if (_isInBlockquoteStack != null)
		{
			_isInBlockquoteStack.Clear();
			_isInBlockquoteStack = null;
		}
		if (_RowFormatStack != null)
		{
			_RowFormatStack.Clear();
			_RowFormatStack = null;
		}
		if (_pendingRuns != null)
		{
			_pendingRuns.Clear();
			_pendingRuns = null;
		}
		if (_styleBgcolorStack != null)
		{
			_styleBgcolorStack.Clear();
			_styleBgcolorStack = null;
		}
	}

	/// <summary>
	/// A style is stored only when its argument is non-null, so a null argument keeps whatever was
	/// already set. Both are reset after the import, so they do not carry over to later calls.
	/// </summary>
	public void ImportContent(IBody body, string html, int paragraphIndex, int paragraphItemIndex, IParagraphStyle paragraphStyle, ListStyle listStyle)
	{
		if (paragraphStyle != null)
		{
			CurrentParagraphStyle = paragraphStyle;
		}
		if (listStyle != null)
		{
			_listStyle = listStyle;
		}
		ImportContent(body, html, paragraphIndex, paragraphItemIndex);
		CurrentParagraphStyle = null;
		_listStyle = null;
	}
	#endregion

	private string LoadStyleSheet(XmlElement element)
	{
		string href = element.GetAttribute("href");
		// The charset is read from an attribute literally named "ENCODING_ATTRIBUTE".
		string charset = element.GetAttribute("ENCODING_ATTRIBUTE");
		Uri uri = null;
		// A well-formed absolute href is used as it stands. Otherwise it is resolved against
		// _baseUri, if one is set.
		if (Uri.IsWellFormedUriString(href, UriKind.Absolute))
		{
			uri = new Uri(href);
		}
		else if (_baseUri != null)
		{
			uri = new Uri(_baseUri, href);
		}
		// Once a URI is resolved, the stylesheet is read over the network and the local file
		// lookup below is not tried.
		if (uri != null)
		{
			using (WebClient client = new WebClient())
			{
				using (Stream stream = client.OpenRead(uri))
				{
					if (!string.IsNullOrEmpty(charset))
					{
						// With detectEncodingFromByteOrderMarks set to true, a byte order mark in
						// the stream takes precedence over the named charset.
						using (StreamReader reader = new StreamReader(stream, Encoding.GetEncoding(charset), true))
						{
							return reader.ReadToEnd();
						}
					}
					using (StreamReader reader = new StreamReader(stream, true))
					{
						return reader.ReadToEnd();
					}
				}
			}
		}
		string path = null;
		// The href is first tried as a path on its own, then combined with the base path.
		// Path.Combine throws on a null base path, so a base path must be set whenever this step
		// is reached.
		if (File.Exists(href))
		{
			path = href;
		}
		else
		{
			string combined = Path.Combine(GetBasePath(), href);
			if (File.Exists(combined))
			{
				path = combined;
			}
		}
		// Returns null when neither a URI nor a file could be resolved.
		if (path == null)
		{
			return null;
		}
		using (Stream stream = File.OpenRead(path))
		{
			if (!string.IsNullOrEmpty(charset))
			{
				using (StreamReader reader = new StreamReader(stream, Encoding.GetEncoding(charset), true))
				{
					return reader.ReadToEnd();
				}
			}
			using (StreamReader reader = new StreamReader(stream, true))
			{
				return reader.ReadToEnd();
			}
		}
	}
}
