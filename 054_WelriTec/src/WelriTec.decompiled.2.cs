/*
 * Builds a WelriTec Document from a token stream read through StreamContentReader. The constructor
 * wraps the input stream in a PackageArchive and empties the target's sections, and
 * ConvertSections then runs the style, numbering, header/footer, settings and bookmark resolvers
 * over this writer in a fixed order. Most static helpers take the current name from jgd and
 * compare it with names from BookmarkStart.b; on a match they read values through jgf, convert
 * them and store them on format, border, margin or shape objects, then return true so the caller
 * can stop trying other helpers. Instance fields carry parse state between calls, while the static
 * image and scale fields are shared by all instances and are rewritten by ParseShapeCoordinates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

/// <summary>
/// Holds the shared state of one conversion; the resolvers and builders it passes itself to read
/// and change that state through the properties below.
/// </summary>
internal class DocumentWriter
{
	private readonly PackageArchive archive;

	private readonly Document document;

	/// <summary>
	/// Helpers that take only the writer, such as ApplyShapePositioning and ApplyObjectFormat, read
	/// from this reader, so it must be set before they run.
	/// </summary>
	private StreamContentReader tokenizer;

	/// <summary>
	/// When non-empty, the last entry is where AppendShapeContent and ApplyObjectFormat put new
	/// content instead of the owner.
	/// </summary>
	private ArrayList pendingParagraphs;

	private readonly ElementFactory factory;

	/// <summary>
	/// Emptied at the start of ConvertSections; CreateDefaultSection adds its container here when
	/// the lookup finds none.
	/// </summary>
	private readonly NamedElements pendingObjects;

	private readonly ContextStore contexts;

	private FieldDescriptor outputContext;

	private string textValue;

	private bool hasPendingBreak;

	private bool isBlockOpen;

	private bool isSkipping;

	private bool isHeaderOpen;

	private bool isFooterOpen;

	private bool isFieldOpen;

	private int currentLevel;

	private int listIndex;

	/// <summary>
	/// Stays NaN until ReadFrameSize sets it; ParseShapeCoordinates divides width by height, so a
	/// NaN frame aspect makes both scaling tests false and no scaling happens.
	/// </summary>
	private double frameWidth = double.NaN;

	private double frameHeight = double.NaN;

	private string currentStyleName;

	private readonly Stack stateStack = new Stack();

	private readonly Hashtable bookmarkTable = new Hashtable();

	private readonly Hashtable fieldTable = new Hashtable();

	private bool isDirty;

	private bool shouldConvert;

	private string currentName;

	private string pendingText;

	private ContentNode currentList;

	private bool isEmbedded;

	/// <summary>
	/// Static fields set by ParseShapeCoordinates; since they are shared, a later call overwrites
	/// values that an earlier shape left.
	/// </summary>
	internal static int ImageWidth;

	internal static int ImageHeight;

	internal static double ScaleFactor = 1.0;

	internal static bool IsScaledUp;

	internal static bool IsScaledDown;

	/// <summary>
	/// ParseSizeSpec splits its rewritten spec on these, so each keyword and each of its arguments
	/// become separate tokens.
	/// </summary>
	private static readonly char[] separators = new char[3] { '(', ')', '|' };

	internal static string DefaultFontName;

	private int nestingDepth;

	/// <summary>
	/// Starts true, unlike the other flags, which default to false.
	/// </summary>
	private bool isAutoNumbered = true;

	private int columnCount;

	private Hashtable revisionMap;

	private ListNumbering shapeState;

	internal Hashtable OverrideTable = new Hashtable();

	internal WelriTec.Fields.Field CurrentField;

	internal Document TargetDocument
	{
		get
		{
			return document;
		}
	}

	internal PackageArchive Reader
	{
		get
		{
			return archive;
		}
	}

	internal StreamContentReader CurrentTokenizer
	{
		get
		{
			return tokenizer;
		}
		set
		{
			tokenizer = value;
		}
	}

	internal ElementFactory Factory
	{
		get
		{
			return factory;
		}
	}

	internal NamedElements PendingObjects
	{
		get
		{
			return pendingObjects;
		}
	}

	internal ContextStore Contexts
	{
		get
		{
			return contexts;
		}
	}

	internal string TextValue
	{
		get
		{
			return textValue;
		}
		set
		{
			textValue = value;
		}
	}

	internal bool IsBlockOpen
	{
		get
		{
			return isBlockOpen;
		}
		set
		{
			isBlockOpen = value;
		}
	}

	internal bool IsSkipping
	{
		get
		{
			return isSkipping;
		}
		set
		{
			isSkipping = value;
		}
	}

	internal int CurrentLevel
	{
		get
		{
			return currentLevel;
		}
		set
		{
			currentLevel = value;
		}
	}

	internal int ListIndex
	{
		get
		{
			return listIndex;
		}
		set
		{
			listIndex = value;
		}
	}

	internal string CurrentStyleName
	{
		get
		{
			return currentStyleName;
		}
		set
		{
			currentStyleName = value;
		}
	}

	internal Hashtable BookmarkTable
	{
		get
		{
			return bookmarkTable;
		}
	}

	internal Stack StateStack
	{
		get
		{
			return stateStack;
		}
	}

	internal bool IsHeaderOpen
	{
		get
		{
			return isHeaderOpen;
		}
		set
		{
			isHeaderOpen = value;
		}
	}

	internal bool IsFooterOpen
	{
		get
		{
			return isFooterOpen;
		}
		set
		{
			isFooterOpen = value;
		}
	}

	internal bool IsFieldOpen
	{
		get
		{
			return isFieldOpen;
		}
		set
		{
			isFieldOpen = value;
		}
	}

	internal ArrayList PendingParagraphs
	{
		get
		{
			return pendingParagraphs;
		}
		set
		{
			pendingParagraphs = value;
		}
	}

	internal FieldDescriptor OutputContext
	{
		get
		{
			return outputContext;
		}
		set
		{
			outputContext = value;
		}
	}

	internal bool HasPendingBreak
	{
		get
		{
			return hasPendingBreak;
		}
		set
		{
			hasPendingBreak = value;
		}
	}

	internal bool IsDirty
	{
		get
		{
			return isDirty;
		}
		set
		{
			isDirty = value;
		}
	}

	internal bool ShouldConvert
	{
		get
		{
			return shouldConvert;
		}
		set
		{
			shouldConvert = value;
		}
	}

	private double FrameHeight
	{
		get
		{
			return frameHeight;
		}
	}

	private double FrameWidth
	{
		get
		{
			return frameWidth;
		}
	}

	internal string CurrentName
	{
		get
		{
			return currentName;
		}
		set
		{
			currentName = value;
		}
	}

	internal string PendingText
	{
		get
		{
			return pendingText;
		}
		set
		{
			pendingText = value;
		}
	}

	internal ContentNode CurrentList
	{
		get
		{
			return currentList;
		}
		set
		{
			currentList = value;
		}
	}

	public Hashtable FieldTable
	{
		get
		{
			return fieldTable;
		}
	}

	public bool IsEmbedded
	{
		get
		{
			return isEmbedded;
		}
		set
		{
			isEmbedded = value;
		}
	}

	public int NestingDepth
	{
		get
		{
			return nestingDepth;
		}
		set
		{
			nestingDepth = value;
		}
	}

	internal bool IsAutoNumbered
	{
		get
		{
			return isAutoNumbered;
		}
		set
		{
			isAutoNumbered = value;
		}
	}

	public int ColumnCount
	{
		get
		{
			return columnCount;
		}
		set
		{
			columnCount = value;
		}
	}

	internal Hashtable RevisionMap
	{
		get
		{
			return revisionMap;
		}
		set
		{
			revisionMap = value;
		}
	}

	internal ListNumbering ShapeState
	{
		get
		{
			return shapeState;
		}
		set
		{
			shapeState = value;
		}
	}

	/// <summary>
	/// Starts with level 1, list index -1 and nesting depth 0; clearing the target's sections means
	/// any content already in targetDocument is dropped before ConvertSections fills it.
	/// </summary>
	internal DocumentWriter(Stream stream, Document targetDocument)
	{
		pendingParagraphs = new ArrayList();
		factory = new ElementFactory();
		pendingObjects = new NamedElements();
		contexts = new ContextStore();
		archive = new PackageArchive(stream);
		document = targetDocument;
		document.Sections.Clear();
		nestingDepth = 0;
		currentLevel = 1;
		listIndex = -1;
	}

	/// <summary>
	/// The steps run in a fixed order: factory and pending objects are reset, settings are set,
	/// then styles, numbering, headers/footers and settings are resolved before the default-section
	/// check and bookmarks. The section loop runs last, so it sees every section those steps
	/// created.
	/// </summary>
	internal void ConvertSections()
	{
		Factory.dfu();
		PendingObjects.Clear();
		document.Settings.zez = 1134f;
		document.Settings.zic(false);
		StyleApplier.ApplyStyleDefinition(this);
		NumberingResolver.krn(this);
		HeaderFooterResolver.jok(this);
		DocumentSettingsUpdater.UpdateDocumentSettings(this);
		// When the lookup in pendingObjects returns null, a default container is added so the
		// bookmark step and the section loop have a section to work on.
		if (PendingObjects.wtd(BookmarkStart.b("", 6)) == null)
		{
			CreateDefaultSection();
		}
		BookmarkResolver.adhd(this);
		// With shouldConvert set, the document is protected to form fields only and each section
		// without attribute 2390 gets agtw(true).
		if (shouldConvert)
		{
			document.EnforceDocProt = true;
			document.ProtectionType = ProtectionType.AllowOnlyFormFields;
		}
		foreach (Section section in document.Sections)
		{
			if (shouldConvert && section.SectPr.dbf(2390) == null)
			{
				section.SectPr.agtw(true);
			}
			// Every section except the last gets an empty paragraph added at the end of its body.
			if (!section.IsLastChild)
			{
				section.Body.Paragraphs.Add(new Paragraph(document));
			}
		}
	}

	/// <summary>
	/// Registers a fresh ReaderState with the factory through dfv, then wraps its dge value and a
	/// new Section in a SectionContainer that is added to pendingObjects.
	/// </summary>
	private void CreateDefaultSection()
	{
		ReaderState state = new ReaderState();
		state.dgf(BookmarkStart.b("", 11));
		factory.dfv(state, false, true);
		SectionContainer container = new SectionContainer();
		container.dgf(BookmarkStart.b("", 11));
		container.PrimaryText(state.dge());
		container.Section(new Section(document));
		pendingObjects.Add(container);
	}

	/// <summary>
	/// Returns false when jgd gives null or no name matches; on a match, attribute 1060 and the
	/// break flags are set from jgf comparisons and true is returned.
	/// </summary>
	internal static bool ApplyParagraphFlags(StreamContentReader reader, ContinuousBreak breakInfo, WelriTec.Formatting.ParagraphFormat format)
	{
		string name = reader.jgd();
		if (name == null)
		{
			return false;
		}
		if (name == BookmarkStart.b("", 11))
		{
			if (reader.jgf() == BookmarkStart.b("", 11))
			{
				// Both tests run in order, so when both comparisons succeed the later one wins and
				// attribute 1060 ends up false.
				format.SetAttr(1060, true);
				breakInfo.nqs(true);
			}
			if (reader.jgf() == BookmarkStart.b("", 11))
			{
				format.SetAttr(1060, false);
				breakInfo.nqs(false);
			}
			breakInfo.nqm(reader.jgf() == BookmarkStart.b("", 11));
			return true;
		}
		if (name == BookmarkStart.b("", 11))
		{
			breakInfo.nqo(reader.jgf() == BookmarkStart.b("", 11));
			breakInfo.nqi(reader.jgf() == BookmarkStart.b("", 11));
			return true;
		}
		return false;
	}

	/// <summary>
	/// Each matching name merges the jgf value into the existing border through BorderFactory.kri;
	/// the first branch updates all four sides, in the order Top, Bottom, Left, Right.
	/// </summary>
	internal static bool ApplyRunProperties(StreamContentReader reader, BorderSet2 borders)
	{
		string name = reader.jgd();
		if (name == null)
		{
			return false;
		}
		if (name == BookmarkStart.b("", 5))
		{
			borders.Top = BorderFactory.kri(borders.Top, reader.jgf());
			borders.Bottom = BorderFactory.kri(borders.Bottom, reader.jgf());
			borders.Left = BorderFactory.kri(borders.Left, reader.jgf());
			borders.Right = BorderFactory.kri(borders.Right, reader.jgf());
			return true;
		}
		if (name == BookmarkStart.b("", 5))
		{
			borders.Top = BorderFactory.kri(borders.Top, reader.jgf());
			return true;
		}
		if (name == BookmarkStart.b("", 5))
		{
			borders.Bottom = BorderFactory.kri(borders.Bottom, reader.jgf());
			return true;
		}
		if (name == BookmarkStart.b("", 5))
		{
			borders.Left = BorderFactory.kri(borders.Left, reader.jgf());
			return true;
		}
		if (name == BookmarkStart.b("", 5))
		{
			borders.Right = BorderFactory.kri(borders.Right, reader.jgf());
			return true;
		}
		return false;
	}

	/// <summary>
	/// Margins are converted through UnitConverter3.nss; the first branch sets all four, in the
	/// order Top, Left, Bottom, Right.
	/// </summary>
	internal static bool ApplyFontProperties(StreamContentReader reader, BorderMargins margins)
	{
		string name = reader.jgd();
		if (name == null)
		{
			return false;
		}
		if (name == BookmarkStart.b("", 4))
		{
			margins.Top = UnitConverter3.nss(reader.jgf());
			margins.Left = UnitConverter3.nss(reader.jgf());
			margins.Bottom = UnitConverter3.nss(reader.jgf());
			margins.Right = UnitConverter3.nss(reader.jgf());
			return true;
		}
		if (name == BookmarkStart.b("", 4))
		{
			margins.Top = UnitConverter3.nss(reader.jgf());
			return true;
		}
		if (name == BookmarkStart.b("", 4))
		{
			margins.Left = UnitConverter3.nss(reader.jgf());
			return true;
		}
		if (name == BookmarkStart.b("", 4))
		{
			margins.Bottom = UnitConverter3.nss(reader.jgf());
			return true;
		}
		if (name == BookmarkStart.b("", 4))
		{
			margins.Right = UnitConverter3.nss(reader.jgf());
			return true;
		}
		return false;
	}

	/// <summary>
	/// Tries frame size first, then offset; true means one of them took the current name.
	/// </summary>
	internal bool TryReadAttributes(StreamContentReader reader, ShapeAttributes attributes)
	{
		if (ReadFrameSize(reader, attributes))
		{
			return true;
		}
		return ReadShapeOffset(reader, attributes);
	}

	/// <summary>
	/// Writes attributes 4129 and 4130, which ParseSizeSpec later uses as its starting x and y.
	/// </summary>
	private static bool ReadShapeOffset(StreamContentReader reader, ShapeAttributes attributes)
	{
		string name = reader.jgd();
		if (name == null)
		{
			return false;
		}
		if (name == BookmarkStart.b("", 7))
		{
			attributes.SetAttr(4129, UnitConverter3.nss(reader.jgf()));
			return true;
		}
		if (name == BookmarkStart.b("", 7))
		{
			attributes.SetAttr(4130, UnitConverter3.nss(reader.jgf()));
			return true;
		}
		return false;
	}

	/// <summary>
	/// Accumulates offsets and rotation from a transform-like spec onto the values already stored
	/// in attributes 4129, 4130 and 4.
	/// </summary>
	internal static void ParseSizeSpec(ShapeAttributes attributes, string spec)
	{
		if (!StringHelper.nns(spec))
		{
			return;
		}
		// One name is removed and the others are rewritten before splitting, so keywords and
		// numbers come out as separate tokens.
		string[] parts = spec.Replace(BookmarkStart.b("", 6), "").Replace(BookmarkStart.b("", 6), BookmarkStart.b("", 6)).Replace(BookmarkStart.b("", 6), BookmarkStart.b("", 6))
			.Replace(BookmarkStart.b("", 6), BookmarkStart.b("", 6))
			.Replace(BookmarkStart.b("", 6), BookmarkStart.b("", 6))
			.Replace(BookmarkStart.b("", 6), BookmarkStart.b("", 6))
			.Replace(BookmarkStart.b("", 6), BookmarkStart.b("", 6))
			.Split(separators);
		// Unset attributes start at zero; the angle is read back from attribute 4 through abnh.
		double x = ((attributes.dbf(4129) != null) ? ((double)attributes.dbf(4129)) : 0.0);
		double y = ((attributes.dbf(4130) != null) ? ((double)attributes.dbf(4130)) : 0.0);
		double angle = ((attributes.dbf(4) != null) ? UnitConverter2.abnh((int)attributes.dbf(4)) : 0.0);
		for (int i = 0; i < parts.Length; i++)
		{
			string part = parts[i];
			if (!StringHelper.nns(part))
			{
				continue;
			}
			// This keyword consumes the next two tokens as x and y increments.
			if (part == BookmarkStart.b("", 6))
			{
				x += UnitConverter3.nss(parts[++i]);
				y += UnitConverter3.nss(parts[++i]);
			}
			else if (part == BookmarkStart.b("", 6))
			{
				// Converts a radian argument to degrees with the sign flipped, e.g. 1.5707963
				// gives -(180 * 1.5707963) / π ≈ -90 added to the angle.
				angle += -(180.0 * ValueConverter2.ParseDoubleOrZero(parts[++i])) / Math.PI;
			}
		}
		attributes.SetAttr(4129, x);
		attributes.SetAttr(4130, y);
		// The accumulated angle is converted back with abmx before it is stored.
		attributes.SetAttr(4, UnitConverter2.abmx(angle));
	}

	/// <summary>
	/// Keeps width and height in the writer fields as well as in attributes 4131 and 4132, because
	/// ParseShapeCoordinates reads the frame aspect from the fields.
	/// </summary>
	private bool ReadFrameSize(StreamContentReader reader, ShapeAttributes attributes)
	{
		string name = reader.jgd();
		if (name == null)
		{
			return false;
		}
		if (name == BookmarkStart.b("", 18))
		{
			frameWidth = UnitConverter3.nss(reader.jgf());
			attributes.SetAttr(4131, frameWidth);
			return true;
		}
		if (name == BookmarkStart.b("", 18))
		{
			frameHeight = UnitConverter3.nss(reader.jgf());
			attributes.SetAttr(4132, frameHeight);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only reports whether the name matches; no value is read or stored.
	/// </summary>
	internal static bool ReadShapeSizeAttribute(StreamContentReader reader, ShapeAttributes attributes)
	{
		string name = reader.jgd();
		if (name == null)
		{
			return false;
		}
		return name == BookmarkStart.b("", 10) || name == BookmarkStart.b("", 10);
	}

	/// <summary>
	/// Returns false unless the name matches; after that it returns true even when neither jgf
	/// comparison succeeds.
	/// </summary>
	internal static bool ApplyShapePositioning(DocumentWriter writer, ShapeAttributes attributes)
	{
		StreamContentReader reader = writer.CurrentTokenizer;
		string name = reader.jgd();
		if (name == null || name != BookmarkStart.b("", 18))
		{
			return false;
		}
		if (reader.jgf() == BookmarkStart.b("", 18))
		{
			// One value makes the shape inline; the other anchors both axes to the page.
			attributes.SetAttr(4097, WelriTec.Documents.TextWrappingStyle.Inline);
		}
		if (reader.jgf() == BookmarkStart.b("", 18))
		{
			attributes.SetAttr(912, RelativeHorizontalPosition.Page);
			attributes.SetAttr(914, RelativeVerticalPosition.Page);
		}
		return true;
	}

	/// <summary>
	/// ReadTextRun is tried first and, when it takes the name, the table is never consulted.
	/// </summary>
	internal static bool ApplyDimensionAttributes(DocumentWriter writer, ShapeAttributes attributes)
	{
		StreamContentReader reader = writer.CurrentTokenizer;
		if (writer.ReadTextRun(reader))
		{
			return true;
		}
		string name = reader.jgd();
		if (name == null)
		{
			return false;
		}
		// The table is built once and kept in the static LookupTables.ahxp for later calls; only
		// indexes 0 and 1 act, and the rest reach the default and return false.
		if (LookupTables.ahxp == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
			dictionary.Add(BookmarkStart.b("", 10), 0);
			dictionary.Add(BookmarkStart.b("", 10), 1);
			dictionary.Add(BookmarkStart.b("", 10), 2);
			dictionary.Add(BookmarkStart.b("", 10), 3);
			dictionary.Add(BookmarkStart.b("", 10), 4);
			dictionary.Add(BookmarkStart.b("", 10), 5);
			dictionary.Add(BookmarkStart.b("", 10), 6);
			dictionary.Add(BookmarkStart.b("", 10), 7);
			dictionary.Add(BookmarkStart.b("", 10), 8);
			dictionary.Add(BookmarkStart.b("", 10), 9);
			dictionary.Add(BookmarkStart.b("", 10), 10);
			dictionary.Add(BookmarkStart.b("", 10), 11);
			LookupTables.ahxp = dictionary;
		}
		int index;
		if (!LookupTables.ahxp.TryGetValue(name, out index))
		{
			return false;
		}
		switch (index)
		{
		case 0:
			attributes.SetAttr(4154, (long)reader.jgg());
			return true;
		case 1:
			// Stores into attribute 4, the same attribute ParseSizeSpec treats as the rotation
			// angle.
			attributes.SetAttr(4, UnitConverter2.abmx((double)UnitConverter3.nsc(reader.jgf(), attributes)));
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// The first name resolves a style alias from the nti-converted value; the second passes the
	/// raw jgf value to dgh.
	/// </summary>
	internal static bool ApplyRunText(StreamContentReader reader, BodyElement2 element)
	{
		string name = reader.jgd();
		if (name == null)
		{
			return false;
		}
		if (name == BookmarkStart.b("", 12))
		{
			element.dgf(DocEnumConverter.ResolveStyleAlias(UnitConverter3.nti(reader.jgf())));
			return true;
		}
		if (name == BookmarkStart.b("", 12))
		{
			element.dgh(reader.jgf());
			return true;
		}
		return false;
	}

	/// <summary>
	/// Stores the nti-converted value in TextValue, which stays set until overwritten.
	/// </summary>
	internal bool ReadTextRun(StreamContentReader reader)
	{
		if (reader.jgd() == BookmarkStart.b("", 12))
		{
			TextValue = UnitConverter3.nti(reader.jgf());
			return true;
		}
		return false;
	}

	/// <summary>
	/// Tries metrics, then spacing, then a combined name whose single value is applied everywhere:
	/// a converted value of 12 sets metric Width and Height to 12 and both spacing values to 12,
	/// and sets all four flags.
	/// </summary>
	internal static bool ApplyBorderProperties(StreamContentReader reader, BorderLayout layout)
	{
		if (ApplyMetrics(reader, layout.nrb()))
		{
			return true;
		}
		if (ApplySpacing(reader, layout.nra()))
		{
			return true;
		}
		if (reader.jgd() != BookmarkStart.b("", 5))
		{
			return false;
		}
		double value = UnitConverter3.nss(reader.jgf());
		layout.nrb().Width = value;
		layout.nrb().Height = value;
		layout.nra().qrl(value);
		layout.nra().qrm(value);
		layout.nra().qrm(true);
		layout.nra().qrl(true);
		layout.nrb().IsVisible = true;
		layout.nrb().IsLocked = true;
		return true;
	}

	/// <summary>
	/// Shapes other than groups return false at once. Otherwise the element name picks a builder
	/// from a lazily built table; cases 6 to 12 set IsEmbedded around the builder call, and cases
	/// 14 to 17 accept the name without reading anything.
	/// </summary>
	internal static bool ApplyObjectFormat(DocumentWriter writer, DocumentObject owner, CharacterFormat characterFormat, Style style)
	{
		if (owner is WelriTec.Fields.ShapeObject && !(owner is ShapeGroup))
		{
			return false;
		}
		StreamContentReader reader = writer.CurrentTokenizer;
		DocumentObject target = owner;
		string prefix = reader.jgc();
		string name = reader.jgd();
		// For a Body owner and one of these names, content goes into a paragraph rather than the
		// body itself.
		if (owner is Body
			&& ((prefix == BookmarkStart.b("", 5) && name == BookmarkStart.b("", 5))
				|| name == BookmarkStart.b("", 5)
				|| name == BookmarkStart.b("", 5)
				|| name == BookmarkStart.b("", 5)
				|| name == BookmarkStart.b("", 5)
				|| name == BookmarkStart.b("", 5)
				|| name == BookmarkStart.b("", 5)
				|| name == BookmarkStart.b("", 5)
				|| name == BookmarkStart.b("", 5)
				|| name == BookmarkStart.b("", 5)
				|| name == BookmarkStart.b("", 5)
				|| name == BookmarkStart.b("", 5)
				|| name == BookmarkStart.b("", 5)
				|| name == BookmarkStart.b("", 5)
				|| name == BookmarkStart.b("", 5)
				|| name == BookmarkStart.b("", 5)))
		{
			// The last pending paragraph wins; otherwise the body's last paragraph is used, and an
			// empty body first gets a new paragraph, which is also recorded as pending.
			if (writer.PendingParagraphs.Count != 0)
			{
				target = (Paragraph)writer.PendingParagraphs[writer.PendingParagraphs.Count - 1];
			}
			else
			{
				Body body = (Body)owner;
				if (body.LastParagraph == null)
				{
					body.aot(new Paragraph(writer.TargetDocument));
					writer.PendingParagraphs.Add(body.LastParagraph);
				}
				target = body.LastParagraph;
			}
		}
		string elementName = reader.jgd();
		if (elementName == null)
		{
			return false;
		}
		// Built once and stored in the static LookupTables.ahxq; the index order must match the
		// switch below.
		if (LookupTables.ahxq == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(18);
			dictionary.Add(BookmarkStart.b("", 5), 0);
			dictionary.Add(BookmarkStart.b("", 5), 1);
			dictionary.Add(BookmarkStart.b("", 5), 2);
			dictionary.Add(BookmarkStart.b("", 5), 3);
			dictionary.Add(BookmarkStart.b("", 5), 4);
			dictionary.Add(BookmarkStart.b("", 5), 5);
			dictionary.Add(BookmarkStart.b("", 5), 6);
			dictionary.Add(BookmarkStart.b("", 5), 7);
			dictionary.Add(BookmarkStart.b("", 5), 8);
			dictionary.Add(BookmarkStart.b("", 5), 9);
			dictionary.Add(BookmarkStart.b("", 5), 10);
			dictionary.Add(BookmarkStart.b("", 5), 11);
			dictionary.Add(BookmarkStart.b("", 5), 12);
			dictionary.Add(BookmarkStart.b("", 5), 13);
			dictionary.Add(BookmarkStart.b("", 5), 14);
			dictionary.Add(BookmarkStart.b("", 5), 15);
			dictionary.Add(BookmarkStart.b("", 5), 16);
			dictionary.Add(BookmarkStart.b("", 5), 17);
			LookupTables.ahxq = dictionary;
		}
		int index;
		if (!LookupTables.ahxq.TryGetValue(elementName, out index))
		{
			return false;
		}
		switch (index)
		{
		case 0:
			ShapeGroupWriter.WriteShapeGroup(writer, target, characterFormat);
			return true;
		case 1:
			// The result of ReadShapeContent is returned, so a wrong prefix reports the name as
			// not handled.
			return ReadShapeContent(writer, target);
		case 2:
			ShapeConverter.ApplyShapeFormatting(writer, target, characterFormat);
			return true;
		case 3:
			StyleApplier2.ApplyCharacterStyle(writer, target, characterFormat, style);
			return true;
		case 4:
			ShapeLineBuilder.InsertShape(writer, target, characterFormat);
			return true;
		case 5:
			ConnectorBuilder.InsertConnector(writer, target, characterFormat);
			return true;
		case 6:
			writer.IsEmbedded = true;
			ImageFormatter.adgk(writer, target, characterFormat);
			writer.IsEmbedded = false;
			return true;
		case 7:
		case 8:
			writer.IsEmbedded = true;
			ShapeInserter.InsertEllipseShape(writer, target, characterFormat);
			writer.IsEmbedded = false;
			return true;
		case 9:
		case 10:
		case 11:
		{
			writer.IsEmbedded = true;
			ParagraphBuilder builder = new ParagraphBuilder();
			// The builder's flag comes from whether the current name matches one name, which tells
			// the three names of cases 9 to 11 apart.
			builder.aeyv(reader.jgd() == BookmarkStart.b("", 5));
			builder.aeyv(writer, target, characterFormat);
			writer.IsEmbedded = false;
			return true;
		}
		case 12:
		{
			writer.IsEmbedded = true;
			TableBuilder tableBuilder = new TableBuilder();
			tableBuilder.aher(writer, target, characterFormat);
			writer.IsEmbedded = false;
			return true;
		}
		case 13:
			return false;
		case 14:
		case 15:
		case 16:
		case 17:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Stores the jgp value in attribute 897 when the name matches.
	/// </summary>
	internal bool ApplyFrameAttribute(ShapeAttributes attributes)
	{
		StreamContentReader reader = CurrentTokenizer;
		if (reader.jgd() == BookmarkStart.b("", 9))
		{
			attributes.SetAttr(897, reader.jgp());
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns false unless the jgc prefix matches. Otherwise it reads two attributes, publishes
	/// them on the writer while the child elements are formatted, and clears them afterwards.
	/// </summary>
	private static bool ReadShapeContent(DocumentWriter writer, DocumentObject owner)
	{
		string name = null;
		string text = null;
		StreamContentReader reader = writer.CurrentTokenizer;
		if (reader.jgc() != BookmarkStart.b("", 6))
		{
			return false;
		}
		// Both default to empty strings, so an element without these attributes still publishes
		// values rather than null.
		name = "";
		text = "";
		while (reader.jgo())
		{
			string attribute = reader.jgd();
			if (attribute == null)
			{
				continue;
			}
			if (attribute == BookmarkStart.b("", 6))
			{
				name = UnitConverter3.nse(reader.jgf());
			}
			else if (attribute == BookmarkStart.b("", 6))
			{
				text = reader.jgf();
			}
		}
		// ApplyShapeFormatting called in the loop below can read these values from the writer;
		// they are reset to null afterwards so later elements do not see them.
		writer.CurrentName = name;
		writer.PendingText = text;
		while (reader.jgl(BookmarkStart.b("", 6)))
		{
			// Matching children are formatted; any other child is passed over through jgl().
			if (reader.jgd() == BookmarkStart.b("", 6))
			{
				ShapeConverter.ApplyShapeFormatting(writer, owner, null);
			}
			else
			{
				reader.jgl();
			}
		}
		writer.CurrentName = null;
		writer.PendingText = null;
		return true;
	}

	/// <summary>
	/// Reads a space-separated viewBox of up to four integers, scales width or height to the frame
	/// aspect when allowed, and stores origin and size in attributes 4125 to 4128.
	/// </summary>
	internal static void ParseShapeCoordinates(DocumentWriter writer, string viewBox, bool allowScaleUp, bool allowScaleDown, ShapeAttributes attributes)
	{
		// The statics are reset first, so any early return leaves ScaleFactor 1.0 and both flags
		// false.
		IsScaledUp = false;
		IsScaledDown = false;
		ScaleFactor = 1.0;
		if (!StringHelper.nns(viewBox))
		{
			return;
		}
		string[] parts = viewBox.Trim().Split(' ');
		int[] values = new int[4];
		for (int i = 0; i < parts.Length && i < 4; i++)
		{
			// A value that ParseIntegerOrMin cannot parse comes back as int.MinValue and ends the
			// method before any attribute is written; missing parts stay 0.
			int value = ValueConverter2.ParseIntegerOrMin(parts[i]);
			if (value == int.MinValue)
			{
				return;
			}
			values[i] = value;
		}
		int width = values[2] - values[0];
		int height = values[3] - values[1];
		// These take the right and bottom coordinates as given, not the width and height computed
		// above.
		ImageWidth = values[2];
		ImageHeight = values[3];
		if (height > 0)
		{
			double aspect = (double)width / (double)height;
			double frameAspect = writer.FrameWidth / writer.FrameHeight;
			// For "0 0 500 1000" in a 200x100 frame, aspect is 0.5 and frame aspect is 2, so width
			// becomes 1000 and ScaleFactor is 2.
			if (allowScaleUp && aspect < frameAspect)
			{
				width = (int)((double)width * frameAspect);
				ScaleFactor = frameAspect;
				IsScaledUp = true;
			}
			// For "0 0 1000 500" in a 100x200 frame, aspect is 2 and frame aspect is 0.5, so
			// height becomes (int)(500 / 0.5) = 1000 and ScaleFactor is 0.5.
			if (allowScaleDown && aspect > frameAspect)
			{
				height = (int)((double)height / frameAspect);
				ScaleFactor = frameAspect;
				IsScaledDown = true;
			}
		}
		// When nsc accepts the pair, width and height are each replaced by their nsd result.
		if (UnitConverter3.nsc(width, height))
		{
			UnitConverter3.nse(width, height);
			width = UnitConverter3.nsd(width);
			height = UnitConverter3.nsd(height);
		}
		attributes.SetAttr(4125, values[0]);
		attributes.SetAttr(4126, values[1]);
		attributes.SetAttr(4127, width);
		attributes.SetAttr(4128, height);
	}

	internal static bool ApplyShapeBinding(DocumentWriter writer, WelriTec.Fields.ShapeObject shape)
	{
		StreamContentReader reader = writer.CurrentTokenizer;
		string name = reader.jgd();
		if (name == null)
		{
			return false;
		}
		// The first name passes a second jgd result to aezh; the second makes sure the shape has a
		// list style through EnsureListStyle.
		if (name == BookmarkStart.b("", 13))
		{
			ParagraphFormatter.aezh(writer, reader.jgd(), shape);
			return true;
		}
		if (name == BookmarkStart.b("", 13))
		{
			ListNumberingHelper.EnsureListStyle(writer, shape, null);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Each name stores its value through one of qrl or qrm and raises the flag through the other
	/// overload.
	/// </summary>
	private static bool ApplySpacing(StreamContentReader reader, RunSpacing spacing)
	{
		string name = reader.jgd();
		if (name == null)
		{
			return false;
		}
		if (name == BookmarkStart.b("", 15))
		{
			spacing.qrl(UnitConverter3.nss(reader.jgf()));
			spacing.qrm(true);
			return true;
		}
		if (name == BookmarkStart.b("", 15))
		{
			spacing.qrm(UnitConverter3.nss(reader.jgf()));
			spacing.qrl(true);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Setting Width also marks IsVisible, and setting Height marks IsLocked.
	/// </summary>
	private static bool ApplyMetrics(StreamContentReader reader, PageMetrics metrics)
	{
		string name = reader.jgd();
		if (name == null)
		{
			return false;
		}
		if (name == BookmarkStart.b("", 0))
		{
			metrics.Width = UnitConverter3.nss(reader.jgf());
			metrics.IsVisible = true;
			return true;
		}
		if (name == BookmarkStart.b("", 0))
		{
			metrics.Height = UnitConverter3.nss(reader.jgf());
			metrics.IsLocked = true;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Picks a count and an element accessor on the factory from the two flags, then gives each
	/// labeled element with a positive nps and no attribute 190 a size of its own.
	/// </summary>
	internal void ApplyNumberingState(bool primary, bool nested)
	{
		int count = factory.dfw();
		if (primary)
		{
			if (nested)
			{
				count = factory.dfv();
			}
		}
		else
		{
			count = factory.dfx();
		}
		for (int i = 0; i < count; i++)
		{
			BodyElement2 element;
			if (primary)
			{
				element = (nested ? factory.dfv(i) : factory.dfu(i));
			}
			else
			{
				element = factory.dfw(i);
			}
			LabeledBase labeled = element as LabeledBase;
			// Skipped when the element is not a LabeledBase, nps is zero or less, there is no npq,
			// or attribute 190 is already set.
			if (labeled == null || labeled.nps() <= 0.0 || labeled.npq() == null || labeled.npq().HasValue(190))
			{
				continue;
			}
			int fontSize = -1;
			string parentName = labeled.fgz();
			// Walks up the parent chain by name until a parent has attribute 190, a parent has an
			// empty dge, or the lookup returns null.
			while (true)
			{
				LabeledBase parent = (LabeledBase)factory.dfv(parentName, labeled.fgv());
				if (parent == null)
				{
					break;
				}
				if (parent.npq() != null && parent.npq().HasValue(190))
				{
					fontSize = (int)parent.npq().FontSize;
					parentName = null;
				}
				else
				{
					// Reaching this particular name ends the walk, since the next lookup gets a
					// null name.
					parentName = ((parentName == BookmarkStart.b("", 9)) ? null : parent.fgz());
				}
				if (!StringHelper.nns(parent.dge()) || fontSize != -1)
				{
					break;
				}
			}
			// With no size found in the chain, 20 is used.
			if (fontSize == -1)
			{
				fontSize = 20;
			}
			// Scales the found size by nps percent and rounds: a parent value of 24 with nps 150
			// gives 36, and the default 20 with nps 50 gives 10.
			labeled.npq().SetAttr(190, (float)MathUtil.RoundToInt((double)fontSize * labeled.nps() / 100.0));
		}
	}

	internal static void ApplyParagraphStyle(ParagraphBase paragraphItem, Style style)
	{
	}

	/// <summary>
	/// Scans the children of one named element and returns true at the first child whose name
	/// matches; other children are passed over through jgl().
	/// </summary>
	internal static bool HasFieldHeader(Stream stream)
	{
		StreamContentReader reader = new StreamContentReader(stream);
		while (reader.jgl(BookmarkStart.b("", 15)))
		{
			string name = reader.jgd();
			if (name == BookmarkStart.b("", 15))
			{
				return true;
			}
			reader.jgl();
		}
		return false;
	}

	/// <summary>
	/// Two-level scan: inside a matching child it looks for a matching grandchild and returns true
	/// on the first one found.
	/// </summary>
	internal static bool HasSectionMarker(Stream stream)
	{
		StreamContentReader reader = new StreamContentReader(stream);
		while (reader.jgl(BookmarkStart.b("", 6)))
		{
			if (reader.jgd() == BookmarkStart.b("", 6))
			{
				while (reader.jgl(BookmarkStart.b("", 6)))
				{
					if (reader.jgd() == BookmarkStart.b("", 6))
					{
						return true;
					}
					reader.jgl();
				}
			}
			else
			{
				reader.jgl();
			}
		}
		return false;
	}

	/// <summary>
	/// Only the first line is compared; an empty stream or an unmatched line gives Auto.
	/// StreamReader can buffer past that line, so the stream's position afterwards may be further
	/// along.
	/// </summary>
	internal static FileFormat DetectFileFormat(Stream stream)
	{
		StreamReader streamReader = new StreamReader(stream);
		string text = streamReader.ReadLine();
		if (text == null)
		{
			return FileFormat.Auto;
		}
		if (text == BookmarkStart.b("", 2))
		{
			return FileFormat.Odt;
		}
		if (text == BookmarkStart.b("", 2))
		{
			return FileFormat.Ott;
		}
		return FileFormat.Auto;
	}

	/// <summary>
	/// Targets in priority order: the last pending paragraph, then a non-Body owner, otherwise a
	/// new paragraph that is recorded as pending and added to the owner when one is given.
	/// </summary>
	internal void AppendShapeContent(DocumentObject owner, WelriTec.Fields.ShapeObject shape)
	{
		if (pendingParagraphs.Count > 0)
		{
			AppendShapeTarget(shape, (Paragraph)pendingParagraphs[pendingParagraphs.Count - 1]);
			return;
		}
		if (!(owner is Body) && owner != null)
		{
			AppendShapeTarget(shape, owner);
			return;
		}
		Paragraph paragraph = new Paragraph(document);
		AppendShapeTarget(shape, paragraph);
		pendingParagraphs.Add(paragraph);
		// With a null owner, the new paragraph exists only in pendingParagraphs.
		if (owner != null)
		{
			owner.aot((Paragraph)pendingParagraphs[pendingParagraphs.Count - 1]);
		}
	}

	/// <summary>
	/// Images add their ImageData, text boxes their InternerTextbox, and any other shape is added
	/// itself.
	/// </summary>
	internal void AppendShapeTarget(WelriTec.Fields.ShapeObject shape, DocumentObject target)
	{
		WelriTec.Documents.ShapeType shapeType = shape.ShapeType;
		if (shapeType == WelriTec.Documents.ShapeType.Image)
		{
			target.aot(shape.ImageData);
			return;
		}
		if (shapeType == WelriTec.Documents.ShapeType.TextBox)
		{
			target.aot(shape.InternerTextbox);
			return;
		}
		target.aot(shape);
	}
}
