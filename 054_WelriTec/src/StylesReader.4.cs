/*
 * Turns the styles section of an imported document into document styles in two stages. Read walks
 * the section's child elements. Each element goes first to TryReadCommonElement and then to Read's
 * own name map, so a recognised element reaches a dedicated reader and an unknown one is skipped.
 * Those readers either record definitions and configurations in the context's style sheet or set
 * note options directly on the document. After the loop, AddDefinedStyles walks the whole style
 * sheet and creates paragraph and character styles on the document, so it depends on every
 * definition having been collected first.
 */
using System.Collections.Generic;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

/// <summary>
/// StylesReader reads the styles section of an imported document into the document model.
/// </summary>
internal partial class StylesReader
{
	/// <summary>
	/// Each map turns a local name into the case index used by one switch below. A map is built on
	/// first use and then kept in the static field for later calls, so the order of its Add calls
	/// fixes which index each name gets.
	/// </summary>
	private static Dictionary<string, int> stylesElementMap;
	private static Dictionary<string, int> settingsAttributeMap;
	private static Dictionary<string, int> lineNumberingAttributeMap;
	private static Dictionary<string, int> commonElementMap;
	private static Dictionary<string, int> noteAttributeMap;

	/// <summary>
	/// All members are static, so the class is never instantiated.
	/// </summary>
	private StylesReader()
	{
	}

	// ---------------------------------------------------------------------
	//
	// Internal Methods
	//
	// ---------------------------------------------------------------------
	#region Internal Methods

	/// <summary>
	/// Reads all child elements of the styles section and registers the resulting styles.
	/// </summary>
	internal static void Read(ImportContext context)
	{
		int key = 13;
		ElementReader reader = context.GetReader();

		// Each pass positions the reader on the next child of the section, and the loop ends when
		// MoveToNextChild returns false.
		while (reader.MoveToNextChild(BookmarkStart.DecodeText("", key)))
		{
			// Common elements are tried first, so a name found in both maps is handled by
			// TryReadCommonElement and never reaches the switch below.
			if (TryReadCommonElement(context, false))
			{
				continue;
			}

			string name = reader.GetLocalName();
			int index;
			if (name != null)
			{
				if (stylesElementMap == null)
				{
					Dictionary<string, int> map = new Dictionary<string, int>(6);
					map.Add(BookmarkStart.DecodeText("", key), 0);
					map.Add(BookmarkStart.DecodeText("", key), 1);
					map.Add(BookmarkStart.DecodeText("", key), 2);
					map.Add(BookmarkStart.DecodeText("", key), 3);
					map.Add(BookmarkStart.DecodeText("", key), 4);
					map.Add(BookmarkStart.DecodeText("", key), 5);
					stylesElementMap = map;
				}

				if (stylesElementMap.TryGetValue(name, out index))
				{
					// Every case ends with continue, so a handled element bypasses the SkipElement
					// call at the bottom of the loop.
					switch (index)
					{
						case 0:
							StyleReader.Read(context, false);
							continue;
						case 1:
							ReadNoteConfiguration(context);
							continue;
						case 2:
							ReadLinkedConfiguration(context);
							continue;
						case 3:
							ReadSectionConfiguration(context);
							continue;
						case 4:
							ReadLineNumbering(context);
							continue;
						case 5:
							ReadSettings(context);
							continue;
					}
				}
			}

			// Reached for a null name or a name in neither map, so the reader moves past content
			// it has no reader for.
			reader.SkipElement();
		}

		// Styles are created only after the loop and Complete, because AddDefinedStyles and
		// IsReferencedByList scan the full style sheet and would miss definitions read later.
		context.Complete(true, false);
		AddDefinedStyles(context);
	}

