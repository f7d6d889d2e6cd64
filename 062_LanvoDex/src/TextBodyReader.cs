/*
 * Parses a markup tree of text-body content into layout objects. ParseAction checks the root name
 * and hands its text body to ReadTextBody, which sends paragraphs, list styles and body properties
 * to their own readers. Paragraphs split into runs, fields, line breaks and placeholders, each of
 * which can carry run properties; paragraph properties can nest default run properties and
 * spacing. The methods share the ElementReader cursor set by BeginRead, and nested reads advance
 * it in document order. Name-to-code dictionaries are built on first use into static LookupTables
 * fields and reused by later calls.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

#pragma warning disable CS0436, CS0108, CS0114, CS0169, CS0219, CS0067, CS0414, CS1591

/// <summary>
/// Keeps one ElementReader cursor across all nested read methods, so a nested call must leave the
/// cursor where the calling loop's ReadToNextChild can continue.
/// </summary>
internal class TextBodyReader : MarkupReaderBase, ActionReaderBase
{
	/// <summary>
	/// Cached helper behind ActionWriterProperty; null until first access, then reused for every
	/// later highlight read on this instance.
	/// </summary>
	private IConverterFactory actionWriterProperty;
	/// <summary>
	/// Cached helper behind RunWriterProperty; it is created on first access and then handles every
	/// fill child of run properties.
	/// </summary>
	private IBlobLoader runWriterProperty;
	/// <summary>
	/// Cached helper behind BlipWriterProperty; it is created on first access and then parses every
	/// outline child of run properties.
	/// </summary>
	private AnnotationList blipWriterProperty;
	/// <summary>
	/// Holds the result of the latest ParseAction call; each successful call replaces it with a new
	/// object.
	/// </summary>
	private LayoutOptions2 layoutOptions;
	/// <summary>
	/// Backing field for Page; it can be set from outside before first use, which skips the lazy
	/// ActionReader creation.
	/// </summary>
	private IGlyphMapper page;

	/// <summary>
	/// The context goes to the base class, and the lazy helper getters later read it back through
	/// GetContext.
	/// </summary>
	public TextBodyReader(ReaderContext context) : base(context)
	{
	}

	/// <summary>
	/// Character-style mapper used by ParseAction; the getter creates an ActionReader with this
	/// reader's context only when no mapper has been set or created yet.
	/// </summary>
	public IGlyphMapper Page
	{
		get
		{
			if (page == null)
				page = new ActionReader(GetContext());
			return page;
		}
		set
		{
			page = value;
		}
	}

	/// <summary>
	/// Fill loader for run properties, created on first access with this reader's context and then
	/// reused.
	/// </summary>
	public IBlobLoader RunWriterProperty
	{
		get
		{
			if (runWriterProperty == null)
				runWriterProperty = new ShapeFillReader(GetContext());
			return runWriterProperty;
		}
	}

	/// <summary>
	/// Outline parser for run properties, created on first access with this reader's context and
	/// then reused.
	/// </summary>
	public AnnotationList BlipWriterProperty
	{
		get
		{
			if (blipWriterProperty == null)
				blipWriterProperty = new LineStyleParser(GetContext());
			return blipWriterProperty;
		}
	}

	/// <summary>
	/// Highlight colour factory for run properties, created on first access with this reader's
	/// context and then reused.
	/// </summary>
	public IConverterFactory ActionWriterProperty
	{
		get
		{
			if (actionWriterProperty == null)
				actionWriterProperty = new ConverterFactory(GetContext());
			return actionWriterProperty;
		}
	}

	/// <summary>
	/// Entry point: returns null when the current element name does not match, and otherwise
	/// returns a new LayoutOptions2 filled from the element's children.
	/// </summary>
	public LayoutOptions2 ParseAction(MarkupReader reader)
	{
		// Each method passes its own key together with the same literal to DecryptString, and the
		// names it compares against come from that pair.
		int key = 8;
		// BeginRead must run before ReadName, because it positions the shared cursor on the given
		// reader.
		BeginRead(reader);
		// A mismatched root is rejected before any state changes, so the previous layoutOptions
		// value survives a null return.
		if (reader.ReadName() != PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
			return null;
		// A new object on each call keeps surface, suppression and style data from leaking between
		// parses.
		layoutOptions = new LayoutOptions2();
		// The loop ends when the cursor leaves this element; children that no branch matches are
		// skipped so the loop can move on.
		while (reader.ReadToNextChild(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key)))
		{
			// A null name is skipped like any other unmatched child instead of being compared.
			string name = reader.ReadName();
			if (name == null)
				SkipUnknownElement();
			else if (name == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
				ReadTextBody(ElementReader, layoutOptions.Surface, PdfNamedAction.DecryptString("sPK2vqD7GhTO", key));
			else if (name == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
				layoutOptions.IsSuppressed = true;
			else if (name == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
				layoutOptions.Style = Page.MapToCharacter(ElementReader);
			else
				SkipUnknownElement();
		}
		// The caller gets the object that is also stored in the field.
		return layoutOptions;
	}

	/// <summary>
	/// Reads the children of the element named by elementName into registry: paragraphs are
	/// appended in document order, and list styles and body properties go into the registry's
	/// Brushes and Handles holders.
	/// </summary>
	internal void ReadTextBody(MarkupReader reader, RecordRegistry registry, string elementName)
	{
		// Key used with DecryptString for every name compared in this method.
		int key = 13;
		// Rebinds the shared cursor to the given reader, so the calls below read through
		// ElementReader.
		BeginRead(reader);
		// The element name is passed in rather than read here, so callers decide which element
		// bounds the loop.
		while (ElementReader.ReadToNextChild(elementName))
		{
			// Name of the current child; null or unmatched names are skipped whole.
			string name = ElementReader.ReadName();
			if (name == null)
				SkipUnknownElement();
			else if (name == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
				registry.AddRecord(ReadParagraph(ElementReader));
			else if (name == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
				ReadListStyle(ElementReader, registry.Brushes);
			else if (name == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
				ReadBodyProperties(ElementReader, registry.Handles);
			else
				SkipUnknownElement();
		}
	}

	/// <summary>
	/// Reads body attributes first and then the child elements. Unknown attributes are ignored, and
	/// every child element is skipped, because nothing from the children is stored.
	/// </summary>
	internal void ReadBodyProperties(MarkupReader reader, TextBodyProperties properties)
	{
		// Key used with DecryptString for the attribute names, the element name and the child
		// names below.
		int key = 17;
		// Binds the shared cursor before the attribute loop starts.
		BeginRead(reader);
		// The attribute pass has to come before the child pass, since it walks the attributes of
		// the element the cursor is on.
		while (ElementReader.MoveToNextAttribute())
		{
			string name = ElementReader.ReadName();
			if (name == null)
			{
				// An attribute without a name is passed over, and the loop moves to the next
				// attribute.
				IgnoreUnknown();
				continue;
			}
			// Built once per process on first use; later calls of this method on any instance
			// reuse the static table.
			if (LookupTables.StringCodeTable72 == null)
			{
				// Capacity 19 matches the number of codes added below, 0 through 18.
				Dictionary<string, int> table = new Dictionary<string, int>(19);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 0);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 1);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 2);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 3);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 4);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 5);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 6);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 7);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 8);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 9);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 10);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 11);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 12);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 13);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 14);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 15);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 16);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 17);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 18);
				// The static field is assigned only after all entries are added, so other lookups
				// never see a partly filled table.
				LookupTables.StringCodeTable72 = table;
			}
			int index;
			// An attribute missing from the table is ignored rather than read, so its value is
			// never parsed.
			if (!LookupTables.StringCodeTable72.TryGetValue(name, out index))
			{
				IgnoreUnknown();
				continue;
			}
			// Each code sets one property. Most codes copy a boolean or integer as read, and a few
			// go through the enum helpers below.
			switch (index)
			{
				case 0:
					properties.Anchoring = ReadAnchoring();
					break;
				case 1:
					properties.Upright = ElementReader.ReadBoolean();
					break;
				case 2:
					// Codes 2 to 5 fill one side each of the Columns value, and any side whose
					// attribute is absent keeps its old value.
					properties.Columns.Bottom = ElementReader.ReadInt32();
					break;
				case 3:
					properties.Columns.Right = ElementReader.ReadInt32();
					break;
				case 4:
					properties.Columns.Left = ElementReader.ReadInt32();
					break;
				case 5:
					properties.Columns.Top = ElementReader.ReadInt32();
					break;
				case 6:
					properties.Compatible = ElementReader.ReadBoolean();
					break;
				case 7:
					properties.Wrapped = ElementReader.ReadBoolean();
					break;
				case 8:
					// The value is read as a number and wrapped in an Angle.
					properties.Style = new Angle(ElementReader.ReadNumber());
					break;
				case 9:
					properties.Rotation = ElementReader.ReadInt32();
					break;
				case 10:
					// The boolean maps to column order: true gives RightToLeft, and false gives
					// LeftToRight.
					properties.ColumnOrder = ElementReader.ReadBoolean() ? DmlTextColumnOrder.RightToLeft : DmlTextColumnOrder.LeftToRight;
					break;
				case 11:
					properties.ColumnCount = ElementReader.ReadInt32();
					break;
				case 12:
					properties.Rotated = ElementReader.ReadBoolean();
					break;
				case 13:
					properties.Rtl = ElementReader.ReadBoolean();
					break;
				case 14:
					// The enum helpers read the attribute string themselves and fall back to a
					// default when it is null or unmatched.
					properties.HorizontalOverflow = ReadHorizontalOverflow();
					break;
				case 15:
					properties.SpcFirstLastPara = ElementReader.ReadBoolean();
					break;
				case 16:
					properties.TextDirection = ReadVerticalType();
					break;
				case 17:
					properties.VerticalOverflow = ReadVerticalOverflow();
					break;
				case 18:
					properties.Wrapping = ReadWrapping();
					break;
				default:
					IgnoreUnknown();
					break;
			}
		}
		// Second pass over the child elements; the DecryptString result names the enclosing
		// element that bounds the loop.
		while (ElementReader.ReadToNextChild(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key)))
		{
			string name = ElementReader.ReadName();
			if (name == null)
			{
				SkipUnknownElement();
				continue;
			}
			// Built on first use and shared through LookupTables, just like the attribute table
			// above.
			if (LookupTables.StringCodeTable73 == null)
			{
				// Capacity 8 matches the codes 0 through 7 added below.
				Dictionary<string, int> table = new Dictionary<string, int>(8);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 0);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 1);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 2);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 3);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 4);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 5);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 6);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 7);
				LookupTables.StringCodeTable73 = table;
			}
			int index;
			// Children missing from the table go to SkipUnknownElement, and known ones go to
			// SkipElement.
			if (!LookupTables.StringCodeTable73.TryGetValue(name, out index))
			{
				SkipUnknownElement();
				continue;
			}
			switch (index)
			{
				// All eight known child codes are consumed without storing anything, so only the
				// attributes change properties.
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
					SkipElement();
					break;
				default:
					SkipUnknownElement();
					break;
			}
		}
	}

	/// <summary>
	/// Maps the attribute value to a wrapping type. Only the first DecryptString match gives None;
	/// null, the second match and any other string all give Square.
	/// </summary>
	private DmlTextWrappingType ReadWrapping()
	{
		// Key passed to DecryptString for the two values compared in this method.
		int key = 13;
		// Reads the current attribute's value; a null value takes the Square default before any
		// compare.
		string value = ElementReader.ReadString();
		if (value == null)
			return DmlTextWrappingType.Square;
		if (value == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
			return DmlTextWrappingType.None;
		if (value == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
			return DmlTextWrappingType.Square;
		// Unmatched strings fall back to the same default as null.
		return DmlTextWrappingType.Square;
	}

	/// <summary>
	/// Maps the attribute value to a vertical overflow type, with Overflow for null and for
	/// unmatched strings. For example, a value equal to the second DecryptString result gives Clip.
	/// </summary>
	private DmlTextVerticalOverflowType ReadVerticalOverflow()
	{
		// Key passed to DecryptString for the three values compared in this method.
		int key = 11;
		// Null returns Overflow at once, so the compares never see a null.
		string value = ElementReader.ReadString();
		if (value == null)
			return DmlTextVerticalOverflowType.Overflow;
		if (value == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
			return DmlTextVerticalOverflowType.Overflow;
		if (value == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
			return DmlTextVerticalOverflowType.Clip;
		if (value == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
			return DmlTextVerticalOverflowType.Ellipsis;
		// Any value that matches none of the three compares falls back to Overflow.
		return DmlTextVerticalOverflowType.Overflow;
	}

	/// <summary>
	/// Maps the attribute value to one of seven text direction codes through a lazily built table,
	/// with Horizontal for null, unmatched and out-of-range codes.
	/// </summary>
	private DmlTextVerticalType ReadVerticalType()
	{
		// Key passed to DecryptString for the table entries built in this method.
		int key = 0;
		// A null value returns Horizontal before the table is built or used.
		string value = ElementReader.ReadString();
		if (value == null)
			return DmlTextVerticalType.Horizontal;
		// Shared static table, filled on the first call that reaches this point.
		if (LookupTables.StringCodeTable74 == null)
		{
			// Capacity 7 matches the codes 0 through 6 added below.
			Dictionary<string, int> table = new Dictionary<string, int>(7);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 0);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 1);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 2);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 3);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 4);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 5);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 6);
			LookupTables.StringCodeTable74 = table;
		}
		int index;
		// A value missing from the table yields the Horizontal default.
		if (!LookupTables.StringCodeTable74.TryGetValue(value, out index))
			return DmlTextVerticalType.Horizontal;
		// Code order in the table decides the mapping, so reordering the Add calls changes which
		// string gives which direction.
		switch (index)
		{
			case 0:
				return DmlTextVerticalType.Horizontal;
			case 1:
				return DmlTextVerticalType.Vertical;
			case 2:
				return DmlTextVerticalType.Vertical270;
			case 3:
				return DmlTextVerticalType.WordArtVertical;
			case 4:
				return DmlTextVerticalType.EastAsianVertical;
			case 5:
				return DmlTextVerticalType.MongolianVertical;
			case 6:
				return DmlTextVerticalType.WordArtVerticalRightToLeft;
		}
		return DmlTextVerticalType.Horizontal;
	}

	/// <summary>
	/// Maps the attribute value to horizontal overflow: only the second DecryptString match gives
	/// Clip, and every other value, null included, gives Overflow.
	/// </summary>
	private DmlTextHorizontalOverflowType ReadHorizontalOverflow()
	{
		// Key passed to DecryptString for the two values compared in this method.
		int key = 4;
		string value = ElementReader.ReadString();
		if (value == null)
			return DmlTextHorizontalOverflowType.Overflow;
		if (value == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
			return DmlTextHorizontalOverflowType.Overflow;
		if (value == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
			return DmlTextHorizontalOverflowType.Clip;
		// Falls back to the same Overflow default as null and the first match.
		return DmlTextHorizontalOverflowType.Overflow;
	}

	/// <summary>
	/// Maps the attribute value to one of five anchoring types, with Top for null, for the first
	/// match and for any unmatched string.
	/// </summary>
	private DmlTextAnchoringType ReadAnchoring()
	{
		// Key passed to DecryptString for the five values compared in this method.
		int key = 15;
		string value = ElementReader.ReadString();
		if (value == null)
			return DmlTextAnchoringType.Top;
		if (value == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
			return DmlTextAnchoringType.Top;
		if (value == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
			return DmlTextAnchoringType.Center;
		if (value == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
			return DmlTextAnchoringType.Bottom;
		if (value == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
			return DmlTextAnchoringType.Justified;
		if (value == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
			return DmlTextAnchoringType.Distributed;
		// Any value that matches none of the five compares is read as Top.
		return DmlTextAnchoringType.Top;
	}

	/// <summary>
	/// Reads list-style children into the levels holder. Code 0 fills Sentinel, and codes 1 to 9
	/// fill Slot0 to Slot8, so code n goes to Slot(n-1).
	/// </summary>
	internal void ReadListStyle(MarkupReader reader, SegmentRing levels)
	{
		// Key passed to DecryptString for the element name and for every child name in the table.
		int key = 10;
		// Binds the shared cursor before the child loop starts.
		BeginRead(reader);
		while (ElementReader.ReadToNextChild(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key)))
		{
			string name = ElementReader.ReadName();
			// Unlike most loops here, null or unmatched children go to ElementReader.Skip
			// directly.
			if (name == null)
			{
				ElementReader.Skip();
				continue;
			}
			// Shared static table, filled on the first call that reaches this point.
			if (LookupTables.StringCodeTable75 == null)
			{
				// Capacity 10 matches the codes 0 through 9 added below.
				Dictionary<string, int> table = new Dictionary<string, int>(10);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 0);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 1);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 2);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 3);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 4);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 5);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 6);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 7);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 8);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 9);
				LookupTables.StringCodeTable75 = table;
			}
			int index;
			// A child missing from the table is skipped with ElementReader.Skip, and the loop goes
			// on.
			if (!LookupTables.StringCodeTable75.TryGetValue(name, out index))
			{
				ElementReader.Skip();
				continue;
			}
			switch (index)
			{
				case 0:
					// Each level reuses ReadParagraphProperties, so a level element has the same
					// attribute and child layout as paragraph properties.
					ReadParagraphProperties(levels.Sentinel);
					break;
				case 1:
					ReadParagraphProperties(levels.Slot0);
					break;
				case 2:
					ReadParagraphProperties(levels.Slot1);
					break;
				case 3:
					ReadParagraphProperties(levels.Slot2);
					break;
				case 4:
					ReadParagraphProperties(levels.Slot3);
					break;
				case 5:
					ReadParagraphProperties(levels.Slot4);
					break;
				case 6:
					ReadParagraphProperties(levels.Slot5);
					break;
				case 7:
					ReadParagraphProperties(levels.Slot6);
					break;
				case 8:
					ReadParagraphProperties(levels.Slot7);
					break;
				case 9:
					ReadParagraphProperties(levels.Slot8);
					break;
				default:
					// Kept to match the other switches; every code from 0 to 9 already has its own
					// case.
					ElementReader.Skip();
					break;
			}
		}
	}

	/// <summary>
	/// Builds a paragraph container from its children: breaks, fields, runs and placeholders are
	/// appended in document order, paragraph properties fill TextFrame, and code 5 is skipped.
	/// </summary>
	internal ShapeContainer2 ReadParagraph(MarkupReader reader)
	{
		// Key passed to DecryptString for the element name and for every child name in the table.
		int key = 6;
		// Binds the shared cursor; the child readers below work on ElementReader without calling
		// BeginRead again.
		BeginRead(reader);
		// A new container is returned even when the element has no children, so callers get an
		// empty paragraph rather than null.
		ShapeContainer2 paragraph = new ShapeContainer2();
		while (ElementReader.ReadToNextChild(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key)))
		{
			string name = ElementReader.ReadName();
			if (name == null)
			{
				SkipUnknownElement();
				continue;
			}
			// Shared static table, filled on the first call that reaches this point.
			if (LookupTables.StringCodeTable76 == null)
			{
				// Capacity 6 matches the codes 0 through 5 added below.
				Dictionary<string, int> table = new Dictionary<string, int>(6);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 0);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 1);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 2);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 3);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 4);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 5);
				LookupTables.StringCodeTable76 = table;
			}
			int index;
			// A child missing from the table is skipped whole, and the loop goes on.
			if (!LookupTables.StringCodeTable76.TryGetValue(name, out index))
			{
				SkipUnknownElement();
				continue;
			}
			switch (index)
			{
				case 0:
					// AddChild order follows element order, so the paragraph content keeps its
					// sequence.
					paragraph.AddChild(ReadBreak());
					break;
				case 1:
					paragraph.AddChild(ReadField());
					break;
				case 2:
					paragraph.AddChild(ReadRun());
					break;
				case 3:
					paragraph.AddChild(ReadUnsupported());
					break;
				case 4:
					// Properties are read into the existing TextFrame in place, so a second
					// properties element updates the same object.
					ReadParagraphProperties(paragraph.TextFrame);
					break;
				case 5:
					// Code 5 is consumed without storing anything.
					SkipElement();
					break;
				default:
					SkipUnknownElement();
					break;
			}
		}
		return paragraph;
	}

	/// <summary>
	/// Keeps the position of an element it does not parse: it adds an empty placeholder and skips
	/// the element's content so the paragraph loop can continue.
	/// </summary>
	private UnsupportedElement ReadUnsupported()
	{
		UnsupportedElement element = new UnsupportedElement();
		// Skipping is needed so the cursor moves past this element's subtree before the caller
		// reads its next child.
		SkipElement();
		return element;
	}

	/// <summary>
	/// Reads one text run from its children: one child supplies the text and another fills the
	/// run's existing Properties object.
	/// </summary>
	private TextContent ReadRun()
	{
		// Key passed to DecryptString for the element name and the child names compared in this
		// method.
		int key = 14;
		// Each run starts from a new TextContent, so nothing carries over between runs.
		TextContent run = new TextContent();
		// Loops over the run's children; null or unmatched names are skipped whole.
		while (ElementReader.ReadToNextChild(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key)))
		{
			string name = ElementReader.ReadName();
			if (name == null)
				SkipUnknownElement();
			else if (name == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
				run.Text = run.Attributes + ElementReader.ReadText();
			else if (name == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
				ReadRunProperties(run.Properties);
			else
				SkipUnknownElement();
		}
		// A run with no matching children comes back with default text and properties.
		return run;
	}

	/// <summary>
	/// Fills run properties from the current element's attributes, then from its child elements.
	/// Fill, outline, highlight and the four fonts come from children, and the remaining known
	/// children are skipped.
	/// </summary>
	private void ReadRunProperties(RunProperties properties)
	{
		// Key passed to DecryptString for the names in both lookup tables and in the highlight
		// loop.
		int key = 2;
		// The element name is captured before the attribute loop, because inside that loop
		// ReadName yields attribute names; the captured name bounds the child loop below.
		string elementName = ElementReader.ReadName();
		while (ElementReader.MoveToNextAttribute())
		{
			string name = ElementReader.ReadName();
			if (name == null)
			{
				// An attribute without a name is passed over, and the loop moves to the next
				// attribute.
				IgnoreUnknown();
				continue;
			}
			// Shared static table, filled on the first call that reaches this point.
			if (LookupTables.StringCodeTable77 == null)
			{
				// Capacity 19 matches the codes 0 through 18 added below.
				Dictionary<string, int> table = new Dictionary<string, int>(19);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 0);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 1);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 2);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 3);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 4);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 5);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 6);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 7);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 8);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 9);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 10);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 11);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 12);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 13);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 14);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 15);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 16);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 17);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 18);
				LookupTables.StringCodeTable77 = table;
			}
			int index;
			// An attribute missing from the table is ignored rather than read.
			if (!LookupTables.StringCodeTable77.TryGetValue(name, out index))
			{
				IgnoreUnknown();
				continue;
			}
			switch (index)
			{
				case 0:
					properties.AlternativeLanguage = ElementReader.ReadString();
					break;
				case 1:
					properties.Bold = ElementReader.ReadBoolean();
					break;
				case 2:
					// The value is read as a number and wrapped in a ScaledValue.
					properties.Baseline = new ScaledValue(ElementReader.ReadNumber());
					break;
				case 3:
					properties.BookmarkLinkTarget = ElementReader.ReadString();
					break;
				case 4:
					properties.Capitalization = ReadCapitalization();
					break;
				case 5:
					properties.IsDirty = ElementReader.ReadBoolean();
					break;
				case 6:
					properties.HasSpellingError = ElementReader.ReadBoolean();
					break;
				case 7:
					properties.Italics = ElementReader.ReadBoolean();
					break;
				case 8:
					// Kerning, spacing and font size are each read as integers and wrapped in
					// Percent.
					properties.Kerning = new Percent(ElementReader.ReadInt32());
					break;
				case 9:
					properties.Kumimoji = ElementReader.ReadBoolean();
					break;
				case 10:
					properties.Language = ElementReader.ReadString();
					break;
				case 11:
					properties.NoProofing = ElementReader.ReadBoolean();
					break;
				case 12:
					properties.NormalizeHeights = ElementReader.ReadBoolean();
					break;
				case 13:
					properties.SmartTagsClean = ElementReader.ReadBoolean();
					break;
				case 14:
					properties.SmartTagId = ElementReader.ReadInt32();
					break;
				case 15:
					properties.Spacing = new Percent(ElementReader.ReadInt32());
					break;
				case 16:
					// The strike, capitalization and underline helpers turn the string value into
					// an enum, with a default when it is null or unmatched.
					properties.Strikethrough = ReadStrike();
					break;
				case 17:
					properties.FontSize = new Percent(ElementReader.ReadInt32());
					break;
				case 18:
					properties.Underline = ReadUnderline();
					break;
				default:
					IgnoreUnknown();
					break;
			}
		}
		// The child pass runs over the element whose name was captured before the attributes were
		// walked.
		while (ElementReader.ReadToNextChild(elementName))
		{
			string name = ElementReader.ReadName();
			if (name == null)
			{
				SkipUnknownElement();
				continue;
			}
			// Shared static table, filled on the first call that reaches this point.
			if (LookupTables.StringCodeTable78 == null)
			{
				// Capacity 22 matches the codes 0 through 21 added below.
				Dictionary<string, int> table = new Dictionary<string, int>(22);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 0);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 1);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 2);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 3);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 4);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 5);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 6);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 7);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 8);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 9);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 10);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 11);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 12);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 13);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 14);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 15);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 16);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 17);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 18);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 19);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 20);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 21);
				LookupTables.StringCodeTable78 = table;
			}
			int index;
			// A child missing from the table is skipped whole, and the loop goes on.
			if (!LookupTables.StringCodeTable78.TryGetValue(name, out index))
			{
				SkipUnknownElement();
				continue;
			}
			switch (index)
			{
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
					// Codes 0 to 5 all go through the same fill loader, and when several are
					// present, the last one read sets Fill.
					properties.Fill = RunWriterProperty.Load(ElementReader);
					break;
				case 6:
					// The outline child is handed to the lazily created outline parser.
					properties.Outline = BlipWriterProperty.ParseAction(ElementReader);
					break;
				case 7:
					// Walks the highlight element's children; each match replaces HighlightColor,
					// so the last child read wins.
					while (ElementReader.ReadToNextChild(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key)))
					{
						properties.HighlightColor = ActionWriterProperty.CreateReader(ElementReader);
					}
					break;
				case 8:
					// ReadFont returns the same object it was given, so each cast matches the type
					// created on the same line.
					properties.ComplexScriptFont = (DefaultFontDescriptor)ReadFont(new DefaultFontDescriptor());
					break;
				case 9:
					properties.EastAsianFont = (EastAsianFontDescriptor)ReadFont(new EastAsianFontDescriptor());
					break;
				case 10:
					properties.SymbolFont = (DefaultRenderer)ReadFont(new DefaultRenderer());
					break;
				case 11:
					properties.LatinFont = (DefaultChartSettings)ReadFont(new DefaultChartSettings());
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
					// Codes 12 to 21 are consumed without storing anything.
					SkipElement();
					break;
				default:
					SkipUnknownElement();
					break;
			}
		}
	}

	/// <summary>
	/// Maps the attribute value to one of eighteen underline styles through a lazily built table,
	/// with None for null, unmatched and out-of-range codes.
	/// </summary>
	private DmlTextUnderlineType ReadUnderline()
	{
		// Key passed to DecryptString for the table entries built in this method.
		int key = 6;
		// A null value returns None before the table is built or used.
		string value = ElementReader.ReadString();
		if (value == null)
			return DmlTextUnderlineType.None;
		// Shared static table, filled on the first call that reaches this point.
		if (LookupTables.StringCodeTable79 == null)
		{
			// Capacity 18 matches the codes 0 through 17 added below.
			Dictionary<string, int> table = new Dictionary<string, int>(18);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 0);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 1);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 2);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 3);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 4);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 5);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 6);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 7);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 8);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 9);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 10);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 11);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 12);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 13);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 14);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 15);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 16);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 17);
			LookupTables.StringCodeTable79 = table;
		}
		int index;
		// A value missing from the table yields None.
		if (!LookupTables.StringCodeTable79.TryGetValue(value, out index))
			return DmlTextUnderlineType.None;
		// Code order in the table decides the mapping, so reordering the Add calls changes the
		// result.
		switch (index)
		{
			case 0:
				return DmlTextUnderlineType.None;
			case 1:
				return DmlTextUnderlineType.Words;
			case 2:
				return DmlTextUnderlineType.Single;
			case 3:
				return DmlTextUnderlineType.Double;
			case 4:
				return DmlTextUnderlineType.Heavy;
			case 5:
				return DmlTextUnderlineType.Dotted;
			case 6:
				return DmlTextUnderlineType.HeavyDotted;
			case 7:
				return DmlTextUnderlineType.Dashed;
			case 8:
				return DmlTextUnderlineType.HeavyDashed;
			case 9:
				return DmlTextUnderlineType.LongDashed;
			case 10:
				return DmlTextUnderlineType.HeavyLongDashed;
			case 11:
				return DmlTextUnderlineType.DotDash;
			case 12:
				return DmlTextUnderlineType.HeavyDotDash;
			case 13:
				return DmlTextUnderlineType.DotDotDash;
			case 14:
				return DmlTextUnderlineType.HeavyDotDotDash;
			case 15:
				return DmlTextUnderlineType.Wavy;
			case 16:
				return DmlTextUnderlineType.HeavyWavy;
			case 17:
				return DmlTextUnderlineType.DoubleWavy;
		}
		return DmlTextUnderlineType.None;
	}

	/// <summary>
	/// Fills the given font descriptor from the current element's attributes and returns that same
	/// instance; two attributes are read as integers and two as strings.
	/// </summary>
	private TextAttributeBase ReadFont(TextAttributeBase font)
	{
		// Key passed to DecryptString for the four attribute names compared in this method.
		int key = 3;
		// Only attributes are walked here, and the element's children are not read.
		while (ElementReader.MoveToNextAttribute())
		{
			string name = ElementReader.ReadName();
			if (name == null)
				SkipUnknownElement();
			else if (name == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
				font.Height = ElementReader.ReadInt32();
			else if (name == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
				font.Title = ElementReader.ReadString();
			else if (name == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
				font.Width = ElementReader.ReadInt32();
			else if (name == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
				font.Description = ElementReader.ReadString();
			else
				SkipUnknownElement();
		}
		// Returning the argument lets callers create, fill and cast the descriptor in one
		// expression.
		return font;
	}

	/// <summary>
	/// Maps the attribute value to a strike style: the second match gives Single, the third gives
	/// Double, and every other value, null included, gives No.
	/// </summary>
	private DmlTextStrike ReadStrike()
	{
		// Key passed to DecryptString for the three values compared in this method.
		int key = 1;
		string value = ElementReader.ReadString();
		if (value == null)
			return DmlTextStrike.No;
		if (value == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
			return DmlTextStrike.No;
		if (value == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
			return DmlTextStrike.Single;
		if (value == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
			return DmlTextStrike.Double;
		// Any value that matches none of the three compares falls back to No.
		return DmlTextStrike.No;
	}

	/// <summary>
	/// Maps the attribute value to capitalization: the second match gives Small, the third gives
	/// All, and anything else gives None.
	/// </summary>
	private DmlCapitalization ReadCapitalization()
	{
		// Key passed to DecryptString for the three values compared in this method.
		int key = 13;
		string value = ElementReader.ReadString();
		if (value == null)
			return DmlCapitalization.None;
		if (value == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
			return DmlCapitalization.None;
		if (value == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
			return DmlCapitalization.Small;
		if (value == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
			return DmlCapitalization.All;
		// Any value that matches none of the three compares falls back to None.
		return DmlCapitalization.None;
	}

	/// <summary>
	/// Reads a field element: two attributes with defaults, then children for run properties,
	/// paragraph properties and the label text.
	/// </summary>
	private ItemDescriptor ReadField()
	{
		// Key passed to DecryptString for the attribute names and every child name in this method.
		int key = 14;
		ItemDescriptor field = new ItemDescriptor();
		// A missing identifier attribute leaves Guid.Empty, and a missing description leaves an
		// empty string.
		field.Identifier = ElementReader.GetAttribute(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), Guid.Empty);
		field.Description = ElementReader.GetAttribute(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), string.Empty);
		// Loops over the field's children; null or unmatched names are skipped whole.
		while (ElementReader.ReadToNextChild(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key)))
		{
			string name = ElementReader.ReadName();
			if (name == null)
				SkipUnknownElement();
			else if (name == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
				ReadRunProperties(field.Properties);
			else if (name == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
				ReadParagraphProperties(field.Context);
			else if (name == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
				field.Label = field.Attributes + ElementReader.ReadText();
			else
				SkipUnknownElement();
		}
		// A field with no matching children keeps its defaults and attribute values.
		return field;
	}

	/// <summary>
	/// Fills paragraph properties from the current element's attributes, then from its children.
	/// Default run properties and three spacing values come from children, and the remaining known
	/// children are skipped.
	/// </summary>
	private void ReadParagraphProperties(ParagraphProperties properties)
	{
		// Key passed to DecryptString for the names in both lookup tables of this method.
		int key = 8;
		// Captured before the attributes are walked, since ReadName inside that loop returns
		// attribute names; the child loop is bounded by this name.
		string elementName = ElementReader.ReadName();
		while (ElementReader.MoveToNextAttribute())
		{
			string name = ElementReader.ReadName();
			if (name == null)
			{
				// An attribute without a name is passed over, and the loop moves to the next
				// attribute.
				IgnoreUnknown();
				continue;
			}
			// Shared static table, filled on the first call that reaches this point.
			if (LookupTables.StringCodeTable80 == null)
			{
				// Capacity 11 matches the codes 0 through 10 added below.
				Dictionary<string, int> table = new Dictionary<string, int>(11);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 0);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 1);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 2);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 3);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 4);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 5);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 6);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 7);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 8);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 9);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 10);
				LookupTables.StringCodeTable80 = table;
			}
			int index;
			// An attribute missing from the table is ignored rather than read.
			if (!LookupTables.StringCodeTable80.TryGetValue(name, out index))
			{
				IgnoreUnknown();
				continue;
			}
			switch (index)
			{
				case 0:
					// Alignment and font alignment go through enum helpers; the other attributes
					// are read directly as integers or booleans.
					properties.Alignment = ReadAlignment();
					break;
				case 1:
					properties.MarginRight = ElementReader.ReadInt32();
					break;
				case 2:
					properties.RightToLeft = ElementReader.ReadBoolean();
					break;
				case 3:
					properties.HangingPunctuation = ElementReader.ReadBoolean();
					break;
				case 4:
					properties.FontAlignment = ReadFontAlignment();
					break;
				case 5:
					properties.Level = ElementReader.ReadInt32();
					break;
				case 6:
					properties.EastAsianLineBreak = ElementReader.ReadBoolean();
					break;
				case 7:
					properties.DefaultTabSize = ElementReader.ReadInt32();
					break;
				case 8:
					properties.Indent = ElementReader.ReadInt32();
					break;
				case 9:
					properties.MarginLeft = ElementReader.ReadInt32();
					break;
				case 10:
					properties.LatinLineBreak = ElementReader.ReadBoolean();
					break;
				default:
					IgnoreUnknown();
					break;
			}
		}
		// The child pass runs over the element named before the attribute loop.
		while (ElementReader.ReadToNextChild(elementName))
		{
			string name = ElementReader.ReadName();
			if (name == null)
			{
				// In this loop, null and unmatched child names are handed to IgnoreUnknown.
				IgnoreUnknown();
				continue;
			}
			// Shared static table, filled on the first call that reaches this point.
			if (LookupTables.StringCodeTable81 == null)
			{
				// Capacity 17 matches the codes 0 through 16 added below.
				Dictionary<string, int> table = new Dictionary<string, int>(17);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 0);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 1);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 2);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 3);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 4);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 5);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 6);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 7);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 8);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 9);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 10);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 11);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 12);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 13);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 14);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 15);
				table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 16);
				LookupTables.StringCodeTable81 = table;
			}
			int index;
			if (!LookupTables.StringCodeTable81.TryGetValue(name, out index))
			{
				IgnoreUnknown();
				continue;
			}
			switch (index)
			{
				case 0:
					// The nested default run properties are read by the full run-properties
					// reader, attributes and children included.
					ReadRunProperties(properties.DefaultRunProperties);
					break;
				case 1:
					// The three spacing codes share ReadSpacing; each assignment can be null when
					// no usable child was found.
					properties.SpaceAfter = ReadSpacing();
					break;
				case 2:
					properties.LineSpacing = ReadSpacing();
					break;
				case 3:
					properties.SpaceBefore = ReadSpacing();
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
					// Codes 4 to 16 are consumed without storing anything.
					SkipElement();
					break;
				default:
					IgnoreUnknown();
					break;
			}
		}
	}

	/// <summary>
	/// Returns a spacing value from the current element's children, or null if none gives one. A
	/// later matching child replaces an earlier one.
	/// </summary>
	private PropertyValueBase ReadSpacing()
	{
		// Key passed to DecryptString for the two child names and their attribute names.
		int key = 3;
		PropertyValueBase result = null;
		// The element name is captured first and bounds the child loop.
		string elementName = ElementReader.ReadName();
		while (ElementReader.ReadToNextChild(elementName))
		{
			string name = ElementReader.ReadName();
			if (name == null)
			{
				// Null or unmatched children are skipped, and the result is left unchanged.
				SkipUnknownElement();
			}
			else if (name == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
			{
				// A missing attribute defaults to 100000, so this branch always yields a value.
				// For example, 50000 in the markup becomes ScaledValue(50000).
				double points = ElementReader.GetAttribute(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 100000d);
				DimensionHolder holder = new DimensionHolder();
				holder.Value = new ScaledValue(points);
				result = holder;
			}
			else if (name == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
			{
				// A missing attribute defaults to -1, which the check below rejects.
				int percent = ElementReader.GetAttribute(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), -1);
				// Only positive values give a result. For example, 90000 becomes Percent(90000),
				// while 0 or a missing attribute keeps any earlier result, or null if there was
				// none.
				if (percent > 0)
				{
					VectorPropertyValue value = new VectorPropertyValue();
					value.Value = new Percent(percent);
					result = value;
				}
			}
			else
			{
				SkipUnknownElement();
			}
		}
		// Null is returned when the element had no children or no child gave a value.
		return result;
	}

	/// <summary>
	/// Maps the attribute value to font alignment: the first match gives Automatic, the next three
	/// give Top, Center and Bottom, and null, the fifth match and any other string give Baseline.
	/// </summary>
	private DmlFontAlignment ReadFontAlignment()
	{
		// Key passed to DecryptString for the five values compared in this method.
		int key = 10;
		string value = ElementReader.ReadString();
		if (value == null)
			return DmlFontAlignment.Baseline;
		if (value == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
			return DmlFontAlignment.Automatic;
		if (value == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
			return DmlFontAlignment.Top;
		if (value == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
			return DmlFontAlignment.Center;
		if (value == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
			return DmlFontAlignment.Bottom;
		if (value == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
			return DmlFontAlignment.Baseline;
		// Any value that matches none of the five compares falls back to Baseline.
		return DmlFontAlignment.Baseline;
	}

	/// <summary>
	/// Maps the attribute value to one of seven paragraph alignments through a lazily built table,
	/// with Left for null, unmatched and out-of-range codes.
	/// </summary>
	private DmlTextAlignment ReadAlignment()
	{
		// Key passed to DecryptString for the table entries built in this method.
		int key = 14;
		// A null value returns Left before the table is built or used.
		string value = ElementReader.ReadString();
		if (value == null)
			return DmlTextAlignment.Left;
		// Shared static table, filled on the first call that reaches this point.
		if (LookupTables.StringCodeTable82 == null)
		{
			// Capacity 7 matches the codes 0 through 6 added below.
			Dictionary<string, int> table = new Dictionary<string, int>(7);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 0);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 1);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 2);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 3);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 4);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 5);
			table.Add(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key), 6);
			LookupTables.StringCodeTable82 = table;
		}
		int index;
		// A value missing from the table yields Left.
		if (!LookupTables.StringCodeTable82.TryGetValue(value, out index))
			return DmlTextAlignment.Left;
		// Code order in the table decides the mapping, so reordering the Add calls changes the
		// result.
		switch (index)
		{
			case 0:
				return DmlTextAlignment.Left;
			case 1:
				return DmlTextAlignment.Center;
			case 2:
				return DmlTextAlignment.Right;
			case 3:
				return DmlTextAlignment.Justified;
			case 4:
				return DmlTextAlignment.JustifiedLow;
			case 5:
				return DmlTextAlignment.Distributed;
			case 6:
				return DmlTextAlignment.ThaiDistributed;
		}
		return DmlTextAlignment.Left;
	}

	/// <summary>
	/// Reads a line-break element; its only stored content is run properties, which are read from a
	/// matching child into the new object.
	/// </summary>
	private NullMetafilePlayer ReadBreak()
	{
		// Key passed to DecryptString for the element name and the child name compared in this
		// method.
		int key = 7;
		NullMetafilePlayer lineBreak = new NullMetafilePlayer();
		// Loops over the break's children; null or unmatched names are skipped whole.
		while (ElementReader.ReadToNextChild(PdfNamedAction.DecryptString("sPK2vqD7GhTO", key)))
		{
			string name = ElementReader.ReadName();
			if (name == null)
				SkipUnknownElement();
			else if (name == PdfNamedAction.DecryptString("sPK2vqD7GhTO", key))
				ReadRunProperties(lineBreak.Properties);
			else
				SkipUnknownElement();
		}
		// A break without a properties child keeps the defaults of its Properties object.
		return lineBreak;
	}
}
