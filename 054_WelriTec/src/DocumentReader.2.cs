/*
 * Builds a Document from an XML-like token stream by holding all per-import state and offering
 * attribute readers that helper passes call while walking the input. The state includes the
 * current cursor, the list of open paragraphs, the style registry, the section list and context
 * flags. ImportSections drives the import: it resets the registry and section list, hands this
 * reader to several helper passes in a fixed order, adds a default section if the lookup fails,
 * and then applies protection and trailing paragraphs. Each Read* method looks at the cursor's
 * current attribute or element name, writes what it recognises into a property set, and returns
 * true only when it consumed that name, so callers can try readers one after another.
 * ReadFrameSize stores frame width and height on the instance, and ReadDimensions later uses them
 * for aspect-ratio scaling, leaving its results in static fields shared by every instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class OdtDocumentReader
{
	/// <summary>
	/// Wraps the input stream given to the constructor; handed out through GetTokenReader to the
	/// helper passes.
	/// </summary>
	private readonly spr᭕ tokenReader;

	private readonly Document document;

	/// <summary>
	/// Null until SetCurrentCursor is called. Every reader method that takes an OdtDocumentReader
	/// instead of a cursor reads from this one, so it must be set first.
	/// </summary>
	private BookmarkCursor currentCursor;

	/// <summary>
	/// Paragraphs opened so far. ReadElement and AttachToParagraph treat the last entry as the
	/// target for content that arrives at body level.
	/// </summary>
	private ArrayList paragraphs;

	private readonly sprṈ styleRegistry;

	/// <summary>
	/// ImportSections looks up an entry here after the helper passes run, and AddDefaultSection
	/// appends to it when that lookup returns null.
	/// </summary>
	private readonly RunSectionCollection sectionList;

	private readonly hn importOptions;

	private aau importContext;

	private string currentStyleName;

	private bool isInTable;

	private bool isInParagraph;

	private bool isInSection;

	private bool isInHeader;

	private bool isInTextBox;

	private bool isInFooter;

	/// <summary>
	/// Starts at 1 in the constructor.
	/// </summary>
	private int nestingLevel;

	/// <summary>
	/// Starts at -1 in the constructor.
	/// </summary>
	private int columnIndex;

	private readonly Stack nestingStack = new Stack();

	private readonly Hashtable namedProperties = new Hashtable();

	private readonly Hashtable sharedAttributeTable = new Hashtable();

	/// <summary>
	/// NaN until ReadFrameSize reads a width. ReadDimensions divides width by height, and with a
	/// NaN ratio both of its scaling comparisons are false, so no scaling happens.
	/// </summary>
	private double frameWidth;

	private double frameHeight;

	private string pendingAlignment;

	private bool isFirstRun;

	/// <summary>
	/// When true at the end of ImportSections, the document is set to allow only form fields, and
	/// sections get an extra SectPr setting.
	/// </summary>
	private bool isLastChild;

	/// <summary>
	/// Set by ReadFontDeclarations only while it reads that element's children, then reset to null.
	/// </summary>
	private string pendingFontName;

	private string pendingLanguage;

	private adn pendingDocumentPart;

	/// <summary>
	/// ReadElement sets this to true around the field handlers, so code called inside them can tell
	/// it is within a field.
	/// </summary>
	private bool isFieldOpen;

	/// <summary>
	/// Static results of the last ReadDimensions call, shared across all instances. Width and
	/// height hold the raw third and fourth bounds, not the computed extents.
	/// </summary>
	internal static int lastShapeWidth;

	internal static int lastShapeHeight;

	internal static double lastScale;

	internal static bool isScaledByWidth;

	internal static bool isScaledByHeight;

	/// <summary>
	/// Split characters for the transform-style text parsed in ReadFontAttributes.
	/// </summary>
	private static readonly char[] separators;

	private bool isRootFlag = true;

	private int sectionIndex;

	private int pageIndex;

	internal Hashtable fieldResults = new Hashtable();

	internal static string defaultFontName;

	private Hashtable pendingProperties;

	private ListContext pendingShapeFactory;

	internal Field currentField;

	/// <summary>
	/// Clears the target document's sections so the import starts from an empty section list.
	/// </summary>
	internal OdtDocumentReader(Stream stream, Document document)
	{
		paragraphs = new ArrayList();
		styleRegistry = new sprṈ();
		sectionList = new RunSectionCollection();
		importOptions = new hn();
		tokenReader = new spr᭕(stream);
		this.document = document;
		this.document.Sections.Clear();
		sectionIndex = 0;
		nestingLevel = 1;
		columnIndex = -1;
		frameWidth = double.NaN;
		frameHeight = double.NaN;
	}

	/// <summary>
	/// Runs the helper passes in a fixed order, each taking this reader as shared state. The
	/// section lookup and default-section check come after four passes and before the last one.
	/// Afterwards every section except the last gets an empty paragraph appended, so consecutive
	/// sections stay separated by a paragraph.
	/// </summary>
	internal void ImportSections()
	{
		int key = 12;
		GetStyleRegistry().ᜂ();
		GetBookmarkList().Clear();
		document.Settings.iyk = 1134f;
		document.Settings.ᜀ(false);
		sprᮋ.ᜁ(this);
		iw.ᜄ(this);
		sprᳰ.ᜅ(this);
		ta.ᜀ(this);
		// AddDefaultSection registers a style and a section under a name. Doing that here means
		// the last pass and the section loop always have at least one section entry to work with.
		if (GetBookmarkList().ᜀ(BookmarkStart.b("", key)) == null)
		{
			AddDefaultSection();
		}
		sprᤄ.ᜅ(this);
		if (isLastChild)
		{
			document.EnforceDocProt = true;
			document.ProtectionType = WelriTec.ProtectionType.AllowOnlyFormFields;
		}
		foreach (Section section in document.Sections)
		{
			// Adds the SectPr setting only where attribute 2390 is absent, so a value already read
			// from the input is kept.
			if (isLastChild && section.SectPr.ᜐ(2390) == null)
			{
				section.SectPr.ᜈ(true);
			}
			if (!section.IsLastChild)
			{
				section.Body.Paragraphs.Add(new Paragraph(document));
			}
		}
	}

	/// <summary>
	/// Creates a style, registers it, and builds a SectionInfo that shares the style's name and its
	/// bps() value and wraps a new Section. The SectionInfo is then appended to the section list.
	/// </summary>
	private void AddDefaultSection()
	{
		int key = 9;
		sprḛ style = new sprḛ();
		style.ᜊ(BookmarkStart.b("", key));
		styleRegistry.ᜀ(style, false, true);
		SectionInfo sectionInfo = new SectionInfo();
		sectionInfo.ᜊ(BookmarkStart.b("", key));
		sectionInfo.ᜁ(style.bps());
		sectionInfo.ᜀ(new Section(document));
		sectionList.Add(sectionInfo);
	}

	/// <summary>
	/// Recognises two attribute names and returns false for anything else, including a null name.
	/// In the first branch the value comparisons run in order, so if both match, attribute 1060 and
	/// format.ᜁ end up false.
	/// </summary>
	internal static bool ReadParagraphFormat(BookmarkCursor cursor, FormatBase format, ParagraphFormat paragraphFormat)
	{
		int key = 11;
		string name = cursor.ᜭ();
		if (name == null)
		{
			return false;
		}
		if (name == BookmarkStart.b("", key))
		{
			if (cursor.ᜪ() == BookmarkStart.b("", key))
			{
				paragraphFormat.SetAttr(1060, true);
				format.ᜁ(true);
			}
			if (cursor.ᜪ() == BookmarkStart.b("", key))
			{
				paragraphFormat.SetAttr(1060, false);
				format.ᜁ(false);
			}
			format.ᜂ(cursor.ᜪ() == BookmarkStart.b("", key));
			return true;
		}
		if (name == BookmarkStart.b("", key))
		{
			format.ᜀ(cursor.ᜪ() == BookmarkStart.b("", key));
			format.ᜄ(cursor.ᜪ() == BookmarkStart.b("", key));
			return true;
		}
		return false;
	}

	/// <summary>
	/// The first name applies one value to all four components and the other four names set one
	/// component each. Every new value comes from BorderSource.ᜀ combining the component's existing
	/// value with the attribute text.
	/// </summary>
	internal static bool ReadTextSpacing(BookmarkCursor cursor, CoordinateValue value)
	{
		int key = 5;
		string name = cursor.ᜭ();
		if (name == null)
		{
			return false;
		}
		if (name == BookmarkStart.b("", key))
		{
			value.ᜂ(BorderSource.ᜀ(value.ᜁ(), cursor.ᜪ()));
			value.ᜀ(BorderSource.ᜀ(value.ᜃ(), cursor.ᜪ()));
			value.ᜃ(BorderSource.ᜀ(value.ᜂ(), cursor.ᜪ()));
			value.ᜁ(BorderSource.ᜀ(value.ᜀ(), cursor.ᜪ()));
			return true;
		}
		if (name == BookmarkStart.b("", key))
		{
			value.ᜂ(BorderSource.ᜀ(value.ᜁ(), cursor.ᜪ()));
			return true;
		}
		if (name == BookmarkStart.b("", key))
		{
			value.ᜀ(BorderSource.ᜀ(value.ᜃ(), cursor.ᜪ()));
			return true;
		}
		if (name == BookmarkStart.b("", key))
		{
			value.ᜃ(BorderSource.ᜀ(value.ᜂ(), cursor.ᜪ()));
			return true;
		}
		if (name == BookmarkStart.b("", key))
		{
			value.ᜁ(BorderSource.ᜀ(value.ᜀ(), cursor.ᜪ()));
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same layout as ReadTextSpacing: one name sets all four components, four names set one each.
	/// Here each value is the attribute text converted by ValueConverter.ᜎ, without using the
	/// previous value.
	/// </summary>
	internal static bool ReadCharacterBorders(BookmarkCursor cursor, SizeValue value)
	{
		int key = 6;
		string name = cursor.ᜭ();
		if (name == null)
		{
			return false;
		}
		if (name == BookmarkStart.b("", key))
		{
			value.ᜁ(ValueConverter.ᜎ(cursor.ᜪ()));
			value.ᜃ(ValueConverter.ᜎ(cursor.ᜪ()));
			value.ᜂ(ValueConverter.ᜎ(cursor.ᜪ()));
			value.ᜀ(ValueConverter.ᜎ(cursor.ᜪ()));
			return true;
		}
		if (name == BookmarkStart.b("", key))
		{
			value.ᜁ(ValueConverter.ᜎ(cursor.ᜪ()));
			return true;
		}
		if (name == BookmarkStart.b("", key))
		{
			value.ᜃ(ValueConverter.ᜎ(cursor.ᜪ()));
			return true;
		}
		if (name == BookmarkStart.b("", key))
		{
			value.ᜂ(ValueConverter.ᜎ(cursor.ᜪ()));
			return true;
		}
		if (name == BookmarkStart.b("", key))
		{
			value.ᜀ(ValueConverter.ᜎ(cursor.ᜪ()));
			return true;
		}
		return false;
	}

	/// <summary>
	/// Frame size is tried before offsets, and the first reader that consumes the name ends the
	/// search.
	/// </summary>
	internal bool ReadParagraphStyle(BookmarkCursor cursor, sprᷬ properties)
	{
		if (ReadFrameSize(cursor, properties))
		{
			return true;
		}
		return ReadOffsetAttributes(cursor, properties);
	}

	/// <summary>
	/// Stores the two values that ReadFontAttributes later uses as the starting x and y, attributes
	/// 4129 and 4130.
	/// </summary>
	private static bool ReadOffsetAttributes(BookmarkCursor cursor, sprᷬ properties)
	{
		int key = 1;
		string name = cursor.ᜭ();
		if (name == null)
		{
			return false;
		}
		if (name == BookmarkStart.b("", key))
		{
			properties.SetAttr(4129, ValueConverter.ᜎ(cursor.ᜪ()));
			return true;
		}
		if (name == BookmarkStart.b("", key))
		{
			properties.SetAttr(4130, ValueConverter.ᜎ(cursor.ᜪ()));
			return true;
		}
		return false;
	}

	/// <summary>
	/// Parses transform text into translation and rotation, which are then written back as
	/// attributes 4129, 4130 and 4. If the input text fails StringHelper.ᜋ, the method returns
	/// before any attribute is changed.
	/// </summary>
	internal static void ReadFontAttributes(sprᷬ properties, string value)
	{
		int key = 3;
		if (!StringHelper.ᜋ(value))
		{
			return;
		}
		// The chained replacements rewrite the text before it is split on '(', ')' and '|'. After
		// that, keywords and their numbers appear as separate tokens.
		string[] parts = value.Replace(BookmarkStart.b("", key), "")
			.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key))
			.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key))
			.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key))
			.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key))
			.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key))
			.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key))
			.Split(separators);
		// Starts from values already stored, so translations and rotations add to what
		// ReadOffsetAttributes or earlier calls recorded. A missing attribute counts as 0.
		double x = properties.ᜐ(4129) == null ? 0.0 : (double)properties.ᜐ(4129);
		double y = properties.ᜐ(4130) == null ? 0.0 : (double)properties.ᜐ(4130);
		double rotation = properties.ᜐ(4) == null ? 0.0 : UnitConverter.ᜁ((int)properties.ᜐ(4));
		for (int i = 0; i < parts.Length; i++)
		{
			string token = parts[i];
			if (!StringHelper.ᜋ(token))
			{
				continue;
			}
			// This keyword uses the next two tokens as x and y offsets, and advancing i by hand
			// makes the loop skip over them.
			if (token == BookmarkStart.b("", key))
			{
				x += ValueConverter.ᜎ(parts[++i]);
				y += ValueConverter.ᜎ(parts[++i]);
			}
			else if (token == BookmarkStart.b("", key))
			{
				// Converts the next token from radians to degrees with the sign flipped. For
				// example, 1.5708 adds about -90 to the rotation.
				rotation += -(180.0 * sprẦ.ᜐ(parts[++i])) / Math.PI;
			}
		}
		properties.SetAttr(4129, x);
		properties.SetAttr(4130, y);
		properties.SetAttr(4, UnitConverter.ᜄ(rotation));
	}

	/// <summary>
	/// Saves the width and height on the instance as well as in attributes 4131 and 4132, so
	/// ReadDimensions can compute the frame ratio later.
	/// </summary>
	private bool ReadFrameSize(BookmarkCursor cursor, sprᷬ properties)
	{
		int key = 6;
		string name = cursor.ᜭ();
		if (name == null)
		{
			return false;
		}
		if (name == BookmarkStart.b("", key))
		{
			frameWidth = ValueConverter.ᜎ(cursor.ᜪ());
			properties.SetAttr(4131, frameWidth);
			return true;
		}
		if (name == BookmarkStart.b("", key))
		{
			frameHeight = ValueConverter.ᜎ(cursor.ᜪ());
			properties.SetAttr(4132, frameHeight);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Both names are reported as consumed without storing anything, so they are ignored silently
	/// rather than passed on to other readers.
	/// </summary>
	internal static bool ReadNumberingAttributes(BookmarkCursor cursor, sprᷬ properties)
	{
		int key = 19;
		string name = cursor.ᜭ();
		if (name == null)
		{
			return false;
		}
		if (name == BookmarkStart.b("", key))
		{
			return true;
		}
		return name == BookmarkStart.b("", key);
	}

	/// <summary>
	/// Returns true for the recognised name even when neither value comparison matches. In that
	/// case nothing is stored.
	/// </summary>
	internal static bool ReadPageAttributes(OdtDocumentReader reader, sprᷬ properties)
	{
		int key = 11;
		BookmarkCursor cursor = reader.GetCurrentCursor();
		string name = cursor.ᜭ();
		if (name == null)
		{
			return false;
		}
		// One value makes the object inline (attribute 4097). Another makes both horizontal and
		// vertical positions relative to the page (912 and 914).
		if (name == BookmarkStart.b("", key))
		{
			if (cursor.ᜪ() == BookmarkStart.b("", key))
			{
				properties.SetAttr(4097, WelriTec.Documents.TextWrappingStyle.Inline);
			}
			if (cursor.ᜪ() == BookmarkStart.b("", key))
			{
				properties.SetAttr(912, WelriTec.RelativeHorizontalPosition.Page);
				properties.SetAttr(914, WelriTec.RelativeVerticalPosition.Page);
			}
			return true;
		}
		return false;
	}

	internal static bool ReadSectionAttributes(OdtDocumentReader reader, sprᷬ properties)
	{
		int key = 16;
		BookmarkCursor cursor = reader.GetCurrentCursor();
		// Tries the style-name attribute first. If that matches, the current style name is updated
		// and the table lookup is skipped.
		if (reader.ReadFieldInstruction(cursor))
		{
			return true;
		}
		string name = cursor.ᜭ();
		if (name == null)
		{
			return false;
		}
		// Builds the name-to-index table once and keeps it in a static field for later calls. Only
		// indices 0 and 1 have an effect; names mapping to 2–11 return false.
		if (LookupTables.ᠭ == null)
		{
			LookupTables.ᠭ = new Dictionary<string, int>(12)
			{
				{ BookmarkStart.b("", key), 0 },
				{ BookmarkStart.b("", key), 1 },
				{ BookmarkStart.b("", key), 2 },
				{ BookmarkStart.b("", key), 3 },
				{ BookmarkStart.b("", key), 4 },
				{ BookmarkStart.b("", key), 5 },
				{ BookmarkStart.b("", key), 6 },
				{ BookmarkStart.b("", key), 7 },
				{ BookmarkStart.b("", key), 8 },
				{ BookmarkStart.b("", key), 9 },
				{ BookmarkStart.b("", key), 10 },
				{ BookmarkStart.b("", key), 11 }
			};
		}
		int index;
		if (!LookupTables.ᠭ.TryGetValue(name, out index))
		{
			return false;
		}
		switch (index)
		{
		case 0:
			properties.SetAttr(4154, (long)cursor.ᜩ());
			return true;
		case 1:
		{
			// Converts the value with access to the property set, then stores it in attribute 4 in
			// the unit UnitConverter.ᜄ produces.
			double size = ValueConverter.ᜀ(cursor.ᜪ(), properties);
			properties.SetAttr(4, UnitConverter.ᜄ(size));
			return true;
		}
		default:
			return false;
		}
	}

	/// <summary>
	/// The first name converts the value and maps it through AlignmentFormatter before storing it.
	/// The second passes the raw text to ᜉ.
	/// </summary>
	internal static bool ReadRunAttributes(BookmarkCursor cursor, ContentElement element)
	{
		int key = 16;
		string name = cursor.ᜭ();
		if (name == null)
		{
			return false;
		}
		if (name == BookmarkStart.b("", key))
		{
			element.ᜊ(AlignmentFormatter.ᜄ(ValueConverter.ᜄ(cursor.ᜪ())));
			return true;
		}
		if (name == BookmarkStart.b("", key))
		{
			element.ᜉ(cursor.ᜪ());
			return true;
		}
		return false;
	}

	/// <summary>
	/// On a match the converted value becomes the current style name, which later code reads
	/// through GetCurrentStyleName.
	/// </summary>
	internal bool ReadFieldInstruction(BookmarkCursor cursor)
	{
		int key = 9;
		if (cursor.ᜭ() == BookmarkStart.b("", key))
		{
			SetCurrentStyleName(ValueConverter.ᜄ(cursor.ᜪ()));
			return true;
		}
		return false;
	}

	/// <summary>
	/// Both spacing objects of the table get a chance first. The last name then sets all four
	/// spacing values to one number and marks each of them as set.
	/// </summary>
	internal static bool ReadTableAttributes(BookmarkCursor cursor, lo table)
	{
		int key = 16;
		if (ReadSpacing(cursor, table.ᜁ()))
		{
			return true;
		}
		if (ReadSpacing(cursor, table.ᜀ()))
		{
			return true;
		}
		if (cursor.ᜭ() != BookmarkStart.b("", key))
		{
			return false;
		}
		double value = ValueConverter.ᜎ(cursor.ᜪ());
		table.ᜁ().ᜀ(value);
		table.ᜁ().ᜁ(value);
		table.ᜀ().ᜁ(value);
		table.ᜀ().ᜀ(value);
		table.ᜀ().ᜀ(true);
		table.ᜀ().ᜁ(true);
		table.ᜁ().ᜁ(true);
		table.ᜁ().ᜀ(true);
		return true;
	}

	/// <summary>
	/// Dispatches the current child element to a handler. Non-group shapes are refused at once so
	/// their own readers deal with them.
	/// </summary>
	internal static bool ReadElement(OdtDocumentReader reader, DocumentObject element, CharacterFormat characterFormat, WelriTec.Documents.Style style)
	{
		int key = 1;
		if (element is ShapeObject && !(element is ShapeGroup))
		{
			return false;
		}
		BookmarkCursor cursor = reader.GetCurrentCursor();
		DocumentObject target = element;
		string prefix = cursor.ᜣ();
		string localName = cursor.ᜭ();
		// When the container is a Body and the element is one of the listed names, the content
		// goes into a paragraph instead of the body. That is the last tracked paragraph, or the
		// body's last paragraph, created and tracked here if the body has none.
		if (element is Body
			&& ((prefix == BookmarkStart.b("", key) && localName == BookmarkStart.b("", key))
				|| localName == BookmarkStart.b("", key)
				|| localName == BookmarkStart.b("", key)
				|| localName == BookmarkStart.b("", key)
				|| localName == BookmarkStart.b("", key)
				|| localName == BookmarkStart.b("", key)
				|| localName == BookmarkStart.b("", key)
				|| localName == BookmarkStart.b("", key)
				|| localName == BookmarkStart.b("", key)
				|| localName == BookmarkStart.b("", key)
				|| localName == BookmarkStart.b("", key)
				|| localName == BookmarkStart.b("", key)
				|| localName == BookmarkStart.b("", key)
				|| localName == BookmarkStart.b("", key)
				|| localName == BookmarkStart.b("", key)
				|| localName == BookmarkStart.b("", key)))
		{
			if (reader.GetParagraphs().Count != 0)
			{
				target = (Paragraph)reader.GetParagraphs()[reader.GetParagraphs().Count - 1];
			}
			else
			{
				Body body = (Body)element;
				if (body.LastParagraph == null)
				{
					((DocumentObject)body).ᜀ((IDocumentObject)new Paragraph(reader.GetDocument()));
					reader.GetParagraphs().Add(body.LastParagraph);
				}
				target = body.LastParagraph;
			}
		}
		string name = cursor.ᜭ();
		if (name == null)
		{
			return false;
		}
		// Lazily built static table mapping 18 element names to handler indices.
		if (LookupTables.ᠮ == null)
		{
			LookupTables.ᠮ = new Dictionary<string, int>(18)
			{
				{ BookmarkStart.b("", key), 0 },
				{ BookmarkStart.b("", key), 1 },
				{ BookmarkStart.b("", key), 2 },
				{ BookmarkStart.b("", key), 3 },
				{ BookmarkStart.b("", key), 4 },
				{ BookmarkStart.b("", key), 5 },
				{ BookmarkStart.b("", key), 6 },
				{ BookmarkStart.b("", key), 7 },
				{ BookmarkStart.b("", key), 8 },
				{ BookmarkStart.b("", key), 9 },
				{ BookmarkStart.b("", key), 10 },
				{ BookmarkStart.b("", key), 11 },
				{ BookmarkStart.b("", key), 12 },
				{ BookmarkStart.b("", key), 13 },
				{ BookmarkStart.b("", key), 14 },
				{ BookmarkStart.b("", key), 15 },
				{ BookmarkStart.b("", key), 16 },
				{ BookmarkStart.b("", key), 17 }
			};
		}
		int index;
		if (!LookupTables.ᠮ.TryGetValue(name, out index))
		{
			return false;
		}
		switch (index)
		{
		case 0:
			rf.ᜀ(reader, target, characterFormat);
			return true;
		case 1:
			return ReadFontDeclarations(reader, target);
		case 2:
			rg.ᜀ(reader, target, characterFormat);
			return true;
		case 3:
			StyleApplier.ᜀ(reader, target, characterFormat, style);
			return true;
		case 4:
			sprᵭ.ᜀ(reader, target, characterFormat);
			return true;
		case 5:
			sprᢵ.ᜀ(reader, target, characterFormat);
			return true;
		case 6:
			// Field handlers run with the field-open flag set to true and return it to false
			// afterwards. Cases 6 to 12 all follow this pattern.
			reader.SetIsFieldOpen(true);
			aat.ᜀ(reader, target, characterFormat);
			reader.SetIsFieldOpen(false);
			return true;
		case 7:
		case 8:
			reader.SetIsFieldOpen(true);
			iv.ᜀ(reader, target, characterFormat);
			reader.SetIsFieldOpen(false);
			return true;
		case 9:
		case 10:
		case 11:
		{
			reader.SetIsFieldOpen(true);
			ace reader2 = new ace();
			// The shared handler for indices 9–11 is set up according to which of those names is
			// current.
			reader2.ᜀ(cursor.ᜭ() == BookmarkStart.b("", key));
			reader2.ᜀ(reader, target, characterFormat);
			reader.SetIsFieldOpen(false);
			return true;
		}
		case 12:
		{
			reader.SetIsFieldOpen(true);
			adr reader3 = new adr();
			reader3.ᜀ(reader, target, characterFormat);
			reader.SetIsFieldOpen(false);
			return true;
		}
		case 13:
			// Recognised but not consumed, so the caller can handle this element another way.
			// Indices 14–17 are consumed with no action.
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
	/// Stores the cursor's value for the matching attribute in attribute 897.
	/// </summary>
	internal bool ReadAnchorAttribute(sprᷬ properties)
	{
		int key = 11;
		BookmarkCursor cursor = GetCurrentCursor();
		if (cursor.ᜭ() == BookmarkStart.b("", key))
		{
			properties.SetAttr(897, cursor.ᜢ());
			return true;
		}
		return false;
	}

	/// <summary>
	/// Works only when the element prefix matches. It reads the font name (converted) and language
	/// (raw) from the attributes; if a name repeats, the last value wins, and a missing one stays
	/// an empty string.
	/// </summary>
	private static bool ReadFontDeclarations(OdtDocumentReader reader, DocumentObject element)
	{
		int key = 14;
		BookmarkCursor cursor = reader.GetCurrentCursor();
		if (cursor.ᜣ() != BookmarkStart.b("", key))
		{
			return false;
		}
		string fontName = "";
		string language = "";
		while (cursor.ᜧ())
		{
			string name = cursor.ᜭ();
			if (name == null)
			{
				continue;
			}
			if (name == BookmarkStart.b("", key))
			{
				fontName = ValueConverter.ᜁ(cursor.ᜪ());
			}
			else if (name == BookmarkStart.b("", key))
			{
				language = cursor.ᜪ();
			}
		}
		// Makes the font and language visible to child handlers through the reader while the
		// children are read. They are cleared afterwards so later content does not inherit them.
		reader.SetPendingFontName(fontName);
		reader.SetPendingLanguage(language);
		while (cursor.ᜃ(BookmarkStart.b("", key)))
		{
			if (cursor.ᜭ() == BookmarkStart.b("", key))
			{
				rg.ᜀ(reader, element, (CharacterFormat)null);
			}
			else
			{
				// Skips children other than the handled name so the loop can go on to the next
				// sibling.
				cursor.ᜂ();
			}
		}
		reader.SetPendingFontName(null);
		reader.SetPendingLanguage(null);
		return true;
	}

	/// <summary>
	/// Reads a space-separated box of up to four integers and stores its origin and its extents in
	/// attributes 4125–4128. It can stretch one extent to fit the frame's aspect ratio.
	/// </summary>
	internal static void ReadDimensions(OdtDocumentReader reader, string value, bool scaleWidth, bool scaleHeight, sprᷬ properties)
	{
		// The static scale results are reset before any early return, so they never keep values
		// from an earlier call.
		isScaledByWidth = false;
		isScaledByHeight = false;
		lastScale = 1.0;
		if (!StringHelper.ᜋ(value))
		{
			return;
		}
		string[] parts = value.Trim().Split(new char[1] { ' ' });
		int[] bounds = new int[4];
		for (int i = 0; i < parts.Length && i < 4; i++)
		{
			int number = sprẦ.ᜊ(parts[i]);
			// A parse failure ends the method with no attributes written. With fewer than four
			// numbers, the missing bounds stay 0.
			if (number == int.MinValue)
			{
				return;
			}
			bounds[i] = number;
		}
		int width = bounds[2] - bounds[0];
		int height = bounds[3] - bounds[1];
		lastShapeWidth = bounds[2];
		lastShapeHeight = bounds[3];
		if (height > 0)
		{
			// Example: bounds 0 0 1000 2000 and a 6 by 3 frame give ratio 0.5 and frame ratio 2.
			// With scaleWidth set, the width becomes 2000 and lastScale becomes 2.
			double ratio = (double)width / (double)height;
			double frameRatio = reader.GetFrameWidth() / reader.GetFrameHeight();
			if (scaleWidth && ratio < frameRatio)
			{
				width = (int)(width * frameRatio);
				lastScale = frameRatio;
				isScaledByWidth = true;
			}
			// The height test runs after the width test and uses the unchanged ratio, so at most
			// one of the two applies for a given ratio.
			if (scaleHeight && ratio > frameRatio)
			{
				height = (int)(height / frameRatio);
				lastScale = frameRatio;
				isScaledByHeight = true;
			}
		}
		// Only when ValueConverter.ᜀ accepts the pair are both extents passed through
		// ValueConverter.ᜊ; otherwise they are stored as computed.
		if (ValueConverter.ᜀ(width, height))
		{
			ValueConverter.ᜁ(width, height);
			width = ValueConverter.ᜊ(width);
			height = ValueConverter.ᜊ(height);
		}
		properties.SetAttr(4125, bounds[0]);
		properties.SetAttr(4126, bounds[1]);
		properties.SetAttr(4127, width);
		properties.SetAttr(4128, height);
	}

	/// <summary>
	/// One name hands the element name and the shape to ParagraphFormatter; the other passes the
	/// shape to sprᶎ.ᜁ.
	/// </summary>
	internal static bool ReadShape(OdtDocumentReader reader, ShapeObject shape)
	{
		int key = 0;
		BookmarkCursor cursor = reader.GetCurrentCursor();
		string name = cursor.ᜭ();
		if (name == null)
		{
			return false;
		}
		if (name == BookmarkStart.b("", key))
		{
			ParagraphFormatter.ᜀ(reader, cursor.ᜭ(), (DocumentObject)shape);
			return true;
		}
		if (name == BookmarkStart.b("", key))
		{
			sprᶎ.ᜁ(reader, shape, null);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Each recognised name stores one spacing value and sets the matching flag, so later code can
	/// tell an explicit value from a default.
	/// </summary>
	private static bool ReadSpacing(BookmarkCursor cursor, sprᷱ spacing)
	{
		int key = 18;
		string name = cursor.ᜭ();
		if (name == null)
		{
			return false;
		}
		if (name == BookmarkStart.b("", key))
		{
			spacing.ᜁ(ValueConverter.ᜎ(cursor.ᜪ()));
			spacing.ᜀ(true);
			return true;
		}
		if (name == BookmarkStart.b("", key))
		{
			spacing.ᜀ(ValueConverter.ᜎ(cursor.ᜪ()));
			spacing.ᜁ(true);
			return true;
		}
		return false;
	}

	private static bool ReadSpacing(BookmarkCursor cursor, sprᱴ spacing)
	{
		int key = 19;
		string name = cursor.ᜭ();
		if (name == null)
		{
			return false;
		}
		if (name == BookmarkStart.b("", key))
		{
			spacing.ᜀ(ValueConverter.ᜎ(cursor.ᜪ()));
			spacing.ᜁ(true);
			return true;
		}
		if (name == BookmarkStart.b("", key))
		{
			spacing.ᜁ(ValueConverter.ᜎ(cursor.ᜪ()));
			spacing.ᜀ(true);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Turns percentage font sizes into absolute sizes for one registry collection. The two flags
	/// choose which collection and its count are used.
	/// </summary>
	internal void ApplyRelativeFontSizes(bool styleSet, bool automaticSet)
	{
		int key = 16;
		int count = styleRegistry.ᜁ();
		if (!styleSet)
		{
			count = styleRegistry.ᜀ();
		}
		else if (automaticSet)
		{
			count = styleRegistry.ᜃ();
		}
		for (int i = 0; i < count; i++)
		{
			ContentElement item;
			if (!styleSet)
			{
				item = styleRegistry.ᜂ(i);
			}
			else if (automaticSet)
			{
				item = styleRegistry.ᜀ(i);
			}
			else
			{
				item = styleRegistry.ᜁ(i);
			}
			lm style = item as lm;
			// Only styles with a positive percentage and a format that lacks font size (attribute
			// 190) are changed; any other item is left as it is.
			if (style == null || style.flc() <= 0.0 || style.flb() == null || style.flb().HasValue(190))
			{
				continue;
			}
			int size = -1;
			string parentName = style.ckq();
			// Climbs the parent chain by name until an ancestor has a font size. The climb also
			// stops at a missing parent or at one whose bps() fails StringHelper.ᜋ.
			while (true)
			{
				lm parent = (lm)styleRegistry.ᜀ(parentName, style.cko());
				if (parent == null)
				{
					break;
				}
				if (parent.flb() != null && parent.flb().HasValue(190))
				{
					size = (int)parent.flb().FontSize;
					parentName = null;
				}
				else
				{
					// A parent whose name equals the compared string gets no further parent name,
					// which limits how far the chain is climbed.
					parentName = parentName == BookmarkStart.b("", key) ? null : parent.ckq();
				}
				if (!StringHelper.ᜋ(parent.bps()) || size != -1)
				{
					break;
				}
			}
			if (size == -1)
			{
				// Falls back to 20 when no ancestor has a size. Example: a parent size of 24 and a
				// percentage of 50 pass 12 to sprἋ.ᜂ.
				size = 20;
			}
			style.flb().SetAttr(190, (float)sprἋ.ᜂ(size * style.flc() / 100.0));
		}
	}

	internal static void InheritParagraphStyle(ParagraphBase paragraph, WelriTec.Documents.Style style)
	{
	}

	/// <summary>
	/// Scans the children of the matched element with a new cursor. It returns true at the first
	/// child with the target name and skips every other child.
	/// </summary>
	internal static bool IsOdtStream(Stream stream)
	{
		int key = 15;
		BookmarkCursor cursor = new BookmarkCursor(stream);
		while (cursor.ᜃ(BookmarkStart.b("", key)))
		{
			if (cursor.ᜭ() == BookmarkStart.b("", key))
			{
				return true;
			}
			cursor.ᜂ();
		}
		return false;
	}

	/// <summary>
	/// Returns true only when a matching child is found inside the matching outer element.
	/// Non-matching outer children are skipped.
	/// </summary>
	internal static bool IsOttStream(Stream stream)
	{
		int key = 11;
		BookmarkCursor cursor = new BookmarkCursor(stream);
		while (cursor.ᜃ(BookmarkStart.b("", key)))
		{
			if (cursor.ᜭ() == BookmarkStart.b("", key))
			{
				while (cursor.ᜃ(BookmarkStart.b("", key)))
				{
					if (cursor.ᜭ() == BookmarkStart.b("", key))
					{
						return true;
					}
					cursor.ᜂ();
				}
			}
			else
			{
				cursor.ᜂ();
			}
		}
		return false;
	}

	/// <summary>
	/// Decides using only the first line, compared in full. An empty stream or any other line gives
	/// Auto.
	/// </summary>
	internal static WelriTec.FileFormat DetectFileFormat(Stream stream)
	{
		int key = 0;
		StreamReader streamReader = new StreamReader(stream);
		string line = streamReader.ReadLine();
		if (line == null)
		{
			return WelriTec.FileFormat.Auto;
		}
		if (line == BookmarkStart.b("", key))
		{
			return WelriTec.FileFormat.Odt;
		}
		if (line == BookmarkStart.b("", key))
		{
			return WelriTec.FileFormat.Ott;
		}
		return WelriTec.FileFormat.Auto;
	}

	/// <summary>
	/// The shape goes into the last tracked paragraph if there is one, otherwise directly into a
	/// non-Body container. Failing both, it goes into a new paragraph that is tracked and added to
	/// the container if the container is not null.
	/// </summary>
	internal void AttachToParagraph(DocumentObject container, ShapeObject shape)
	{
		if (paragraphs.Count > 0)
		{
			AttachShapeContent(shape, (Paragraph)paragraphs[paragraphs.Count - 1]);
			return;
		}
		if (!(container is Body) && container != null)
		{
			AttachShapeContent(shape, container);
			return;
		}
		Paragraph paragraph = new Paragraph(document);
		AttachShapeContent(shape, paragraph);
		paragraphs.Add(paragraph);
		if (container != null)
		{
			container.ᜀ((IDocumentObject)paragraph);
		}
	}

	/// <summary>
	/// Images add their image data, text boxes add their inner text box, and every other shape type
	/// adds the shape itself.
	/// </summary>
	internal void AttachShapeContent(ShapeObject shape, DocumentObject target)
	{
		WelriTec.Documents.ShapeType shapeType = shape.ShapeType;
		if (shapeType == WelriTec.Documents.ShapeType.Image)
		{
			target.ᜀ((IDocumentObject)shape.ImageData);
			return;
		}
		if (shapeType == WelriTec.Documents.ShapeType.TextBox)
		{
			target.ᜀ((IDocumentObject)shape.InternerTextbox);
			return;
		}
		target.ᜀ((IDocumentObject)shape);
	}

	internal Document GetDocument()
	{
		return document;
	}

	internal spr᭕ GetTokenReader()
	{
		return tokenReader;
	}

	internal BookmarkCursor GetCurrentCursor()
	{
		return currentCursor;
	}

	internal void SetCurrentCursor(BookmarkCursor cursor)
	{
		currentCursor = cursor;
	}

	internal sprṈ GetStyleRegistry()
	{
		return styleRegistry;
	}

	internal RunSectionCollection GetBookmarkList()
	{
		return sectionList;
	}

	internal hn GetImportOptions()
	{
		return importOptions;
	}

	internal string GetCurrentStyleName()
	{
		return currentStyleName;
	}

	internal void SetCurrentStyleName(string value)
	{
		currentStyleName = value;
	}

	internal bool GetIsInParagraph()
	{
		return isInParagraph;
	}

	internal void SetIsInFooter(bool value)
	{
		isInParagraph = value;
	}

	internal bool GetIsInSection()
	{
		return isInSection;
	}

	internal void SetIsInSection(bool value)
	{
		isInSection = value;
	}

	internal int GetNestingLevel()
	{
		return nestingLevel;
	}

	internal void SetNestingLevel(int value)
	{
		nestingLevel = value;
	}

	internal int GetColumnIndex()
	{
		return columnIndex;
	}

	internal void SetColumnIndex(int value)
	{
		columnIndex = value;
	}

	internal string GetPendingAlignment()
	{
		return pendingAlignment;
	}

	internal void SetPendingAlignment(string value)
	{
		pendingAlignment = value;
	}

	internal Hashtable GetNamedProperties()
	{
		return namedProperties;
	}

	internal Stack GetNestingStack()
	{
		return nestingStack;
	}

	internal bool GetIsInHeader()
	{
		return isInHeader;
	}

	internal void SetIsInHeader(bool value)
	{
		isInHeader = value;
	}

	internal bool GetIsInTextBox()
	{
		return isInTextBox;
	}

	internal void SetIsInParagraph(bool value)
	{
		isInTextBox = value;
	}

	internal bool GetIsInFooter()
	{
		return isInFooter;
	}

	internal void SetIsInTextBox(bool value)
	{
		isInFooter = value;
	}

	internal ArrayList GetParagraphs()
	{
		return paragraphs;
	}

	internal void SetParagraphs(ArrayList value)
	{
		paragraphs = value;
	}

	internal aau GetImportContext()
	{
		return importContext;
	}

	internal void SetImportContext(aau value)
	{
		importContext = value;
	}

	internal bool GetIsInTable()
	{
		return isInTable;
	}

	internal void SetIsInTable(bool value)
	{
		isInTable = value;
	}

	internal bool GetIsFirstRun()
	{
		return isFirstRun;
	}

	internal void SetIsFirstRun(bool value)
	{
		isFirstRun = value;
	}

	internal bool GetIsLastChild()
	{
		return isLastChild;
	}

	internal void SetIsLastChild(bool value)
	{
		isLastChild = value;
	}

	/// <summary>
	/// Private; ReadDimensions reads the frame size recorded by ReadFrameSize through this getter
	/// and GetFrameWidth.
	/// </summary>
	private double GetFrameHeight()
	{
		return frameHeight;
	}

	private double GetFrameWidth()
	{
		return frameWidth;
	}

	internal string GetPendingFontName()
	{
		return pendingFontName;
	}

	internal void SetPendingFontName(string value)
	{
		pendingFontName = value;
	}

	internal string GetPendingLanguage()
	{
		return pendingLanguage;
	}

	internal void SetPendingLanguage(string value)
	{
		pendingLanguage = value;
	}

	internal adn GetPendingDocumentPart()
	{
		return pendingDocumentPart;
	}

	internal void SetPendingDocumentPart(adn value)
	{
		pendingDocumentPart = value;
	}

	public Hashtable GetSharedAttributeTable()
	{
		return sharedAttributeTable;
	}

	public bool GetIsFieldOpen()
	{
		return isFieldOpen;
	}

	public void SetIsFieldOpen(bool value)
	{
		isFieldOpen = value;
	}

	public int GetSectionIndex()
	{
		return sectionIndex;
	}

	public void SetSectionIndex(int value)
	{
		sectionIndex = value;
	}

	internal bool GetIsRootFlag()
	{
		return isRootFlag;
	}

	internal void SetIsRootFlag(bool value)
	{
		isRootFlag = value;
	}

	public int GetPageIndex()
	{
		return pageIndex;
	}

	public void SetPageIndex(int value)
	{
		pageIndex = value;
	}

	internal Hashtable GetPendingProperties()
	{
		return pendingProperties;
	}

	internal void SetPendingProperties(Hashtable value)
	{
		pendingProperties = value;
	}

	internal ListContext GetPendingShapeFactory()
	{
		return pendingShapeFactory;
	}

	internal void SetPendingShapeFactory(ListContext value)
	{
		pendingShapeFactory = value;
	}

	/// <summary>
	/// lastScale starts at 1.0, so it holds a neutral value before ReadDimensions first runs.
	/// </summary>
	static OdtDocumentReader()
	{
		lastScale = 1.0;
		separators = new char[3] { '(', ')', '|' };
	}
}