	/// <summary>
	/// Reads an element that may appear in any styles section.
	/// </summary>
	/// <returns>True if the element was recognised.</returns>
	internal static bool TryReadCommonElement(ImportContext context, bool isAutomatic)
	{
		int key = 7;
		ElementReader reader = context.GetReader();

		// A null local name returns false, which leaves the element to the caller.
		string name = reader.GetLocalName();
		if (name == null)
		{
			return false;
		}

		if (commonElementMap == null)
		{
			Dictionary<string, int> map = new Dictionary<string, int>(10);
			map.Add(BookmarkStart.DecodeText("", key), 0);
			map.Add(BookmarkStart.DecodeText("", key), 1);
			map.Add(BookmarkStart.DecodeText("", key), 2);
			map.Add(BookmarkStart.DecodeText("", key), 3);
			map.Add(BookmarkStart.DecodeText("", key), 4);
			map.Add(BookmarkStart.DecodeText("", key), 5);
			map.Add(BookmarkStart.DecodeText("", key), 6);
			map.Add(BookmarkStart.DecodeText("", key), 7);
			map.Add(BookmarkStart.DecodeText("", key), 8);
			map.Add(BookmarkStart.DecodeText("", key), 9);
			commonElementMap = map;
		}

		int index;
		if (!commonElementMap.TryGetValue(name, out index))
		{
			return false;
		}

		// Indices 3 and 4 share the number reader. Indices 5 to 9 report true without calling any
		// reader, which makes Read continue without its SkipElement.
		switch (index)
		{
			case 0:
				StyleReader.Read(context, isAutomatic);
				return true;
			case 1:
				ListStyleReader.Read(context, isAutomatic);
				return true;
			case 2:
				ListStyleReader.ReadOutline(context);
				return true;
			case 3:
			case 4:
				NumberStyleReader.Read(context, isAutomatic);
				return true;
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
				return true;
		}

		return false;
	}
	#endregion

	// ---------------------------------------------------------------------
	//
	// Private Methods
	//
	// ---------------------------------------------------------------------
	#region Private Methods

	private static void ReadSettings(ImportContext context)
	{
		int key = 7;
		ElementReader reader = context.GetReader();
		// A fresh settings object replaces whatever the context held, so a second settings element
		// discards the values from the first instead of merging with them.
		context.SetSettings(new StyleSettings());

		while (reader.MoveToNextAttribute())
		{
			string name = reader.GetLocalName();
			if (name == null)
			{
				continue;
			}

			if (settingsAttributeMap == null)
			{
				Dictionary<string, int> map = new Dictionary<string, int>(10);
				map.Add(BookmarkStart.DecodeText("", key), 0);
				map.Add(BookmarkStart.DecodeText("", key), 1);
				map.Add(BookmarkStart.DecodeText("", key), 2);
				map.Add(BookmarkStart.DecodeText("", key), 3);
				map.Add(BookmarkStart.DecodeText("", key), 4);
				map.Add(BookmarkStart.DecodeText("", key), 5);
				map.Add(BookmarkStart.DecodeText("", key), 6);
				map.Add(BookmarkStart.DecodeText("", key), 7);
				map.Add(BookmarkStart.DecodeText("", key), 8);
				map.Add(BookmarkStart.DecodeText("", key), 9);
				settingsAttributeMap = map;
			}

			int index;
			if (!settingsAttributeMap.TryGetValue(name, out index))
			{
				continue;
			}

			// Index i goes to SetAttribute i, and attributes are applied in the order the reader
			// returns them.
			switch (index)
			{
				case 0:
					context.GetSettings().SetAttribute0(reader.GetValue());
					break;
				case 1:
					context.GetSettings().SetAttribute1(reader.GetValue());
					break;
				case 2:
					context.GetSettings().SetAttribute2(reader.GetValue());
					break;
				case 3:
					context.GetSettings().SetAttribute3(reader.GetValue());
					break;
				case 4:
					context.GetSettings().SetAttribute4(reader.GetValue());
					break;
				case 5:
					context.GetSettings().SetAttribute5(reader.GetValue());
					break;
				case 6:
					context.GetSettings().SetAttribute6(reader.GetValue());
					break;
				case 7:
					context.GetSettings().SetAttribute7(reader.GetValue());
					break;
				case 8:
					context.GetSettings().SetAttribute8(reader.GetValue());
					break;
				case 9:
					context.GetSettings().SetAttribute9(reader.GetValue());
					break;
			}
		}
	}

