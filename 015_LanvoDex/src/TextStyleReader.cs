/// <summary>
/// Parses a text-formatting XML subtree through XmlElementReader into chart model objects. Read is
/// the entry point: it checks the current element name, creates a ChartDataModel, and sends its
/// children to ApplyTextRun or to the lazily created RunProperties reader. ApplyTextRun fans out to
/// ReadRunProperties, ApplyTextParagraph and ApplyTextStyle, which in turn reach
/// ReadParagraphProperties and ReadCharacterProperties, so many element kinds share those two
/// readers. Several methods first consume values while HasMoreAttributes is true, then walk
/// children while TryMoveToAttribute succeeds, and skip any name they do not recognise.
/// Name-to-index lookups use dictionaries on GlyphNameMaps that are filled on first use and reused
/// by every later call.
/// </summary>
internal class TextStyleReader : ChartElementReaderBase, ITextContainer
{
	/// <summary>
	/// Cached by TextBody(). It is created on the first request from the current Context() and
	/// reused afterwards.
	/// </summary>
	private IFontResolver textBody;

	/// <summary>
	/// Cached by ParagraphProperties(). It starts null and is created on demand, so a reader that
	/// never meets a fill child never builds one.
	/// </summary>
	private IElementResolver paragraphProperties;

	/// <summary>
	/// Cached by ShapeProperties(). It is filled lazily in the same way as the other sub-reader
	/// fields.
	/// </summary>
	private GridlinesReader shapeProperties;

	/// <summary>
	/// Holds the model built by the latest Read call. A successful Read replaces it, but the early
	/// null return leaves the previous value in place.
	/// </summary>
	private ChartDataModel data;

	/// <summary>
	/// Cached by RunProperties() and replaceable through SetRunProperties. Read uses it for one
	/// child kind.
	/// </summary>
	private DataTableReader runProperties;

	/// <summary>
	/// Only passes the context to the base class. All sub-readers are built later on demand, so
	/// construction does no parsing.
	/// </summary>
	public TextStyleReader(ReaderContext context)
		: base(context)
	{
	}

	/// <summary>
	/// Returns the cached run-properties reader, building a DataTableModel from Context() on the
	/// first call. After SetRunProperties the supplied instance is returned instead, and setting
	/// null makes the next call build a fresh one.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public DataTableReader RunProperties()
	{
		if (runProperties == null)
		{
			runProperties = new DataTableModel(Context());
		}
		return runProperties;
	}

	/// <summary>
	/// Replaces the reader that Read uses for the reference child. No check is made on value, and a
	/// null value is rebuilt lazily on the next RunProperties() call.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void SetRunProperties(DataTableReader value)
	{
		runProperties = value;
	}

	/// <summary>
	/// Builds an AxisModel2 on the first call and reuses it. ReadCharacterProperties calls its Read
	/// for six different child kinds, each of which sets the fill.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public IElementResolver ParagraphProperties()
	{
		if (paragraphProperties == null)
		{
			paragraphProperties = new AxisModel2(Context());
		}
		return paragraphProperties;
	}

	/// <summary>
	/// Builds a GridlinesModel on the first call and reuses it. ReadCharacterProperties stores the
	/// result of its Read as the line setting.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public GridlinesReader ShapeProperties()
	{
		if (shapeProperties == null)
		{
			shapeProperties = new GridlinesModel(Context());
		}
		return shapeProperties;
	}

	/// <summary>
	/// Builds a TextBodyBuilder on the first call and reuses it. ReadCharacterProperties calls
	/// ResolveFallbackFont on it once for each nested child of one child kind.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public IFontResolver TextBody()
	{
		if (textBody == null)
		{
			textBody = new TextBodyBuilder(Context());
		}
		return textBody;
	}

