/*
 * Reads a block of settings from a StreamDocumentReader into the document returned by
 * context.wwy(), then turns the collected ContentElement items into document defaults, paragraph
 * styles and character styles. SyncAllStyles drives the work: it offers each child name to
 * ApplyCharacterStyle first, then maps it through a name-to-index table to one of the Read methods
 * or to DocumentElementReader.ReadElement. ReadPositionInfo, ReadFrameProperties and
 * ReadTabProperties each fill a fresh object and pass it to context.wxb().dgz.
 * ProcessContentStyles then walks the items of context.wxb() by index and creates the styles.
 * Every name table is built on first use, stored in a static LookupTables field and reused on
 * later calls.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class StyleSynchronizer
{
	private StyleSynchronizer()
	{
	}

	/// <summary>
	/// Loops while reader.jht with the encoded name returns true. A name that ApplyCharacterStyle
	/// handles never reaches this method's own table, so a name present in both tables is always
	/// routed to ApplyCharacterStyle.
	/// </summary>
	internal static void SyncAllStyles(DocumentContext8 context)
	{
		int key = 7;
		StreamDocumentReader reader = context.wxa();
		while (reader.jht(BookmarkStart.b("჎푕풗", key)))
		{
			if (ApplyCharacterStyle(context, false))
			{
				continue;
			}
			// A null name and a name missing from the table both go to reader.jht() before the
			// loop condition is tested again.
			string name = reader.jhl();
			if (name == null)
			{
				reader.jht();
				continue;
			}
			if (LookupTables.ahxx == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 0);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 1);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 2);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 3);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 4);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 5);
				LookupTables.ahxx = dictionary;
			}
			int index;
			if (!LookupTables.ahxx.TryGetValue(name, out index))
			{
				reader.jht();
				continue;
			}
			switch (index)
			{
			case 0:
				DocumentElementReader.ReadElement(context, false);
				break;
			case 1:
				ReadNoteOptions(context);
				break;
			case 2:
				ReadTabProperties(context);
				break;
			case 3:
				ReadFrameProperties(context);
				break;
			case 4:
				ReadPositionInfo(context);
				break;
			case 5:
				ReadAttributes(context);
				break;
			default:
				reader.jht();
				break;
			}
		}
		// The wwv call runs only after the loop has ended, and ProcessContentStyles runs after it,
		// so style creation sees every item gathered by the readers above.
		context.wwv(true, false);
		ProcessContentStyles(context);
	}

	/// <summary>
	/// Installs a new ElementAttributes through context.wwv, then hands the string value of each
	/// recognised name to one setter on context.wxx(). Null and unrecognised names are skipped with
	/// no reader call.
	/// </summary>
	private static void ReadAttributes(DocumentContext8 context)
	{
		int key = 1;
		StreamDocumentReader reader = context.wxa();
		context.wwv(new ElementAttributes());
		while (reader.jhw())
		{
			string name = reader.jhl();
			if (name == null)
			{
				continue;
			}
			if (LookupTables.ahxy == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 0);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 1);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 2);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 3);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 4);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 5);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 6);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 7);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 8);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 9);
				LookupTables.ahxy = dictionary;
			}
			int index;
			if (!LookupTables.ahxy.TryGetValue(name, out index))
			{
				continue;
			}
			switch (index)
			{
			case 0:
				context.wxx().ahfe(reader.jhn());
				break;
			case 1:
				context.wxx().ahfg(reader.jhn());
				break;
			case 2:
				context.wxx().ahff(reader.jhn());
				break;
			case 3:
				context.wxx().ahfj(reader.jhn());
				break;
			case 4:
				context.wxx().ahfk(reader.jhn());
				break;
			case 5:
				context.wxx().ahfh(reader.jhn());
				break;
			case 6:
				context.wxx().ahfl(reader.jhn());
				break;
			case 7:
				context.wxx().ahfm(reader.jhn());
				break;
			case 8:
				context.wxx().ahfd(reader.jhn());
				break;
			case 9:
				context.wxx().ahfi(reader.jhn());
				break;
			}
		}
	}

	/// <summary>
	/// DocumentContext8.wwv gets the first chance to consume each child for the PositionInfo. When
	/// it returns true, the table lookup is skipped for that child.
	/// </summary>
	private static void ReadPositionInfo(DocumentContext8 context)
	{
		int key = 8;
		StreamDocumentReader reader = context.wxa();
		PositionInfo position = new PositionInfo();
		while (reader.jhw())
		{
			if (DocumentContext8.wwv(reader, (CaptionInfo)position))
			{
				continue;
			}
			string name = reader.jhl();
			if (name == null)
			{
				continue;
			}
			if (LookupTables.ahxz == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 0);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 1);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 2);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 3);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 4);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 5);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 6);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 7);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 8);
				LookupTables.ahxz = dictionary;
			}
			int index;
			if (!LookupTables.ahxz.TryGetValue(name, out index))
			{
				continue;
			}
			switch (index)
			{
			case 0:
				position.abtm(reader.jhn());
				break;
			case 1:
				position.abto(reader.jhn());
				break;
			case 2:
				position.abtq(reader.jhn());
				break;
			case 3:
				position.abtr(reader.jhn());
				break;
			case 4:
				position.abts(reader.jhn());
				break;
			case 5:
				position.abtn(reader.jhn());
				break;
			case 6:
				position.abtt(reader.jhn());
				break;
			case 7:
				position.abtp(reader.jhn());
				break;
			case 8:
				position.abtl(reader.jhn());
				break;
			}
		}
		// The object is passed on only after the loop has ended, so it carries every value that
		// was read.
		context.wxb().dgz((CaptionInfo)position, false, false);
	}

	/// <summary>
	/// Returns true when the current name maps to an index from 0 to 9, which tells SyncAllStyles
	/// the child has been handled. Indices 3 and 4 share LocaleFormatter, and indices 5 to 9 return
	/// true with no action, so those children are absorbed silently. A null or unknown name returns
	/// false and leaves the child to the caller. The flag argument is passed straight through to
	/// the readers it calls.
	/// </summary>
	internal static bool ApplyCharacterStyle(DocumentContext8 context, bool flag)
	{
		int key = 2;
		StreamDocumentReader reader = context.wxa();
		string name = reader.jhl();
		if (name == null)
		{
			return false;
		}
		if (LookupTables.ahya == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
			dictionary.Add(BookmarkStart.b("჎푕풗", key), 0);
			dictionary.Add(BookmarkStart.b("჎푕풗", key), 1);
			dictionary.Add(BookmarkStart.b("჎푕풗", key), 2);
			dictionary.Add(BookmarkStart.b("჎푕풗", key), 3);
			dictionary.Add(BookmarkStart.b("჎푕풗", key), 4);
			dictionary.Add(BookmarkStart.b("჎푕풗", key), 5);
			dictionary.Add(BookmarkStart.b("჎푕풗", key), 6);
			dictionary.Add(BookmarkStart.b("჎푕풗", key), 7);
			dictionary.Add(BookmarkStart.b("჎푕풗", key), 8);
			dictionary.Add(BookmarkStart.b("჎푕풗", key), 9);
			LookupTables.ahya = dictionary;
		}
		int index;
		if (!LookupTables.ahya.TryGetValue(name, out index))
		{
			return false;
		}
		switch (index)
		{
		case 0:
			DocumentElementReader.ReadElement(context, flag);
			return true;
		case 1:
			ListStyleImporter2.ApplyLevelCharacterFormats(context, flag);
			return true;
		case 2:
			ListStyleImporter2.ImportListStyle(context);
			return true;
		case 3:
		case 4:
			LocaleFormatter.ApplyLocaleFormat(context, flag);
			return true;
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Works like ReadPositionInfo but uses an if-else chain of string comparisons instead of a
	/// shared table. Each name sets one property from reader.jhn().
	/// </summary>
	private static void ReadFrameProperties(DocumentContext8 context)
	{
		int key = 15;
		StreamDocumentReader reader = context.wxa();
		FramePropertyBuilder frame = new FramePropertyBuilder();
		while (reader.jhw())
		{
			if (DocumentContext8.wwv(reader, (CaptionInfo)frame))
			{
				continue;
			}
			string name = reader.jhl();
			if (name == null)
			{
				continue;
			}
			if (name == BookmarkStart.b("჎푕풗", key))
			{
				frame.ull(reader.jhn());
			}
			else if (name == BookmarkStart.b("჎푕풗", key))
			{
				frame.ulm(reader.jhn());
			}
			else if (name == BookmarkStart.b("჎푕풗", key))
			{
				frame.ulo(reader.jhn());
			}
			else if (name == BookmarkStart.b("჎푕풗", key))
			{
				frame.uln(reader.jhn());
			}
			else if (name == BookmarkStart.b("჎푕풗", key))
			{
				frame.ulp(reader.jhn());
			}
			else if (name == BookmarkStart.b("჎푕풗", key))
			{
				frame.ulk(reader.jhn());
			}
		}
		context.wxb().dgz((CaptionInfo)frame, false, false);
	}

	/// <summary>
	/// Same pattern as ReadFrameProperties, with two recognised names setting properties on a
	/// TabPropertyBuilder.
	/// </summary>
	private static void ReadTabProperties(DocumentContext8 context)
	{
		int key = 6;
		StreamDocumentReader reader = context.wxa();
		TabPropertyBuilder tab = new TabPropertyBuilder();
		while (reader.jhw())
		{
			if (DocumentContext8.wwv(reader, (CaptionInfo)tab))
			{
				continue;
			}
			string name = reader.jhl();
			if (name == null)
			{
				continue;
			}
			if (name == BookmarkStart.b("჎푕풗", key))
			{
				tab.abtb(reader.jhn());
			}
			else if (name == BookmarkStart.b("჎푕풗", key))
			{
				tab.abta(reader.jhn());
			}
		}
		context.wxb().dgz((CaptionInfo)tab, false, false);
	}

	/// <summary>
	/// An empty or missing attribute returns before any options change. A value equal to the
	/// encoded constant selects EndnoteOptions, and any other non-empty value selects
	/// FootnoteOptions.
	/// </summary>
	private static void ReadNoteOptions(DocumentContext8 context)
	{
		int key = 4;
		StreamDocumentReader reader = context.wxa();
		string noteType = reader.jhm(BookmarkStart.b("჎푕풗", key), "");
		if (noteType == "")
		{
			return;
		}
		bool isEndnote = noteType == BookmarkStart.b("჎푕풗", key);
		FootEndnoteOptions options;
		if (isEndnote)
		{
			options = context.wwy().EndnoteOptions;
		}
		else
		{
			options = context.wwy().FootnoteOptions;
		}
		// The format and the count are reset before the children are read, so values left from an
		// earlier call do not survive when a child is absent.
		options.azt(FootnoteNumberFormat.None);
		options.azs(0);
		reader.jhv();
		while (reader.jhw())
		{
			string name = reader.jhl();
			if (name == null)
			{
				continue;
			}
			if (LookupTables.ahyb == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 0);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 1);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 2);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 3);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 4);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 5);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 6);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 7);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 8);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 9);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 10);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 11);
				dictionary.Add(BookmarkStart.b("჎푕풗", key), 12);
				LookupTables.ahyb = dictionary;
			}
			int index;
			if (!LookupTables.ahyb.TryGetValue(name, out index))
			{
				continue;
			}
			// Table entries 6 to 12 are found by the lookup but match no case, so they change
			// nothing.
			switch (index)
			{
			case 0:
				ImportNoteCharacterStyle(context, reader.jhn(), isEndnote, false);
				break;
			case 1:
				ImportNoteCharacterStyle(context, reader.jhn(), isEndnote, true);
				break;
			case 2:
				// The read number is stored plus one. For example, a value of 0 becomes 1 and a
				// value of 4 becomes 5.
				options.azs(reader.jho() + 1);
				break;
			// Cases 3, 4 and 5 all set the same format through different converters, so if several
			// appear, the last one read wins.
			case 3:
				options.azt(DocEnumConverter2.zwq(reader.jhn()));
				break;
			case 4:
				options.azt(DocEnumConverter2.ParseFootnoteNumberFormat(reader.jhn()));
				break;
			case 5:
				options.azt(DocEnumConverter2.zwn(reader.jhn()));
				break;
			}
		}
	}

	/// <summary>
	/// Does nothing for a null or empty name. Otherwise it builds an item through
	/// context.wxb().dgz, creates a character style through Style.ixc, names it after the item's
	/// Title and copies any character format into style.RunPr.
	/// </summary>
	private static void ImportNoteCharacterStyle(DocumentContext8 context, string styleName, bool isEndnote, bool isReference)
	{
		if (!Utilities.IsNonEmptyString(styleName))
		{
			return;
		}
		FormattedText text = (FormattedText)context.wxb().dgz(UnitConverter3.nvd(styleName), (string)null, false, false);
		Style style = (Style)Style.ixc(StyleType.CharacterStyle, context.wwy());
		style.Name = text.Title;
		if (text.CharFormat() != null)
		{
			text.CharFormat().dcn((FormatBase)style.RunPr);
		}
	}

	/// <summary>
	/// Only ContentElement items are considered. The fib() value selects the paragraph path or the
	/// character path. A character style is created only when the title is empty or Styles.cjx
	/// cannot find it by title.
	/// </summary>
	private static void ProcessContentStyles(DocumentContext8 context)
	{
		int key = 8;
		for (int i = 0; i < context.wxb().dha(); i++)
		{
			CaptionInfo item = context.wxb().dgy(i);
			if (!(item is ContentElement))
			{
				continue;
			}
			ContentElement element = item as ContentElement;
			if (element.fib() == BookmarkStart.b("჎푕풗", key))
			{
				ImportParagraphStyle(context, element);
			}
			if (element.fib() == BookmarkStart.b("჎푕풗", key))
			{
				if (!Utilities.IsNonEmptyString(element.Title) || context.wwy().Styles.cjx(element.Title, false) == null)
				{
					ImportCharacterStyle(context, element);
				}
			}
		}
		umd(context);
	}

	/// <summary>
	/// Returns without creating a style when a list holder references the title or when the title
	/// is empty. The list check runs first.
	/// </summary>
	private static void ImportCharacterStyle(DocumentContext8 context, ContentElement element)
	{
		if (IsUsedByListStyle(context, element))
		{
			return;
		}
		FormattedText text = (FormattedText)element;
		if (!Utilities.IsNonEmptyString(element.Title))
		{
			return;
		}
		Style style = CreateStyle(StyleType.CharacterStyle, element.Title.ToString(), (DocumentObject)context.wwy());
		if (text.CharFormat() != null)
		{
			text.CharFormat().dcn((FormatBase)style.RunPr);
		}
		context.wwy().Styles.cjx(style, (string[])null);
	}

	/// <summary>
	/// Linear scan over every item on each call. Because ProcessContentStyles also scans all items,
	/// n items can cost about n squared checks.
	/// </summary>
	private static bool IsUsedByListStyle(DocumentContext8 context, ContentElement element)
	{
		for (int i = 0; i < context.wxb().dha(); i++)
		{
			CaptionInfo item = context.wxb().dgy(i);
			if (item is ListStyleHolder && (item as ListStyleHolder).ulw().Contains(element.Title))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Any type other than ParagraphStyle produces a CharacterStyle2. The document must really be a
	/// Document, or the casts throw. ahgu receives the alias-resolved name, while iww receives the
	/// name as given.
	/// </summary>
	private static Style CreateStyle(StyleType styleType, string name, DocumentObject document)
	{
		Style style;
		if (styleType == StyleType.ParagraphStyle)
		{
			style = new ParagraphStyle((IDocument)(Document)document, false);
		}
		else
		{
			style = new CharacterStyle2((Document)document);
		}
		string alias = DocEnumConverter2.ResolveAlias(name);
		StyleCollectionHelper.ahgu(alias, ((Document)document).Styles, false, style);
		style.iww(name);
		return style;
	}

	/// <summary>
	/// An element with an empty title replaces the document's default character and paragraph
	/// formats instead of creating a style. Fresh format objects are created first, so earlier
	/// defaults are not merged in.
	/// </summary>
	private static void ImportParagraphStyle(DocumentContext8 context, ContentElement element)
	{
		int key = 5;
		if (!Utilities.IsNonEmptyString(element.Title))
		{
			FormattedTextRun defaults = (FormattedTextRun)element;
			if (defaults.CharFormat() != null)
			{
				context.wwy().DefCharFormat = new CharacterFormat((IDocument)context.wwy());
				defaults.CharFormat().dcn((FormatBase)context.wwy().DefCharFormat);
			}
			if (defaults.ParaFormat() != null)
			{
				context.wwy().DefParaFormat = new ParagraphFormat((IDocument)context.wwy());
				defaults.ParaFormat().dcn((FormatBase)context.wwy().DefParaFormat);
			}
			return;
		}
		string styleName = DocEnumConverter2.ResolveAlias(element.Title);
		// Returns early when a style with the alias-resolved name already exists, so each name is
		// added only once, including when it is reached again as a base style.
		if (context.wwy().Styles.FindByName(styleName) != null)
		{
			return;
		}
		Style style = CreateStyle(StyleType.ParagraphStyle, element.Title, (DocumentObject)context.wwy());
		FormattedTextRun run = (FormattedTextRun)element;
		if (run.CharFormat() != null)
		{
			run.CharFormat().CopyPropertiesTo(style.RunPr);
		}
		// Paragraph properties are copied only when the new style has a ParaPr.
		if (run.ParaFormat() != null && style.ParaPr != null)
		{
			run.ParaFormat().CopyPropertiesTo(style.ParaPr);
		}
		// -1 means no offset. Any other value is cast to byte, so only its low eight bits are
		// kept; for example, 300 is stored as 44.
		if (run.Offset() != -1)
		{
			style.ParaPr.SetAttr(1280, (byte)run.Offset());
		}
		// A zero StyleIdentifier makes this style the document's default paragraph style. It is
		// marked QuickFormat and given the fixed encoded name and id before it is added.
		if ((int)style.StyleIdentifier != 0)
		{
			context.wwy().Styles.cjx(style, (string[])null);
		}
		else
		{
			style.QuickFormat = true;
			context.wwy().Styles.DefaultParaStyle = style as ParagraphStyle;
			style.Name = BookmarkStart.b("჎푕풗", key);
			style.StyleId = BookmarkStart.b("჎푕풗", key);
			context.wwy().Styles.cjx(style, (string[])null);
		}
		if (element.fif() == null)
		{
			return;
		}
		string baseStyleName = element.fif();
		// Looks up the base element by its name, imports it recursively and only then links the
		// base name. This way the base has been processed, or found already present, before
		// ApplyBaseStyle runs.
		ContentElement baseElement = (ContentElement)context.wxb().dgz(element.fif(), BookmarkStart.b("჎푕풗", key), context.wxh(), false);
		ImportParagraphStyle(context, baseElement);
		style.ApplyBaseStyle(baseStyleName);
	}
}