	private static void ReadLineNumbering(ImportContext context)
	{
		int key = 13;
		ElementReader reader = context.GetReader();
		LineNumberingConfiguration configuration = new LineNumberingConfiguration();

		while (reader.MoveToNextAttribute())
		{
			// Attributes that ReadCommonAttribute claims are stored on the configuration there and
			// are never looked up in lineNumberingAttributeMap.
			if (ImportContext.ReadCommonAttribute(reader, configuration))
			{
				continue;
			}

			string name = reader.GetLocalName();
			if (name == null)
			{
				continue;
			}

			if (lineNumberingAttributeMap == null)
			{
				Dictionary<string, int> map = new Dictionary<string, int>(9);
				map.Add(BookmarkStart.DecodeText("", key), 0);
				map.Add(BookmarkStart.DecodeText("", key), 1);
				map.Add(BookmarkStart.DecodeText("", key), 2);
				map.Add(BookmarkStart.DecodeText("", key), 3);
				map.Add(BookmarkStart.DecodeText("", key), 4);
				map.Add(BookmarkStart.DecodeText("", key), 5);
				map.Add(BookmarkStart.DecodeText("", key), 6);
				map.Add(BookmarkStart.DecodeText("", key), 7);
				map.Add(BookmarkStart.DecodeText("", key), 8);
				lineNumberingAttributeMap = map;
			}

			int index;
			if (!lineNumberingAttributeMap.TryGetValue(name, out index))
			{
				continue;
			}

			switch (index)
			{
				case 0:
					configuration.SetAttribute0(reader.GetValue());
					break;
				case 1:
					configuration.SetAttribute1(reader.GetValue());
					break;
				case 2:
					configuration.SetAttribute2(reader.GetValue());
					break;
				case 3:
					configuration.SetAttribute3(reader.GetValue());
					break;
				case 4:
					configuration.SetAttribute4(reader.GetValue());
					break;
				case 5:
					configuration.SetAttribute5(reader.GetValue());
					break;
				case 6:
					configuration.SetAttribute6(reader.GetValue());
					break;
				case 7:
					configuration.SetAttribute7(reader.GetValue());
					break;
				case 8:
					configuration.SetAttribute8(reader.GetValue());
					break;
			}
		}

		// The configuration is added even when no attribute matched, so each such element leaves
		// one entry in the style sheet.
		context.GetStyleSheet().Add(configuration, false, false);
	}

	private static void ReadSectionConfiguration(ImportContext context)
	{
		int key = 3;
		ElementReader reader = context.GetReader();
		SectionConfiguration configuration = new SectionConfiguration();

		while (reader.MoveToNextAttribute())
		{
			if (ImportContext.ReadCommonAttribute(reader, configuration))
			{
				continue;
			}

			string name = reader.GetLocalName();
			if (name == null)
			{
				continue;
			}

			// The chain stops at the first match, so each attribute sets at most one of
			// SetAttribute1 to SetAttribute6. No map caches the names here, so they are decoded
			// again for every attribute.
			if (name == BookmarkStart.DecodeText("", key))
			{
				configuration.SetAttribute1(reader.GetValue());
			}
			else if (name == BookmarkStart.DecodeText("", key))
			{
				configuration.SetAttribute2(reader.GetValue());
			}
			else if (name == BookmarkStart.DecodeText("", key))
			{
				configuration.SetAttribute3(reader.GetValue());
			}
			else if (name == BookmarkStart.DecodeText("", key))
			{
				configuration.SetAttribute4(reader.GetValue());
			}
			else if (name == BookmarkStart.DecodeText("", key))
			{
				configuration.SetAttribute5(reader.GetValue());
			}
			else if (name == BookmarkStart.DecodeText("", key))
			{
				configuration.SetAttribute6(reader.GetValue());
			}
		}

		context.GetStyleSheet().Add(configuration, false, false);
	}

	private static void ReadLinkedConfiguration(ImportContext context)
	{
		int key = 1;
		ElementReader reader = context.GetReader();
		LinkedConfiguration configuration = new LinkedConfiguration();

		while (reader.MoveToNextAttribute())
		{
			if (ImportContext.ReadCommonAttribute(reader, configuration))
			{
				continue;
			}

			string name = reader.GetLocalName();
			if (name == null)
			{
				continue;
			}

			// Only two names are recognised here; any other attribute that ReadCommonAttribute
			// does not claim is dropped.
			if (name == BookmarkStart.DecodeText("", key))
			{
				configuration.SetAttribute1(reader.GetValue());
			}
			else if (name == BookmarkStart.DecodeText("", key))
			{
				configuration.SetAttribute2(reader.GetValue());
			}
		}

		context.GetStyleSheet().Add(configuration, false, false);
	}

