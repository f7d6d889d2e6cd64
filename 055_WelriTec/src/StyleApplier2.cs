/*
 * Reads a styles-and-page-settings part of a document from an element reader and turns it into
 * document styles, note options and page setup. ApplyPageSettings walks the child elements, first
 * offering each one to TryApplyFormatting and otherwise routing it by name to a reader for page
 * layout, fills, dash specs, key/value entries or note settings. Most readers collect attributes
 * into a new object and add it to the context's style container. After the loop, RegisterStyles
 * turns the container's paragraph and character entries into Style objects on the document.
 * Name-to-index tables are built on first use and cached in LookupTables, so later calls reuse
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Fields.Shapes;
using WelriTec.Tables;
using WelriTec.Formatting;

internal partial class StyleApplier2
{
	/// <summary>
	/// The private constructor stops callers from creating instances; every member here is static.
	/// </summary>
	private StyleApplier2()
	{
	}

	/// <summary>
	/// Each child element is consumed by exactly one route: handled by TryApplyFormatting, handled
	/// by the switch, or passed over with Skip. CompleteStyles runs only after every child has been
	/// read, and RegisterStyles runs last so it sees the whole container.
	/// </summary>
	internal static void ApplyPageSettings(ReadContext context)
	{
		int stringKey = 6;
		AttributeReader reader = context.GetReader();
		while (reader.ReadToNextChild(ColumnCollection.b("", stringKey)))
		{
			// False means the element is not a shared formatting element, so it falls through to
			// the table below. isDefault is false here, unlike callers that read default styles.
			if (TryApplyFormatting(context, false))
			{
				continue;
			}
			string text;
			if ((text = reader.GetLocalName()) == null)
			{
				reader.Skip();
				continue;
			}
			// The table is built once and stored in a static field, so later calls and other files
			// that read LookupTables.PageSettingsElements share the same instance.
			if (LookupTables.PageSettingsElements == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
				dictionary.Add(ColumnCollection.b("", stringKey), 0);
				dictionary.Add(ColumnCollection.b("", stringKey), 1);
				dictionary.Add(ColumnCollection.b("", stringKey), 2);
				dictionary.Add(ColumnCollection.b("", stringKey), 3);
				dictionary.Add(ColumnCollection.b("", stringKey), 4);
				dictionary.Add(ColumnCollection.b("", stringKey), 5);
				LookupTables.PageSettingsElements = dictionary;
			}
			int value;
			// Names missing from the table are skipped whole, so their contents never reach the
			// readers below.
			if (!LookupTables.PageSettingsElements.TryGetValue(text, out value))
			{
				reader.Skip();
				continue;
			}
			switch (value)
			{
			case 0:
				DocumentWriter.WriteDocument(context, false);
				break;
			case 1:
				ReadNoteConfiguration(context);
				break;
			case 2:
				ReadKeyValueEntry(context);
				break;
			case 3:
				ReadDashSpec(context);
				break;
			case 4:
				ReadFill(context);
				break;
			case 5:
				ReadPageLayout(context);
				break;
			default:
				reader.Skip();
				break;
			}
		}
		context.CompleteStyles(true, false);
		RegisterStyles(context);
	}

	/// <summary>
	/// Only attributes are read here; child elements of the layout element are not visited.
	/// </summary>
	private static void ReadPageLayout(ReadContext context)
	{
		int stringKey = 8;
		AttributeReader reader = context.GetReader();
		// A fresh PageSetup is installed before the attribute loop because each case below reaches
		// it through context.GetPageSetup(). Any setup left on the context by an earlier layout
		// element is replaced.
		context.SetPageSetup(new PageSetup());
		while (reader.MoveToNextAttribute())
		{
			string text;
			if ((text = reader.GetLocalName()) == null)
			{
				continue;
			}
			if (LookupTables.PageLayoutAttributes == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
				dictionary.Add(ColumnCollection.b("", stringKey), 0);
				dictionary.Add(ColumnCollection.b("", stringKey), 1);
				dictionary.Add(ColumnCollection.b("", stringKey), 2);
				dictionary.Add(ColumnCollection.b("", stringKey), 3);
				dictionary.Add(ColumnCollection.b("", stringKey), 4);
				dictionary.Add(ColumnCollection.b("", stringKey), 5);
				dictionary.Add(ColumnCollection.b("", stringKey), 6);
				dictionary.Add(ColumnCollection.b("", stringKey), 7);
				dictionary.Add(ColumnCollection.b("", stringKey), 8);
				dictionary.Add(ColumnCollection.b("", stringKey), 9);
				LookupTables.PageLayoutAttributes = dictionary;
			}
			int value;
			// Attributes not in the table are ignored. No Skip is needed, because the loop moves
			// between attributes rather than elements.
			if (!LookupTables.PageLayoutAttributes.TryGetValue(text, out value))
			{
				continue;
			}
			switch (value)
			{
			case 0:
				context.GetPageSetup().SetValueI(reader.GetValue());
				break;
			case 1:
				context.GetPageSetup().SetValueH(reader.GetValue());
				break;
			case 2:
				context.GetPageSetup().SetValueC(reader.GetValue());
				break;
			case 3:
				context.GetPageSetup().SetValueJ(reader.GetValue());
				break;
			case 4:
				context.GetPageSetup().SetValueD(reader.GetValue());
				break;
			case 5:
				context.GetPageSetup().SetValueB(reader.GetValue());
				break;
			case 6:
				context.GetPageSetup().SetValueA(reader.GetValue());
				break;
			case 7:
				context.GetPageSetup().SetValueE(reader.GetValue());
				break;
			case 8:
				context.GetPageSetup().SetValueF(reader.GetValue());
				break;
			case 9:
				context.GetPageSetup().SetValueG(reader.GetValue());
				break;
			}
		}
	}

	private static void ReadFill(ReadContext context)
	{
		int stringKey = 12;
		AttributeReader reader = context.GetReader();
		FillSource fill = new FillSource();
		while (reader.MoveToNextAttribute())
		{
			// Shared attributes are given to TryReadCommonAttribute first; only when it declines
			// is the name looked up in the fill table.
			if (ReadContext.TryReadCommonAttribute(reader, fill))
			{
				continue;
			}
			string text;
			if ((text = reader.GetLocalName()) == null)
			{
				continue;
			}
			if (LookupTables.FillAttributes == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
				dictionary.Add(ColumnCollection.b("", stringKey), 0);
				dictionary.Add(ColumnCollection.b("", stringKey), 1);
				dictionary.Add(ColumnCollection.b("", stringKey), 2);
				dictionary.Add(ColumnCollection.b("", stringKey), 3);
				dictionary.Add(ColumnCollection.b("", stringKey), 4);
				dictionary.Add(ColumnCollection.b("", stringKey), 5);
				dictionary.Add(ColumnCollection.b("", stringKey), 6);
				dictionary.Add(ColumnCollection.b("", stringKey), 7);
				dictionary.Add(ColumnCollection.b("", stringKey), 8);
				LookupTables.FillAttributes = dictionary;
			}
			int value;
			if (!LookupTables.FillAttributes.TryGetValue(text, out value))
			{
				continue;
			}
			switch (value)
			{
			case 0:
				fill.SetValueA(reader.GetValue());
				break;
			case 1:
				fill.SetValueH(reader.GetValue());
				break;
			case 2:
				fill.SetValueI(reader.GetValue());
				break;
			case 3:
				fill.SetValueF(reader.GetValue());
				break;
			case 4:
				fill.SetValueG(reader.GetValue());
				break;
			case 5:
				fill.SetValueC(reader.GetValue());
				break;
			case 6:
				fill.SetValueE(reader.GetValue());
				break;
			case 7:
				fill.SetValueD(reader.GetValue());
				break;
			case 8:
				fill.SetValueB(reader.GetValue());
				break;
			}
		}
		// The fill is added even when no attribute matched, so an empty element still adds an
		// entry with default values.
		context.GetStyleContainer().Add(fill, false, false);
	}

	/// <summary>
	/// Returns true when the current element's name is one of the shared formatting kinds, and
	/// false when the name is null or unknown. When it returns true, the caller does not call Skip
	/// on the element.
	/// </summary>
	internal static bool TryApplyFormatting(ReadContext context, bool isDefault)
	{
		int stringKey = 7;
		AttributeReader reader = context.GetReader();
		string text;
		if ((text = reader.GetLocalName()) == null)
		{
			return false;
		}
		if (LookupTables.FormattingElements == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
			dictionary.Add(ColumnCollection.b("", stringKey), 0);
			dictionary.Add(ColumnCollection.b("", stringKey), 1);
			dictionary.Add(ColumnCollection.b("", stringKey), 2);
			dictionary.Add(ColumnCollection.b("", stringKey), 3);
			dictionary.Add(ColumnCollection.b("", stringKey), 4);
			dictionary.Add(ColumnCollection.b("", stringKey), 5);
			dictionary.Add(ColumnCollection.b("", stringKey), 6);
			dictionary.Add(ColumnCollection.b("", stringKey), 7);
			dictionary.Add(ColumnCollection.b("", stringKey), 8);
			LookupTables.FormattingElements = dictionary;
		}
		int value;
		if (!LookupTables.FormattingElements.TryGetValue(text, out value))
		{
			return false;
		}
		// Index 0 goes to the same writer that ApplyPageSettings uses for its own index 0, but
		// passes the caller's isDefault flag through. Indexes 2 and 3 share one handler.
		switch (value)
		{
		case 0:
			DocumentWriter.WriteDocument(context, isDefault);
			return true;
		case 1:
			ListStyler.ApplyListStyle(context, isDefault);
			return true;
		case 2:
		case 3:
			TableLayout.Apply(context, isDefault);
			return true;
		// Indexes 4 to 8 are reported as handled without reading anything, so the caller moves on
		// without skipping them.
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
			return true;
		default:
			return false;
		}
	}

	private static void ReadDashSpec(ReadContext context)
	{
		int stringKey = 17;
		AttributeReader reader = context.GetReader();
		DashSpec dashSpec = new DashSpec();
		while (reader.MoveToNextAttribute())
		{
			if (ReadContext.TryReadCommonAttribute(reader, dashSpec))
			{
				continue;
			}
			string text;
			if ((text = reader.GetLocalName()) == null)
			{
				continue;
			}
			// The comparisons run in order and the first match wins, so a name can set at most one
			// property.
			if (text == ColumnCollection.b("", stringKey))
			{
				dashSpec.SetValueA(reader.GetValue());
			}
			else if (text == ColumnCollection.b("", stringKey))
			{
				dashSpec.SetValueE(reader.GetValue());
			}
			else if (text == ColumnCollection.b("", stringKey))
			{
				dashSpec.SetValueC(reader.GetValue());
			}
			else if (text == ColumnCollection.b("", stringKey))
			{
				dashSpec.SetValueF(reader.GetValue());
			}
			else if (text == ColumnCollection.b("", stringKey))
			{
				dashSpec.SetValueD(reader.GetValue());
			}
			else if (text == ColumnCollection.b("", stringKey))
			{
				dashSpec.SetValueB(reader.GetValue());
			}
		}
		// As with fills, a dash spec is added to the container even if none of its attributes
		// matched.
		context.GetStyleContainer().Add(dashSpec, false, false);
	}

	private static void ReadKeyValueEntry(ReadContext context)
	{
		int stringKey = 8;
		AttributeReader reader = context.GetReader();
		KeyValueEntry entry = new KeyValueEntry();
		while (reader.MoveToNextAttribute())
		{
			if (ReadContext.TryReadCommonAttribute(reader, entry))
			{
				continue;
			}
			string text;
			if ((text = reader.GetLocalName()) == null)
			{
				continue;
			}
			if (text == ColumnCollection.b("", stringKey))
			{
				entry.Key = reader.GetValue();
			}
			else if (text == ColumnCollection.b("", stringKey))
			{
				entry.Value = reader.GetValue();
			}
		}
		// Key or Value stays unset when its attribute is absent, and the entry is added either
		// way.
		context.GetStyleContainer().Add(entry, false, false);
	}

	/// <summary>
	/// Writes into the document's existing endnote or footnote options in place, chosen by the
	/// class attribute, rather than building a new object.
	/// </summary>
	private static void ReadNoteConfiguration(ReadContext context)
	{
		int stringKey = 15;
		AttributeReader reader = context.GetReader();
		string noteClass = reader.GetAttribute(ColumnCollection.b("", stringKey), "");
		if (!(noteClass != ""))
		{
			return;
		}
		bool fromEndnote = noteClass == ColumnCollection.b("", stringKey);
		FootEndnoteOptions footEndnoteOptions;
		if (fromEndnote)
		{
			footEndnoteOptions = context.GetDocument().EndnoteOptions;
		}
		else
		{
			footEndnoteOptions = context.GetDocument().FootnoteOptions;
		}
		// The number format and start number are reset before the attributes are read, so a note
		// element that omits those attributes leaves the reset values in place.
		footEndnoteOptions.NumberFormat = FootnoteNumberFormat.None;
		footEndnoteOptions.StartNumber = 0;
		// The reader moves back to the element so the attribute walk below starts from its first
		// attribute.
		reader.MoveToElement();
		while (reader.MoveToNextAttribute())
		{
			string source;
			if ((source = reader.GetLocalName()) == null)
			{
				continue;
			}
			if (LookupTables.NoteConfigAttributes == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
				dictionary.Add(ColumnCollection.b("", stringKey), 0);
				dictionary.Add(ColumnCollection.b("", stringKey), 1);
				dictionary.Add(ColumnCollection.b("", stringKey), 2);
				dictionary.Add(ColumnCollection.b("", stringKey), 3);
				dictionary.Add(ColumnCollection.b("", stringKey), 4);
				dictionary.Add(ColumnCollection.b("", stringKey), 5);
				dictionary.Add(ColumnCollection.b("", stringKey), 6);
				dictionary.Add(ColumnCollection.b("", stringKey), 7);
				dictionary.Add(ColumnCollection.b("", stringKey), 8);
				dictionary.Add(ColumnCollection.b("", stringKey), 9);
				dictionary.Add(ColumnCollection.b("", stringKey), 10);
				dictionary.Add(ColumnCollection.b("", stringKey), 11);
				dictionary.Add(ColumnCollection.b("", stringKey), 12);
				LookupTables.NoteConfigAttributes = dictionary;
			}
			int value;
			if (!LookupTables.NoteConfigAttributes.TryGetValue(source, out value))
			{
				continue;
			}
			// Indexes 6 to 12 are found in the table but have no case here, so those attributes
			// are read past with no effect.
			switch (value)
			{
			case 0:
				CreateNoteStyle(context, reader.GetValue(), fromEndnote, false);
				break;
			case 1:
				CreateNoteStyle(context, reader.GetValue(), fromEndnote, true);
				break;
			case 2:
				// One is added to the value read, so an attribute value of 0 gives StartNumber 1,
				// and 4 gives 5.
				footEndnoteOptions.StartNumber = reader.GetIntValue() + 1;
				break;
			case 3:
				footEndnoteOptions.Position = DocEnumMapper.ParseFootnotePosition(reader.GetValue());
				break;
			case 4:
				footEndnoteOptions.NumberFormat = DocEnumMapper.ParseFootnoteNumberFormat(reader.GetValue());
				break;
			case 5:
				footEndnoteOptions.RestartRule = DocEnumMapper.ParseFootnoteRestartRule(reader.GetValue());
				break;
			}
		}
	}

	/// <summary>
	/// Looks the named style up in the container by its sanitized identifier and copies its run
	/// properties into a new character style. The cast throws when the match is not a NamedStyle.
	/// </summary>
	private static void CreateNoteStyle(ReadContext context, string styleName, bool fromEndnote, bool isCitation)
	{
		if (!StringHelper.IsNotEmpty(styleName))
		{
			return;
		}
		NamedStyle namedStyle = (NamedStyle)context.GetStyleContainer().FindStyle(UnitConverter.SanitizeIdentifier(styleName), null, false, false);
		Style style = Style.Create(StyleType.CharacterStyle, context.GetDocument());
		style.Name = namedStyle.GetName();
		if (namedStyle.GetRunProperties() != null)
		{
			namedStyle.GetRunProperties().CopyTo(style.RunPr);
		}
	}

	/// <summary>
	/// The container is read by index, and entries that are not ElementNode are passed over.
	/// FinalizeStyles runs after every entry has been visited.
	/// </summary>
	private static void RegisterStyles(ReadContext context)
	{
		int stringKey = 4;
		for (int index = 0; index < context.GetStyleContainer().Count(); index++)
		{
			FormatTarget formatTarget = context.GetStyleContainer().GetAt(index);
			if (!(formatTarget is ElementNode))
			{
				continue;
			}
			ElementNode elementNode = formatTarget as ElementNode;
			if (elementNode.GetKind() == ColumnCollection.b("", stringKey))
			{
				AddParagraphStyle(context, elementNode);
			}
			if (elementNode.GetKind() == ColumnCollection.b("", stringKey))
			{
				// An entry goes on when its name is empty or no document style has that name yet,
				// so names already in the document are not added again. An empty name still ends
				// at the empty-name check in AddCharacterStyle, so nothing is added for it.
				if (!StringHelper.IsNotEmpty(elementNode.GetName()) || context.GetDocument().Styles.FindByName(elementNode.GetName(), false) == null)
				{
					AddCharacterStyle(context, elementNode);
				}
			}
		}
		FinalizeStyles(context);
	}

	private static void AddCharacterStyle(ReadContext context, ElementNode node)
	{
		// Names claimed by a ListStyle2 entry are left out, so they do not also become standalone
		// character styles.
		if (IsListStyleName(context, node))
		{
			return;
		}
		// A node that is not a NamedStyle makes this cast throw InvalidCastException.
		NamedStyle namedStyle = (NamedStyle)node;
		if (!StringHelper.IsNotEmpty(node.GetName()))
		{
			return;
		}
		Style style = CreateStyle(StyleType.CharacterStyle, node.GetName().ToString(), context.GetDocument());
		if (namedStyle.GetRunProperties() != null)
		{
			namedStyle.GetRunProperties().CopyTo(style.RunPr);
		}
		context.GetDocument().Styles.Add(style, null);
	}

	/// <summary>
	/// Scans the whole container for each call, so RegisterStyles does work proportional to the
	/// square of the container size when many nodes reach this check.
	/// </summary>
	private static bool IsListStyleName(ReadContext context, ElementNode node)
	{
		for (int index = 0; index < context.GetStyleContainer().Count(); index++)
		{
			FormatTarget formatTarget = context.GetStyleContainer().GetAt(index);
			if (formatTarget is ListStyle2 && (formatTarget as ListStyle2).GetStyleNames().Contains(node.GetName()))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The style is recorded under the alias found for the name, while SetOriginalName keeps the
	/// name as it was written in the source.
	/// </summary>
	private static Style CreateStyle(StyleType styleType, string styleName, DocumentObject owner)
	{
		Style style = Style.Create(styleType, (Document)owner);
		string alias = DocEnumMapper.LookupStyleAlias(styleName);
		StyleRecorder.Record(alias, ((Document)owner).Styles, false, style);
		style.SetOriginalName(styleName);
		return style;
	}

	private static void AddParagraphStyle(ReadContext context, ElementNode node)
	{
		// The cast throws when the node is not a ListItemElement.
		ListItemElement listItem = (ListItemElement)node;
		if (!StringHelper.IsNotEmpty(node.GetName()))
		{
			return;
		}
		Style style = CreateStyle(StyleType.CharacterStyle, node.GetName(), context.GetDocument());
		// The identifier is taken from the style after CreateStyle has recorded it, so QuickFormat
		// is set only for a name that resolves to Normal.
		if (style.StyleIdentifier == StyleIdentifier.Normal)
		{
			style.QuickFormat = true;
		}
		if (listItem.GetRunProperties() != null)
		{
			listItem.GetRunProperties().CopyTo(style.RunPr);
		}
		if (listItem.GetParagraphProperties() != null)
		{
			listItem.GetParagraphProperties().CopyTo(style.ParaPr);
		}
		// -1 means no outline level was read. Any other value is cast to byte, so only levels from
		// 0 to 255 are stored unchanged.
		if (listItem.GetOutlineLevel() != -1)
		{
			style.ParaPr.SetAttr(1280, (byte)listItem.GetOutlineLevel());
		}
		context.GetDocument().Styles.Add(style, null);
	}
}
