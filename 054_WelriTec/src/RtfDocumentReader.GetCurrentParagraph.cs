using System.Collections.Generic;
using System.Text;
using WelriTec;
using WelriTec.Documents;

/// <summary>
/// The reading state the built pieces of the RTF reader use and declare nowhere: their own field block stands in no
/// folder (the field blocks of 054 RtfDocumentReader.23 and 055 RtfDocumentReader.cs belong to other renderings of
/// the reader, with other names). Types are those the pieces assign or test; where 055's block names the same field,
/// its type is taken.
/// </summary>
internal partial class RtfDocumentReader
{
	// Where the text goes: the current section, body (section body or table cell), table, paragraph and shape.
	private WelriTec.Section currentSection;
	private Body currentBody;
	private Table currentTable;
	private WelriTec.Documents.Paragraph currentParagraph;
	private WelriTec.Documents.Paragraph clonedParagraph;
	private global::ShapeObject currentShape;
	// The picture or shape properties read so far (ListState.cs).
	private ListState layout;
	private WelriTec.Fields.TextBox currentTextBox;
	private WelriTec.Fields.DocPicture picture;
	private WelriTec.Fields.DocPicture currentPicture;

	// The token being read.
	private string currentText;
	private string currentName;
	private string controlWord;
	private string lastText;
	private string charCodeText;
	private RtfTokenType currentTokenType;
	private int itemIndex;
	private int itemIndex2;
	private int nestingLevel;
	private int currentDepth;
	private Stack<bool> formatStack;
	private Stack<string> fontNameStack2;

	// Text decoding by the document's code page.
	private Encoding codePageEncoding;
	private Decoder activeDecoder;
	private Decoder defaultDecoder;

	// Style sheet, font and colour tables, lists.
	private WelriTec.Documents.Style currentStyle;
	private FontDefinition currentEntry;
	private FontDefinition lastFont;
	private string currentStyleId;
	private string styleKey;
	private string pendingCaption;
	private string pendingHeaderText;
	private string pendingFieldCode;
	private string currentListName;
	private int currentFontIndex;
	private int pendingListId;
	private int pendingListLevel;
	private RtfColor currentField;

	// Formats being built.
	private WelriTec.Formatting.ParagraphFormat baseFormat;
	private WelriTec.Formatting.ParagraphFormat clonedFormat;
	private WelriTec.Formatting.CharacterFormat characterFormat;
	private WelriTec.Formatting.Paddings lastPaddings;

	// Table cell edges (twips) and section count.
	private int cellEdge;
	private int previousCellEdge;
	private int baseCellEdge;
	private int sectionCount;

	// Shape position and scale.
	private int anchorX;
	private int anchorY;
	private double scaleX;
	private double scaleY;

	// Border flags of the paragraph/table and of the page.
	private bool hasTopBorder;
	private bool hasLeftBorder;
	private bool hasBottomBorder;
	private bool hasRightBorder;
	private bool hasInsideHorizontal;
	private bool hasInsideVertical;
	private bool hasSectionTop;
	private bool hasSectionLeft;
	private bool hasSectionBottom;
	private bool hasSectionRight;
	private bool hasBorderSettings;
	private bool hasCustomBorders;

	// Where the reader is and what is pending.
	private bool horizontalOriginSet;
	private bool verticalOriginSet;
	private bool isInField;
	private bool isOpenGroup;
	private bool isCellPending;
	private bool hasEndMark;
	private bool hasPendingList;
	private bool hasOpenList;
	private bool inParagraph;
	private bool suppressNumber;
	private bool needsReset;
	private bool isRestartPending;
	private bool isRestartSuppressed;
	private bool isNumbered;
	private bool hasSavedLayout;
	private bool hasPendingShape;
	private bool hasPendingBreak;
	private bool hasPendingBreak2;
	private bool hasOverride;
	private bool fontTableOpen;
	private bool flagSet;
	private bool web;
	private bool isFloating;
	private bool isDeferred;
	private bool isAnchored;
	private bool isLevelTextSet;
	private bool inTextBox;
	private bool inPicture;
	private bool inHyperlink;
	private bool inTable;
	private bool inTable2;
	private bool inShape;
	private bool inRow;
	private bool inList;
	private bool inField;
	private bool inDrawing;
	private bool inBorder;
	private bool hasTrailingBreak;
	private bool hasPushedLevel;
	private bool hasPendingText;
	private bool hasPendingState;
	private bool hasContent;

	// The state the accessors below hand out: the row format and padding being read, the list style and level.
	private WelriTec.Formatting.RowFormat rowFormat;
	private WelriTec.Formatting.Paddings paddings;
	private WelriTec.Documents.ListStyle currentListStyle;
	private WelriTec.Documents.ListLevel currentListLevel;

	/// <summary>
	/// The paragraph text goes into: made on first use with the reader's default paragraph format, not yet added to a
	/// body (the paragraph end adds it). GetParagraph and wgl are the pieces' other names for it.
	/// </summary>
	private WelriTec.Documents.Paragraph GetCurrentParagraph()
	{
		if (currentParagraph == null)
		{
			currentParagraph = new WelriTec.Documents.Paragraph(document);
			ResetParagraphFormat(currentParagraph.Format);
		}
		return currentParagraph;
	}

	private WelriTec.Documents.Paragraph GetParagraph() { return GetCurrentParagraph(); }
	private WelriTec.Documents.Paragraph wgl() { return GetCurrentParagraph(); }

	/// <summary>
	/// The section being read: the first use adds one to the document with the default page setup, and the body
	/// becomes its body. wgo is the pieces' other name for it.
	/// </summary>
	private WelriTec.Section GetCurrentSection()
	{
		if (currentSection == null)
		{
			currentSection = document.AddSection();
			ApplyDefaultPageSetup(currentSection);
			currentBody = currentSection.Body;
		}
		return currentSection;
	}

	private WelriTec.Section wgo() { return GetCurrentSection(); }

	/// <summary>
	/// The row format of the table row being read (made on first use; a row start sets a new one).
	/// </summary>
	private WelriTec.Formatting.RowFormat GetRowFormat()
	{
		if (rowFormat == null)
			rowFormat = new WelriTec.Formatting.RowFormat(document);
		return rowFormat;
	}

	private void SetRowFormat(WelriTec.Formatting.RowFormat format) { rowFormat = format; }

	/// <summary>
	/// The cell paddings of the row being read (made on first use).
	/// </summary>
	private WelriTec.Formatting.Paddings GetPaddings()
	{
		if (paddings == null)
			paddings = new WelriTec.Formatting.Paddings();
		return paddings;
	}

	// The list style (wgp) and level (wgq, GetCurrentListLevel) being read from the list table; wgn sets them.
	private WelriTec.Documents.ListStyle wgp() { return currentListStyle; }
	private WelriTec.Documents.ListLevel wgq() { return currentListLevel; }
	private WelriTec.Documents.ListLevel GetCurrentListLevel() { return currentListLevel; }
	private void wgn(WelriTec.Documents.ListStyle listStyle) { currentListStyle = listStyle; }
	private void wgn(WelriTec.Documents.ListLevel listLevel) { currentListLevel = listLevel; }

	// The destination being read (style sheet, list table, list override table, text, ...): RtfDocumentReader.LoadDocument
	// declares it as parseState; wgv reads it and EnterState sets it (054 .23's GetFormatState/SetFormatState).
	private ShapeKind wgv() { return parseState; }
	private void EnterState(ShapeKind state) { parseState = state; }
}