	private static void ReadNoteConfiguration(ImportContext context)
	{
		int key = 1;
		ElementReader reader = context.GetReader();

		// The note class chooses which option set of the document is edited. When the class comes
		// back empty, the method returns before touching any options.
		string noteClass = reader.GetAttribute(BookmarkStart.DecodeText("", key), "");
		if (noteClass == "")
		{
			return;
		}

		// Any class other than the one compared here is treated as footnotes.
		bool isEndnote = noteClass == BookmarkStart.DecodeText("", key);
		FootEndnoteOptions options;
		if (isEndnote)
		{
			options = context.GetDocument().EndnoteOptions;
		}
		else
		{
			options = context.GetDocument().FootnoteOptions;
		}

		// Both values are reset before the attributes are read, so a missing attribute leaves the
		// format at None and the start number at 0 rather than keeping a value from an earlier
		// element.
		options.SetOption(FootnoteNumberFormat.None);
		options.SetStartNumber(0);
		// The reader is returned to the element before its attributes are walked.
		reader.MoveToElement();

		while (reader.MoveToNextAttribute())
		{
			string name = reader.GetLocalName();
			if (name == null)
			{
				continue;
			}

			if (noteAttributeMap == null)
			{
				Dictionary<string, int> map = new Dictionary<string, int>(13);
				map.Add(BookmarkStart.DecodeText("", key), 0);
				map.Add(BookmarkStart.DecodeText("", key), 1);
				map.Add(BookmarkStart.DecodeText("", key), 2);
				map.Add(BookmarkStart.DecodeText("", key), 3);
				map.Add(BookmarkStart.DecodeText("", key), 4);
				map.Add(BookmarkStart.DecodeText("", key), 5);
				map.Add(BookmarkStart.DecodeText("", key), 6);
				map.Add(BookmarkStart.DecodeText("", key), 7);
				map.Add(BookmarkStart.DecodeText("", key), 8);
				map.Add(BookmarkStart.DecodeText("", key), 9);
				map.Add(BookmarkStart.DecodeText("", key), 10);
				map.Add(BookmarkStart.DecodeText("", key), 11);
				map.Add(BookmarkStart.DecodeText("", key), 12);
				noteAttributeMap = map;
			}

			int index;
			if (!noteAttributeMap.TryGetValue(name, out index))
			{
				continue;
			}

			switch (index)
			{
				// Indices 0 and 1 both hand the value to ReadNoteStyle and differ only in the
				// isBody flag.
				case 0:
					ReadNoteStyle(context, reader.GetValue(), isEndnote, false);
					break;
				case 1:
					ReadNoteStyle(context, reader.GetValue(), isEndnote, true);
					break;
				case 2:
					// The stored value is one more than the attribute, so an attribute of 4 sets a
					// start number of 5.
					options.SetStartNumber(reader.GetIntValue() + 1);
					break;
				case 3:
					options.SetOption(ValueConverter.ToFootnotePosition(reader.GetValue()));
					break;
				case 4:
					options.SetOption(ValueConverter.ToNumberFormat(reader.GetValue()));
					break;
				case 5:
					options.SetOption(ValueConverter.ToRestartRule(reader.GetValue()));
					break;
			}
		}
	}

	private static void ReadNoteStyle(ImportContext context, string styleName, bool isEndnote, bool isBody)
	{
		// An empty or missing name returns before any style-sheet lookup.
		if (!StringHelper.HasValue(styleName))
		{
			return;
		}

		// The found definition is cast to CharacterStyleDefinition, so the name must refer to a
		// character definition already in the style sheet, or the cast throws.
		CharacterStyleDefinition definition = (CharacterStyleDefinition)context.GetStyleSheet().Find(StyleKey.FromName(styleName), null, false, false);
		Style style = Style.Create(StyleType.CharacterStyle, context.GetDocument());
		style.Name = definition.GetName();

		if (definition.GetCharacterFormat() != null)
		{
			definition.GetCharacterFormat().CopyAttributesTo(style.RunPr);
		}
	}

	private static void AddDefinedStyles(ImportContext context)
	{
		int key = 5;

		// The count is read again on each pass. Items that are not StyleDefinition fail the
		// as-cast and are skipped.
		for (int i = 0; i < context.GetStyleSheet().GetCount(); i++)
		{
			StyleDefinition definition = context.GetStyleSheet().GetItem(i) as StyleDefinition;
			if (definition == null)
			{
				continue;
			}

			// Both family checks run on every definition, so the family value alone decides
			// whether it becomes a paragraph style, a character style or neither.
			if (definition.GetFamily() == BookmarkStart.DecodeText("", key))
			{
				AddParagraphStyle(context, definition);
			}

			if (definition.GetFamily() == BookmarkStart.DecodeText("", key))
			{
				// A character definition goes on when it has no name or when its name is not yet a
				// document style. Unnamed ones are then dropped inside AddCharacterStyle.
				if (!StringHelper.HasValue(definition.GetName()) || context.GetDocument().Styles.FindStyle(definition.GetName(), false) == null)
				{
					AddCharacterStyle(context, definition);
				}
			}
		}

		ApplyDefaultStyles(context);
	}

	private static void AddCharacterStyle(ImportContext context, StyleDefinition definition)
	{
		// If any list definition names this style, no document style is created for it here.
		if (IsReferencedByList(context, definition))
		{
			return;
		}

		CharacterStyleDefinition characterDefinition = (CharacterStyleDefinition)definition;
		if (!StringHelper.HasValue(definition.GetName()))
		{
			return;
		}

		Style style = CreateStyle(StyleType.CharacterStyle, definition.GetName().ToString(), context.GetDocument());
		if (characterDefinition.GetCharacterFormat() != null)
		{
			characterDefinition.GetCharacterFormat().CopyAttributesTo(style.RunPr);
		}

		context.GetDocument().Styles.AddStyle(style, null);
	}