	/// <summary>
	/// Returns null, without touching any children, when the current element's local name differs
	/// from the expected name. Otherwise it builds a new ChartDataModel, stores it in data, and
	/// fills it from children until TryMoveToAttribute stops succeeding.
	/// </summary>
	public ChartDataModel Read(XmlElementReader reader)
	{
		// BeginRead receives the reader before any other access. After the name check, the loop
		// reads through the Reader property rather than the parameter.
		BeginRead(reader);
		if (reader.LocalName() != LanvoDex.Actions.PdfNamedAction.b("", 0))
		{
			return null;
		}
		// A fresh model is created on each call, so objects returned by earlier calls are not
		// changed by this one.
		data = new ChartDataModel();
		// Each pass handles one child. A null name or a name that matches no branch is passed to
		// SkipUnknown and nothing is stored for it.
		while (Reader.TryMoveToAttribute(LanvoDex.Actions.PdfNamedAction.b("", 0)))
		{
			string text = reader.LocalName();
			if (text == null)
			{
				SkipUnknown();
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 0))
			{
				// The rich-text container from data.RichText() is the target. The same loop name
				// is passed on to bound ApplyTextRun's own child walk.
				ApplyTextRun(Reader, data.RichText(), LanvoDex.Actions.PdfNamedAction.b("", 0));
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 0))
			{
				// This child only flags the model as having a value. Its content is not read here.
				data.SetHasValue(true);
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 0))
			{
				// The reference comes from the RunProperties reader, so a reader installed with
				// SetRunProperties takes effect at this point.
				data.SetReference(RunProperties().Read(Reader));
			}
			else
			{
				SkipUnknown();
			}
		}
		return data;
	}

	/// <summary>
	/// Walks the children of the current element until TryMoveToAttribute(elementName) fails,
	/// routing each recognised child to one of three readers that write into items. The caller
	/// supplies elementName, which decides where this walk stops.
	/// </summary>
	internal void ApplyTextRun(XmlElementReader reader, ItemSourceFactory items, string elementName)
	{
		BeginRead(reader);
		while (Reader.TryMoveToAttribute(elementName))
		{
			string text = Reader.LocalName();
			if (text == null)
			{
				SkipUnknown();
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 19))
			{
				// Each matching child yields a new SourceItem from ReadRunProperties, and
				// AddParagraph appends it. Repeated children therefore give repeated entries, in
				// document order.
				items.AddParagraph(ReadRunProperties(Reader));
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 19))
			{
				// Body settings are written into the existing object returned by
				// items.BodyProperties(); no new object is created.
				ApplyTextParagraph(Reader, items.BodyProperties());
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 19))
			{
				// List-style levels are written into items.ListStyle() by ApplyTextStyle.
				ApplyTextStyle(Reader, items.ListStyle());
			}
			else
			{
				SkipUnknown();
			}
		}
	}

	/// <summary>
	/// Reads in two phases. While HasMoreAttributes is true, each name is mapped through
	/// CharCodeMap67 to an index from 0 to 18 and applied to paragraph by one setter. The child
	/// walk then looks names up in CharCodeMap68, where every known child is consumed with
	/// IgnoreElement. A null name, or a name missing from a map, is skipped, so unknown input does
	/// not end either loop early.
	/// </summary>
	internal void ApplyTextParagraph(XmlElementReader reader, ParagraphWriter paragraph)
	{
		BeginRead(reader);
		while (Reader.HasMoreAttributes())
		{
			string text = Reader.LocalName();
			if (text == null)
			{
				SkipUnsupported();
				continue;
			}
			// The map is built once, on the first value seen by any instance, and kept on
			// GlyphNameMaps for all later calls. Its capacity of 19 equals its entry count.
			if (GlyphNameMaps.CharCodeMap67 == null)
			{
				GlyphNameMaps.CharCodeMap67 = new System.Collections.Generic.Dictionary<string, int>(19)
				{
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 0 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 1 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 2 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 3 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 4 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 5 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 6 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 7 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 8 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 9 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 10 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 11 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 12 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 13 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 14 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 15 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 16 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 17 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 18 }
				};
			}
			int index;
			// A name absent from the map is skipped with SkipUnsupported rather than treated as an
			// error.
			if (!GlyphNameMaps.CharCodeMap67.TryGetValue(text, out index))
			{
				SkipUnsupported();
				continue;
			}
			// The index is the dictionary value, so changing a value in the map changes which
			// setter receives the input. For example, a name mapped to 3 sets the left inset.
			switch (index)
			{
			case 0:
				paragraph.SetAnchor(ReadAnchoring());
				break;
			case 1:
				paragraph.SetAnchorCentered(Reader.IsNamedValue());
				break;
			case 2:
				// The four inset cases each set one side of the object returned by
				// paragraph.Insets(), using an integer value.
				paragraph.Insets().SetBottom(Reader.IntValue());
				break;
			case 3:
				paragraph.Insets().SetLeft(Reader.IntValue());
				break;
			case 4:
				paragraph.Insets().SetRight(Reader.IntValue());
				break;
			case 5:
				paragraph.Insets().SetTop(Reader.IntValue());
				break;
			case 6:
				paragraph.SetCompatibleLineSpacing(Reader.IsNamedValue());
				break;
			case 7:
				paragraph.SetForceAntiAlias(Reader.IsNamedValue());
				break;
			case 8:
				// Rotation is read as a double and wrapped in NumericValue, while the other
				// numeric cases here use IntValue directly.
				paragraph.SetRotation(new NumericValue(Reader.DoubleValue()));
				break;
			case 9:
				paragraph.SetColumnSpacing(Reader.IntValue());
				break;
			case 10:
				// Column order is a two-way choice: IsNamedValue true gives RightToLeft, and false
				// gives LeftToRight.
				paragraph.SetColumnOrder(Reader.IsNamedValue() ? LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextColumnOrder.RightToLeft : LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextColumnOrder.LeftToRight);
				break;
			case 11:
				paragraph.SetColumnCount(Reader.IntValue());
				break;
			case 12:
				paragraph.SetFromWordArt(Reader.IsNamedValue());
				break;
			case 13:
				paragraph.SetSpaceFirstLastParagraph(Reader.IsNamedValue());
				break;
			case 14:
				paragraph.SetHorizontalOverflow(ReadHorizontalOverflow());
				break;
			case 15:
				paragraph.SetUpright(Reader.IsNamedValue());
				break;
			case 16:
				paragraph.SetVerticalType(ReadVerticalType());
				break;
			case 17:
				paragraph.SetVerticalOverflow(ReadVerticalOverflow());
				break;
			case 18:
				paragraph.SetWrapping(ReadWrapping());
				break;
			// Only reached for a map value that has no case. Such a value is skipped like an
			// unknown name.
			default:
				SkipUnsupported();
				break;
			}
		}
		// Second phase, over the paragraph element's children. None of the eight known kinds is
		// given paragraph, so they change nothing on it. Known and unknown names differ only in
		// using IgnoreElement rather than SkipUnknown.
		while (Reader.TryMoveToAttribute(LanvoDex.Actions.PdfNamedAction.b("", 12)))
		{
			string text2 = Reader.LocalName();
			if (text2 == null)
			{
				SkipUnknown();
				continue;
			}
			// Built once on first use and shared by later calls. Its capacity of 8 equals its
			// entry count.
			if (GlyphNameMaps.CharCodeMap68 == null)
			{
				GlyphNameMaps.CharCodeMap68 = new System.Collections.Generic.Dictionary<string, int>(8)
				{
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 0 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 1 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 2 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 3 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 4 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 5 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 6 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 12), 7 }
				};
			}
			int childIndex;
			if (!GlyphNameMaps.CharCodeMap68.TryGetValue(text2, out childIndex))
			{
				SkipUnknown();
				continue;
			}
			switch (childIndex)
			{
			case 0:
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
				IgnoreElement();
				break;
			default:
				SkipUnknown();
				break;
			}
		}
	}

	/// <summary>
	/// Maps the current text value to a wrapping type. Null and any unmatched text both give
	/// Square, so only the first comparison yields None.
	/// </summary>
	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextWrappingType ReadWrapping()
	{
		string text = Reader.TextValue();
		if (text != null)
		{
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 5))
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextWrappingType.None;
			}
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 5))
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextWrappingType.Square;
			}
		}
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextWrappingType.Square;
	}

	/// <summary>
	/// Comparisons are tried in order and the first equal one wins. Null or unmatched text falls
	/// back to Overflow, the same result as the first match.
	/// </summary>
	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalOverflowType ReadVerticalOverflow()
	{
		string text = Reader.TextValue();
		if (text != null)
		{
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalOverflowType.Overflow;
			}
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalOverflowType.Clip;
			}
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalOverflowType.Ellipsis;
			}
		}
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalOverflowType.Overflow;
	}

	/// <summary>
	/// Uses CharCodeMap69 (seven entries) to choose among seven vertical types. Null text, unknown
	/// text and an index without a case all return Horizontal, the same as index 0.
	/// </summary>
	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType ReadVerticalType()
	{
		string text = Reader.TextValue();
		if (text == null)
		{
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Horizontal;
		}
		// Filled once on first use and reused by later calls.
		if (GlyphNameMaps.CharCodeMap69 == null)
		{
			GlyphNameMaps.CharCodeMap69 = new System.Collections.Generic.Dictionary<string, int>(7)
			{
				{ LanvoDex.Actions.PdfNamedAction.b("", 11), 0 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 11), 1 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 11), 2 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 11), 3 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 11), 4 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 11), 5 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 11), 6 }
			};
		}
		int num;
		if (!GlyphNameMaps.CharCodeMap69.TryGetValue(text, out num))
		{
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Horizontal;
		}
		switch (num)
		{
		case 0:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Horizontal;
		case 1:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Vertical;
		case 2:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Vertical270;
		case 3:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.WordArtVertical;
		case 4:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.EastAsianVertical;
		case 5:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.MongolianVertical;
		case 6:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.WordArtVerticalRightToLeft;
		default:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Horizontal;
		}
	}

	/// <summary>
	/// Null or unmatched text gives Overflow, the same result as the first comparison.
	/// </summary>
	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextHorizontalOverflowType ReadHorizontalOverflow()
	{
		string text = Reader.TextValue();
		if (text != null)
		{
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 6))
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextHorizontalOverflowType.Overflow;
			}
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 6))
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextHorizontalOverflowType.Clip;
			}
		}
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextHorizontalOverflowType.Overflow;
	}

	/// <summary>
	/// Five comparisons are tried in order and the first equal one wins. Null or no match gives
	/// Top, the same result as the first comparison.
	/// </summary>
	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType ReadAnchoring()
	{
		string text = Reader.TextValue();
		if (text != null)
		{
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 15))
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Top;
			}
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 15))
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Center;
			}
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 15))
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Bottom;
			}
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 15))
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Justified;
			}
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 15))
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Distributed;
			}
		}
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Top;
	}

	/// <summary>
	/// Walks the children of a list-style element. CharCodeMap70 maps each name to an index from 0
	/// to 9: index 0 fills style.DefaultLevel(), and index n fills Level n, so index 4 writes into
	/// style.Level4(). ReadParagraphProperties does the filling and starts from the current Reader
	/// position. Null and unknown names use Reader.SkipElement here, not SkipUnknown as in the
	/// sibling methods.
	/// </summary>
	internal void ApplyTextStyle(XmlElementReader reader, TextStyleWriter style)
	{
		BeginRead(reader);
		while (Reader.TryMoveToAttribute(LanvoDex.Actions.PdfNamedAction.b("", 1)))
		{
			string text = Reader.LocalName();
			if (text == null)
			{
				Reader.SkipElement();
				continue;
			}
			// Built once on first use and kept on GlyphNameMaps. Its capacity of 10 equals its
			// entry count.
			if (GlyphNameMaps.CharCodeMap70 == null)
			{
				GlyphNameMaps.CharCodeMap70 = new System.Collections.Generic.Dictionary<string, int>(10)
				{
					{ LanvoDex.Actions.PdfNamedAction.b("", 1), 0 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 1), 1 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 1), 2 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 1), 3 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 1), 4 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 1), 5 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 1), 6 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 1), 7 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 1), 8 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 1), 9 }
				};
			}
			int level;
			if (!GlyphNameMaps.CharCodeMap70.TryGetValue(text, out level))
			{
				Reader.SkipElement();
				continue;
			}
			switch (level)
			{
			case 0:
				ReadParagraphProperties(style.DefaultLevel());
				break;
			case 1:
				ReadParagraphProperties(style.Level1());
				break;
			case 2:
				ReadParagraphProperties(style.Level2());
				break;
			case 3:
				ReadParagraphProperties(style.Level3());
				break;
			case 4:
				ReadParagraphProperties(style.Level4());
				break;
			case 5:
				ReadParagraphProperties(style.Level5());
				break;
			case 6:
				ReadParagraphProperties(style.Level6());
				break;
			case 7:
				ReadParagraphProperties(style.Level7());
				break;
			case 8:
				ReadParagraphProperties(style.Level8());
				break;
			case 9:
				ReadParagraphProperties(style.Level9());
				break;
			default:
				Reader.SkipElement();
				break;
			}
		}
	}

	/// <summary>
	/// Builds one SourceItem from the children of the current element. Four child kinds each create
	/// a new object that AddItem appends, so the item's list follows document order. One kind fills
	/// the item's paragraph properties in place, and one is ignored. Null or unknown names go to
	/// SkipUnknown.
	/// </summary>
	internal SourceItem ReadRunProperties(XmlElementReader reader)
	{
		BeginRead(reader);
		SourceItem item = new SourceItem();
		while (Reader.TryMoveToAttribute(LanvoDex.Actions.PdfNamedAction.b("", 13)))
		{
			string text = Reader.LocalName();
			if (text == null)
			{
				SkipUnknown();
				continue;
			}
			// Filled once on first use and shared by later calls. Its capacity of 6 equals its
			// entry count.
			if (GlyphNameMaps.CharCodeMap71 == null)
			{
				GlyphNameMaps.CharCodeMap71 = new System.Collections.Generic.Dictionary<string, int>(6)
				{
					{ LanvoDex.Actions.PdfNamedAction.b("", 13), 0 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 13), 1 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 13), 2 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 13), 3 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 13), 4 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 13), 5 }
				};
			}
			int index;
			if (!GlyphNameMaps.CharCodeMap71.TryGetValue(text, out index))
			{
				SkipUnknown();
				continue;
			}
			switch (index)
			{
			case 0:
				item.AddItem(ReadDocument());
				break;
			case 1:
				item.AddItem(ReadSpacingParagraph());
				break;
			case 2:
				item.AddItem(ReadBulletData());
				break;
			case 3:
				item.AddItem(ReadNoBullet());
				break;
			case 4:
				// Unlike the other cases, this adds nothing to the item list. The values are
				// written into the object returned by item.ParagraphProperties().
				ReadParagraphProperties(item.ParagraphProperties());
				break;
			case 5:
				IgnoreElement();
				break;
			default:
				SkipUnknown();
				break;
			}
		}
		return item;
	}

	/// <summary>
	/// Creates an empty NoBulletData and consumes the element without reading any of its values or
	/// children.
	/// </summary>
	private NoBulletData ReadNoBullet()
	{
		NoBulletData result = new NoBulletData();
		IgnoreElement();
		return result;
	}

	/// <summary>
	/// Does not call BeginRead, so it works on whatever element Reader is on when ReadRunProperties
	/// dispatches here. Text children are appended to the existing text, and a null starting text
	/// concatenates as empty. For example, "ab" then "c" gives "abc". A properties child fills
	/// run.CharacterProperties().
	/// </summary>
	private BulletDataObject ReadBulletData()
	{
		BulletDataObject run = new BulletDataObject();
		while (Reader.TryMoveToAttribute(LanvoDex.Actions.PdfNamedAction.b("", 19)))
		{
			string text = Reader.LocalName();
			if (text == null)
			{
				SkipUnknown();
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 19))
			{
				run.SetText(run.GetText() + Reader.ReadContentString());
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 19))
			{
				ReadCharacterProperties(run.CharacterProperties());
			}
			else
			{
				SkipUnknown();
			}
		}
		return run;
	}

	/// <summary>
	/// Serves several element kinds: runs, fields, paragraph defaults and the document reader all
	/// call it. Values are mapped through CharCodeMap72 (19 entries) to setters on properties, and
	/// children through CharCodeMap73 (22 entries). Null and unknown values use SkipUnsupported,
	/// while null and unknown children use SkipUnknown.
	/// </summary>
	private void ReadCharacterProperties(DocumentModel properties)
	{
		// The name must be captured before the value loop, because LocalName returns each value's
		// name while that loop runs. The child loop then stops at the end of this same element,
		// whatever its name.
		string elementName = Reader.LocalName();
		while (Reader.HasMoreAttributes())
		{
			string text = Reader.LocalName();
			if (text == null)
			{
				SkipUnsupported();
				continue;
			}
			// Built once on first use and reused across instances. Its capacity of 19 equals its
			// entry count.
			if (GlyphNameMaps.CharCodeMap72 == null)
			{
				GlyphNameMaps.CharCodeMap72 = new System.Collections.Generic.Dictionary<string, int>(19)
				{
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 0 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 1 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 2 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 3 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 4 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 5 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 6 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 7 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 8 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 9 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 10 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 11 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 12 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 13 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 14 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 15 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 16 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 17 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 18 }
				};
			}
			int index;
			if (!GlyphNameMaps.CharCodeMap72.TryGetValue(text, out index))
			{
				SkipUnsupported();
				continue;
			}
			switch (index)
			{
			case 0:
				properties.SetAlternateLanguage(Reader.TextValue());
				break;
			case 1:
				properties.SetBold(Reader.IsNamedValue());
				break;
			case 2:
				// Baseline is a double wrapped in Coordinate2. Kerning, spacing and size are
				// integers wrapped in ContentData, and the smart tag id is passed as a plain int.
				properties.SetBaseline(new Coordinate2(Reader.DoubleValue()));
				break;
			case 3:
				properties.SetBookmark(Reader.TextValue());
				break;
			case 4:
				properties.SetCapitalization(ReadCapitalization());
				break;
			case 5:
				properties.SetDirty(Reader.IsNamedValue());
				break;
			case 6:
				properties.SetSpellingError(Reader.IsNamedValue());
				break;
			case 7:
				properties.SetItalic(Reader.IsNamedValue());
				break;
			case 8:
				properties.SetKerning(new ContentData(Reader.IntValue()));
				break;
			case 9:
				properties.SetKumimoji(Reader.IsNamedValue());
				break;
			case 10:
				properties.SetLanguage(Reader.TextValue());
				break;
			case 11:
				properties.SetNoProofing(Reader.IsNamedValue());
				break;
			case 12:
				properties.SetNormalizeHeight(Reader.IsNamedValue());
				break;
			case 13:
				properties.SetSmartTagClean(Reader.IsNamedValue());
				break;
			case 14:
				properties.SetSmartTagId(Reader.IntValue());
				break;
			case 15:
				properties.SetSpacing(new ContentData(Reader.IntValue()));
				break;
			case 16:
				properties.SetStrike(ReadStrike());
				break;
			case 17:
				properties.SetSize(new ContentData(Reader.IntValue()));
				break;
			case 18:
				properties.SetUnderline(ReadUnderline());
				break;
			default:
				SkipUnsupported();
				break;
			}
		}
		while (Reader.TryMoveToAttribute(elementName))
		{
			string text2 = Reader.LocalName();
			if (text2 == null)
			{
				SkipUnknown();
				continue;
			}
			if (GlyphNameMaps.CharCodeMap73 == null)
			{
				GlyphNameMaps.CharCodeMap73 = new System.Collections.Generic.Dictionary<string, int>(22)
				{
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 0 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 1 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 2 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 3 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 4 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 5 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 6 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 7 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 8 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 9 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 10 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 11 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 12 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 13 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 14 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 15 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 16 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 17 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 18 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 19 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 20 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 16), 21 }
				};
			}
			int childIndex;
			if (!GlyphNameMaps.CharCodeMap73.TryGetValue(text2, out childIndex))
			{
				SkipUnknown();
				continue;
			}
			switch (childIndex)
			{
			case 0:
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
				// Six different child kinds all produce the fill through the shared
				// ParagraphProperties() reader. If several of them appear, SetFill is called once
				// for each.
				properties.SetFill(ParagraphProperties().Read(Reader));
				break;
			case 6:
				properties.SetLine(ShapeProperties().Read(Reader));
				break;
			case 7:
				// Each nested child of this element is resolved through
				// TextBody().ResolveFallbackFont and passed to AddEffect, so effects are added in
				// document order.
				while (Reader.TryMoveToAttribute(LanvoDex.Actions.PdfNamedAction.b("", 16)))
				{
					properties.AddEffect(TextBody().ResolveFallbackFont(Reader));
				}
				break;
			case 8:
				// Four font slots share ReadChoiceAttributes. Each slot gets a new object of its
				// own type, and the cast back is valid because the same instance is returned.
				properties.SetLatinFont((ColorSystem)ReadChoiceAttributes(new ColorSystem()));
				break;
			case 9:
				properties.SetEastAsianFont((ColorScheme)ReadChoiceAttributes(new ColorScheme()));
				break;
			case 10:
				properties.SetComplexScriptFont((DefaultCore)ReadChoiceAttributes(new DefaultCore()));
				break;
			case 11:
				properties.SetSymbolFont((DefaultRenderingVisitor)ReadChoiceAttributes(new DefaultRenderingVisitor()));
				break;
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
			case 17:
			case 18:
			case 19:
			case 20:
			case 21:
				// These ten child kinds are consumed without storing anything on properties.
				IgnoreElement();
				break;
			default:
				SkipUnknown();
				break;
			}
		}
	}

	/// <summary>
	/// Uses CharCodeMap74 to choose among 18 underline kinds. Null text, unknown text and an index
	/// without a case all return None, the same as index 0.
	/// </summary>
	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType ReadUnderline()
	{
		string text = Reader.TextValue();
		if (text == null)
		{
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.None;
		}
		// Filled once on first use. Its capacity of 18 equals its entry count.
		if (GlyphNameMaps.CharCodeMap74 == null)
		{
			GlyphNameMaps.CharCodeMap74 = new System.Collections.Generic.Dictionary<string, int>(18)
			{
				{ LanvoDex.Actions.PdfNamedAction.b("", 16), 0 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 16), 1 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 16), 2 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 16), 3 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 16), 4 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 16), 5 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 16), 6 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 16), 7 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 16), 8 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 16), 9 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 16), 10 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 16), 11 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 16), 12 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 16), 13 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 16), 14 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 16), 15 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 16), 16 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 16), 17 }
			};
		}
		int num;
		if (!GlyphNameMaps.CharCodeMap74.TryGetValue(text, out num))
		{
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.None;
		}
		switch (num)
		{
		case 0:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.None;
		case 1:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Words;
		case 2:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Single;
		case 3:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Double;
		case 4:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Heavy;
		case 5:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Dotted;
		case 6:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.HeavyDotted;
		case 7:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Dashed;
		case 8:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.HeavyDashed;
		case 9:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.LongDashed;
		case 10:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.HeavyLongDashed;
		case 11:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.DotDash;
		case 12:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.HeavyDotDash;
		case 13:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.DotDotDash;
		case 14:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.HeavyDotDotDash;
		case 15:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Wavy;
		case 16:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.HeavyWavy;
		case 17:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.DoubleWavy;
		default:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.None;
		}
	}

	/// <summary>
	/// Fills the given object from the current element's values and returns that same instance,
	/// which the callers rely on when they cast to the concrete type. Charset and pitch family are
	/// read as integers, and panose and typeface as text. It walks no children.
	/// </summary>
	private ColorChoiceBase ReadChoiceAttributes(ColorChoiceBase choice)
	{
		while (Reader.HasMoreAttributes())
		{
			string text = Reader.LocalName();
			if (text == null)
			{
				SkipUnknown();
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
			{
				choice.SetCharset(Reader.IntValue());
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
			{
				choice.SetPanose(Reader.TextValue());
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
			{
				choice.SetPitchFamily(Reader.IntValue());
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
			{
				choice.SetTypeface(Reader.TextValue());
			}
			else
			{
				SkipUnknown();
			}
		}
		return choice;
	}

	/// <summary>
	/// Comparisons are tried in order. Null or unmatched text gives No, the same result as the
	/// first comparison.
	/// </summary>
	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextStrike ReadStrike()
	{
		string text = Reader.TextValue();
		if (text != null)
		{
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 17))
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextStrike.No;
			}
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 17))
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextStrike.Single;
			}
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 17))
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextStrike.Double;
			}
		}
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextStrike.No;
	}

	/// <summary>
	/// Null or unmatched text gives None, the same result as the first comparison.
	/// </summary>
	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlCapitalization ReadCapitalization()
	{
		string text = Reader.TextValue();
		if (text != null)
		{
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 19))
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlCapitalization.None;
			}
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 19))
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlCapitalization.Small;
			}
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 19))
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlCapitalization.All;
			}
		}
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlCapitalization.None;
	}

	/// <summary>
	/// Reads the id and the field type by name before the child walk, while the reader is still on
	/// the element itself. Guid.Empty and string.Empty are the defaults passed for missing values.
	/// The children then fill character properties, level properties, and text.
	/// </summary>
	private SpacingParagraph ReadSpacingParagraph()
	{
		SpacingParagraph field = new SpacingParagraph();
		field.SetId(Reader.GetAttributeGuid(LanvoDex.Actions.PdfNamedAction.b("", 8), System.Guid.Empty));
		field.SetFieldType(Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 8), string.Empty));
		while (Reader.TryMoveToAttribute(LanvoDex.Actions.PdfNamedAction.b("", 8)))
		{
			string text = Reader.LocalName();
			if (text == null)
			{
				SkipUnknown();
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
			{
				ReadCharacterProperties(field.CharacterProperties());
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
			{
				ReadParagraphProperties(field.LevelProperties());
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
			{
				// Text children are concatenated onto the existing text, so split text content is
				// joined in document order.
				field.SetText(field.GetText() + Reader.ReadContentString());
			}
			else
			{
				SkipUnknown();
			}
		}
		return field;
	}

	/// <summary>
	/// Uses the same two-phase pattern as ReadCharacterProperties. Values go through CharCodeMap75
	/// (11 entries) to setters, then children go through CharCodeMap76 (17 entries) until the
	/// element named at entry ends. Only four child kinds are stored: default run properties and
	/// three spacing values. The other 13 kinds are ignored, and null or unknown children here use
	/// SkipUnsupported.
	/// </summary>
	private void ReadParagraphProperties(BodyAttributeWriter properties)
	{
		// Taken before the value loop moves on, so the child loop below stops at the end of this
		// element.
		string elementName = Reader.LocalName();
		while (Reader.HasMoreAttributes())
		{
			string text = Reader.LocalName();
			if (text == null)
			{
				SkipUnsupported();
				continue;
			}
			if (GlyphNameMaps.CharCodeMap75 == null)
			{
				GlyphNameMaps.CharCodeMap75 = new System.Collections.Generic.Dictionary<string, int>(11)
				{
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 0 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 1 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 2 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 3 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 4 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 5 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 6 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 7 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 8 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 9 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 10 }
				};
			}
			int index;
			if (!GlyphNameMaps.CharCodeMap75.TryGetValue(text, out index))
			{
				SkipUnsupported();
				continue;
			}
			switch (index)
			{
			case 0:
				properties.SetAlignment(ReadTextAlignment());
				break;
			case 1:
				properties.SetDefaultTabSize(Reader.IntValue());
				break;
			case 2:
				properties.SetEastAsianLineBreak(Reader.IsNamedValue());
				break;
			case 3:
				properties.SetHangingPunctuation(Reader.IsNamedValue());
				break;
			case 4:
				properties.SetFontAlignment(ReadFontAlignment());
				break;
			case 5:
				properties.SetIndent(Reader.IntValue());
				break;
			case 6:
				properties.SetLatinLineBreak(Reader.IsNamedValue());
				break;
			case 7:
				properties.SetLevel(Reader.IntValue());
				break;
			case 8:
				properties.SetLeftMargin(Reader.IntValue());
				break;
			case 9:
				properties.SetRightMargin(Reader.IntValue());
				break;
			case 10:
				properties.SetRightToLeft(Reader.IsNamedValue());
				break;
			default:
				SkipUnsupported();
				break;
			}
		}
		while (Reader.TryMoveToAttribute(elementName))
		{
			string text2 = Reader.LocalName();
			if (text2 == null)
			{
				SkipUnsupported();
				continue;
			}
			if (GlyphNameMaps.CharCodeMap76 == null)
			{
				GlyphNameMaps.CharCodeMap76 = new System.Collections.Generic.Dictionary<string, int>(17)
				{
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 0 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 1 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 2 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 3 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 4 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 5 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 6 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 7 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 8 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 9 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 10 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 11 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 12 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 13 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 14 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 15 },
					{ LanvoDex.Actions.PdfNamedAction.b("", 15), 16 }
				};
			}
			int childIndex;
			if (!GlyphNameMaps.CharCodeMap76.TryGetValue(text2, out childIndex))
			{
				SkipUnsupported();
				continue;
			}
			switch (childIndex)
			{
			case 0:
				// Default run properties recurse into the same character reader used for runs and
				// fields.
				ReadCharacterProperties(properties.DefaultRunProperties());
				break;
			case 1:
				// ReadSpacing returns null when no usable child is found, and that null is passed
				// to the setter unchanged. The same holds for the two spacing cases below.
				properties.SetLineSpacing(ReadSpacing());
				break;
			case 2:
				properties.SetSpaceAfter(ReadSpacing());
				break;
			case 3:
				properties.SetSpaceBefore(ReadSpacing());
				break;
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
				IgnoreElement();
				break;
			default:
				SkipUnsupported();
				break;
			}
		}
	}

	/// <summary>
	/// Returns the last recognised spacing child, or null if there is none. One kind yields a
	/// SpacingPercent from a double that defaults to 100000. The other yields a ContentWrapper only
	/// for a positive integer. For example, a percent child followed by a child whose value is 0
	/// returns the percent.
	/// </summary>
	private ItemSourceBase ReadSpacing()
	{
		ItemSourceBase spacing = null;
		string elementName = Reader.LocalName();
		while (Reader.TryMoveToAttribute(elementName))
		{
			string text = Reader.LocalName();
			if (text == null)
			{
				SkipUnknown();
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 12))
			{
				// A missing value still produces a SpacingPercent, set to 100000 rather than null.
				double value = Reader.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 12), 100000d);
				SpacingPercent percent = new SpacingPercent();
				percent.SetValue(new Coordinate2(value));
				spacing = percent;
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 12))
			{
				int points = Reader.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b("", 12), -1);
				// Zero and negative values, including the -1 default for a missing value, leave
				// spacing unchanged.
				if (points > 0)
				{
					ContentWrapper wrapper = new ContentWrapper();
					wrapper.SetContent(new ContentData(points));
					spacing = wrapper;
				}
			}
			else
			{
				SkipUnknown();
			}
		}
		return spacing;
	}

	/// <summary>
	/// Five comparisons are tried in order. Null or unmatched text gives Baseline, the same result
	/// as the last comparison.
	/// </summary>
	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment ReadFontAlignment()
	{
		string text = Reader.TextValue();
		if (text != null)
		{
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Automatic;
			}
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Top;
			}
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Center;
			}
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Bottom;
			}
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Baseline;
			}
		}
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Baseline;
	}

	/// <summary>
	/// Uses CharCodeMap77 for seven alignments. Null text, unknown text or an index without a case
	/// all give Left, the same as index 0.
	/// </summary>
	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment ReadTextAlignment()
	{
		string text = Reader.TextValue();
		if (text == null)
		{
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Left;
		}
		if (GlyphNameMaps.CharCodeMap77 == null)
		{
			GlyphNameMaps.CharCodeMap77 = new System.Collections.Generic.Dictionary<string, int>(7)
			{
				{ LanvoDex.Actions.PdfNamedAction.b("", 3), 0 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 3), 1 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 3), 2 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 3), 3 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 3), 4 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 3), 5 },
				{ LanvoDex.Actions.PdfNamedAction.b("", 3), 6 }
			};
		}
		int num;
		if (!GlyphNameMaps.CharCodeMap77.TryGetValue(text, out num))
		{
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Left;
		}
		switch (num)
		{
		case 0:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Left;
		case 1:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Center;
		case 2:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Right;
		case 3:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Justified;
		case 4:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.JustifiedLow;
		case 5:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Distributed;
		case 6:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.ThaiDistributed;
		default:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Left;
		}
	}

	/// <summary>
	/// Creates a PdfDocument and walks children under one loop name. Only the matching child is
	/// read, into document.CharacterProperties(). Anything else, including a null name, goes to
	/// SkipUnknown.
	/// </summary>
	private PdfDocument ReadDocument()
	{
		PdfDocument document = new PdfDocument();
		while (Reader.TryMoveToAttribute(LanvoDex.Actions.PdfNamedAction.b("", 14)))
		{
			string text = Reader.LocalName();
			if (text != null && text == LanvoDex.Actions.PdfNamedAction.b("", 14))
			{
				ReadCharacterProperties(document.CharacterProperties());
			}
			else
			{
				SkipUnknown();
			}
		}
		return document;
	}
}