	private static bool IsReferencedByList(ImportContext context, StyleDefinition definition)
	{
		// Stops at the first list definition that names this style. With no list definitions in
		// the sheet it returns false.
		for (int i = 0; i < context.GetStyleSheet().GetCount(); i++)
		{
			ListStyleDefinition listDefinition = context.GetStyleSheet().GetItem(i) as ListStyleDefinition;
			if (listDefinition != null && listDefinition.GetStyleNames().Contains(definition.GetName()))
			{
				return true;
			}
		}

		return false;
	}

	private static Style CreateStyle(StyleType type, string name, DocumentObject owner)
	{
		Style style;
		// Every type other than ParagraphStyle yields a character style, and owner must be a
		// Document, or the casts throw.
		if (type == StyleType.ParagraphStyle)
		{
			style = new ParagraphStyle((Document)owner, false);
		}
		else
		{
			style = new CharacterStyleImpl((Document)owner);
		}

		// The decoded name is applied through StyleNameHelper against the document's existing
		// styles, while SetSourceName keeps the name exactly as imported.
		string displayName = ValueConverter.DecodeStyleName(name);
		StyleNameHelper.Apply(displayName, ((Document)owner).Styles, false, style);
		style.SetSourceName(name);
		return style;
	}

	private static void AddParagraphStyle(ImportContext context, StyleDefinition definition)
	{
		int key = 19;

		if (!StringHelper.HasValue(definition.GetName()))
		{
			// A style without a name holds the document defaults.
			ParagraphStyleDefinition defaults = (ParagraphStyleDefinition)definition;
			if (defaults.GetCharacterFormat() != null)
			{
				// A new CharacterFormat replaces the document default before copying, so the new
				// default takes nothing from the previous one.
				context.GetDocument().DefCharFormat = new CharacterFormat(context.GetDocument());
				defaults.GetCharacterFormat().CopyAttributesTo(context.GetDocument().DefCharFormat);
			}

			if (defaults.GetParagraphFormat() != null)
			{
				context.GetDocument().DefParaFormat = new ParagraphFormat(context.GetDocument());
				defaults.GetParagraphFormat().CopyAttributesTo(context.GetDocument().DefParaFormat);
			}

			return;
		}

		// Names are compared in decoded form, so the first definition with a given decoded name
		// wins and later ones are ignored.
		string styleName = ValueConverter.DecodeStyleName(definition.GetName());
		if (context.GetDocument().Styles.FindByName(styleName) != null)
		{
			return;
		}

		Style style = CreateStyle(StyleType.ParagraphStyle, definition.GetName(), context.GetDocument());
		ParagraphStyleDefinition paragraphDefinition = (ParagraphStyleDefinition)definition;

		if (definition.GetParentName() != null)
		{
			// The base style is a new object built only from the parent's name through
			// CreateStyle.
			style.ApplyBaseStyle(CreateStyle(StyleType.ParagraphStyle, definition.GetParentName(), context.GetDocument()));
		}

		if (paragraphDefinition.GetCharacterFormat() != null)
		{
			paragraphDefinition.GetCharacterFormat().CopyPropertiesTo(style.RunPr);
		}

		// Paragraph properties are copied only when the new style has a ParaPr to receive them.
		if (paragraphDefinition.GetParagraphFormat() != null && style.ParaPr != null)
		{
			paragraphDefinition.GetParagraphFormat().CopyPropertiesTo(style.ParaPr);
		}

		// A value of -1 means no outline level. A level of 2 is stored as the byte 2 under
		// attribute 1280.
		if (paragraphDefinition.GetOutlineLevel() != -1)
		{
			style.ParaPr.SetAttr(1280, (byte)paragraphDefinition.GetOutlineLevel());
		}

		// Any style other than the built-in Normal is added as it is, and the method returns.
		if (style.StyleIdentifier != BuiltinStyle.Normal)
		{
			context.GetDocument().Styles.AddStyle(style, null);
			return;
		}

		// The Normal style also becomes the document's default paragraph style and gets fixed Name
		// and StyleId values before it is added.
		style.QuickFormat = true;
		context.GetDocument().Styles.DefaultParaStyle = style as ParagraphStyle;
		style.Name = BookmarkStart.DecodeText("", key);
		style.StyleId = BookmarkStart.DecodeText("", key);
		context.GetDocument().Styles.AddStyle(style, null);
	}
	#endregion
}
