/*
 * Reads the styles part of a DOCX package into the document's style collection and latent-style
 * settings, pulling elements and attributes one at a time from the shared ValueReader held by the
 * DocxReaderContext. Each style element becomes a Style whose name, flags, formatting and
 * references are filled from its children. A base or link reference whose target id is not yet
 * registered in document.StyleNameIds is stored in one of two dictionaries keyed by style id.
 * Those references are resolved only after the whole part is read, so that styles declared later
 * in the part can still be targets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class StyleTransfer
{
	private StyleTransfer()
	{
	}

	/// <summary>
	/// Each child element is dispatched by its local name, and unknown elements are skipped so the
	/// reader stays aligned. The three calls after the loop must run in this order, after the loop
	/// ends, because deferred references need every style's id already registered.
	/// </summary>
	internal static void ReadStyles(DocxReaderContext context)
	{
		StyleRecordList styleRecords = new StyleRecordList();
		Hashtable hashtable = new Hashtable();
		Dictionary<string, string> lsHashtable = new Dictionary<string, string>();
		Dictionary<string, string> lsHashtable2 = new Dictionary<string, string>();
		ValueReader reader = context.GetReader();
		// ReadNextInside advances to the next child element, so every branch must consume or skip
		// that element's content before the next pass.
		while (reader.ReadNextInside(""))
		{
			string name = reader.GetLocalName();
			if (name == null)
			{
				reader.Skip();
				continue;
			}
			if (name == "")
			{
				continue;
			}
			if (name == "")
			{
				ReadLatentStyles(context);
			}
			else if (name == "")
			{
				ReadStyle(context, styleRecords, hashtable, lsHashtable, lsHashtable2);
			}
			else
			{
				reader.Skip();
			}
		}
		styleRecords.Apply(context);
		ApplyBaseStyles(context.GetDocument(), lsHashtable);
		ApplyLinkStyles(context.GetDocument(), lsHashtable2);
	}

	/// <summary>
	/// Reads the latent-style settings. Attributes on the container set the default lock flag and
	/// the count, and then each matching child element is read as one exception.
	/// </summary>
	private static void ReadLatentStyles(DocxReaderContext context)
	{
		LatentStyles latentStyles = context.GetDocument().Styles.LatentStyles;
		ValueReader reader = context.GetReader();
		while (reader.MoveToNextAttribute())
		{
			string text = reader.GetLocalName();
			if (text == null)
			{
				continue;
			}
			if (text == "")
			{
				latentStyles.SetDefaultLocked(reader.GetBoolValue());
			}
			else if (text == "")
			{
				latentStyles.SetCount(reader.GetIntValue());
			}
		}
		while (reader.ReadNextInside(""))
		{
			string name = reader.GetLocalName();
			if (name == null)
			{
				continue;
			}
			if (name == "")
			{
				ReadLatentStyleException(context);
			}
		}
	}

	/// <summary>
	/// Each exception starts from the document-wide latent defaults, and only the semi-hidden flag
	/// and the name are overridden from attributes. Locked, unhide-when-used, priority and
	/// quick-format always keep their defaults.
	/// </summary>
	private static void ReadLatentStyleException(DocxReaderContext context)
	{
		LatentStyles latentStyles = context.GetDocument().Styles.LatentStyles;
		ValueReader reader = context.GetReader();
		bool semiHidden = latentStyles.GetDefaultSemiHidden();
		string name = "";
		bool locked = latentStyles.GetDefaultLocked();
		bool unhideWhenUsed = latentStyles.GetDefaultUnhideWhenUsed();
		int priority = latentStyles.GetDefaultPriority();
		bool quickFormat = latentStyles.GetDefaultQuickFormat();
		while (reader.MoveToNextAttribute())
		{
			string attribute = reader.GetLocalName();
			if (attribute == null)
			{
				continue;
			}
			if (attribute == "")
			{
				semiHidden = reader.GetBoolValue();
			}
			else if (attribute == "")
			{
				name = reader.GetValue();
			}
		}
		StyleIdentifier identifier = PositionFormatter.GetStyleIdentifier(name);
		// A name that resolves to StyleIdentifier.User adds no exception entry, so only names with
		// a built-in identifier are kept.
		if (identifier != StyleIdentifier.User)
		{
			latentStyles.GetExceptions().Add(new LatentStyleEntry(identifier, semiHidden, locked, unhideWhenUsed, priority, quickFormat));
		}
	}

	/// <summary>
	/// Builds one Style from the current element. When there is no type attribute, it is a
	/// paragraph style, and the id stays null unless an attribute supplies it. The StyleReference
	/// wraps the style before its children are read, and it is appended to records only if the
	/// style ends up with a name.
	/// </summary>
	private static void ReadStyle(DocxReaderContext context, ArrayList records, Hashtable hashtable, Dictionary<string, string> baseStyles, Dictionary<string, string> linkStyles)
	{
		Document document = context.GetDocument();
		StyleCollection styles = document.Styles;
		ValueReader reader = context.GetReader();
		StyleType styleType = StyleType.ParagraphStyle;
		string styleId = null;
		while (reader.MoveToNextAttribute())
		{
			string attribute = reader.GetLocalName();
			if (attribute == null)
			{
				continue;
			}
			if (attribute == "")
			{
				styleType = StyleTypeParser.Parse(reader.GetValue());
			}
			else if (attribute == "")
			{
				styleId = reader.GetValue();
			}
		}
		// A list style is copied node by node into an in-memory UTF-8 writer, which consumes its
		// subtree, and the method returns before any Style or record is created.
		if (styleType == StyleType.ListStyle)
		{
			MemoryStream stream = new MemoryStream();
			XmlWriter writer = XmlReaderFactory.CreateWriter(stream, Encoding.UTF8);
			writer.WriteNode(reader.GetXmlReader(), false);
			writer.Flush();
			return;
		}
		Style style = Style.Create(styleType, document) as Style;
		if (!string.IsNullOrEmpty(styleId))
		{
			style.StyleId = styleId;
		}
		StyleReference reference = new StyleReference(style);
		string aliases = null;
		while (reader.ReadNextInside(""))
		{
			string name = reader.GetLocalName();
			if (name == null)
			{
				ReadTableStyleElement(context, style);
				continue;
			}
			// The static name-to-case table is built once, on first use, and then shared by every
			// later call. Its 16 entries map to cases 0 through 15 of the switch below.
			if (LookupTables.StyleElements == null)
			{
				Dictionary<string, int> elements = new Dictionary<string, int>(16);
				elements.Add("", 0);
				elements.Add("", 1);
				elements.Add("", 2);
				elements.Add("", 3);
				elements.Add("", 4);
				elements.Add("", 5);
				elements.Add("", 6);
				elements.Add("", 7);
				elements.Add("", 8);
				elements.Add("", 9);
				elements.Add("", 10);
				elements.Add("", 11);
				elements.Add("", 12);
				elements.Add("", 13);
				elements.Add("", 14);
				elements.Add("", 15);
				LookupTables.StyleElements = elements;
			}
			int index;
			// A name missing from the table goes to the table-style reader, which skips the
			// element unless the style is a table style.
			if (!LookupTables.StyleElements.TryGetValue(name, out index))
			{
				ReadTableStyleElement(context, style);
				continue;
			}
			switch (index)
			{
			case 0:
			{
				string styleName = reader.ReadValAttribute();
				if (StringHelper.HasText(styleName))
				{
					StyleRecorder.ApplyName(styleName, styles, false, style);
					// When the element had no id attribute, the style name becomes its id, so
					// "Heading 1" with no id is registered under "Heading 1".
					if (!StringHelper.HasText(styleId))
					{
						styleId = styleName;
					}
					context.MapStyleId(styleId, style.Istd);
				}
				break;
			}
			case 1:
				aliases = reader.ReadValAttribute();
				break;
			case 2:
				if (style.Name.ToLower() != "")
				{
					string baseStyle = reader.ReadValAttribute();
					// The base reference is applied at once only when its id is registered and a
					// style with the mapped name already exists. Otherwise it is deferred, and
					// Dictionary.Add throws if the same style id is deferred twice.
					if (document.StyleNameIds.ContainsKey(baseStyle))
					{
						IStyle found = document.Styles.FindByName(document.StyleNameIds[baseStyle]);
						if (found != null)
						{
							style.ApplyBaseStyle(document.StyleNameIds[baseStyle]);
						}
						else
						{
							baseStyles.Add(style.StyleId, baseStyle);
						}
					}
					else
					{
						baseStyles.Add(style.StyleId, baseStyle);
					}
				}
				break;
			case 3:
				style.NextStyle = reader.ReadValAttribute();
				break;
			case 4:
			{
				string linkStyle = reader.ReadValAttribute();
				// A link target that is already registered is set now. Otherwise it is deferred,
				// and a later link for the same style id replaces the earlier one.
				if (document.StyleNameIds.ContainsKey(linkStyle))
				{
					style.LinkStyle = document.StyleNameIds[linkStyle];
				}
				else if (!linkStyles.ContainsKey(style.StyleId))
				{
					linkStyles.Add(style.StyleId, linkStyle);
				}
				else
				{
					linkStyles[style.StyleId] = linkStyle;
				}
				break;
			}
			case 5:
				style.AutomaticallyUpdate = reader.ReadOnOff();
				break;
			case 6:
				style.Hidden = reader.ReadOnOff();
				break;
			case 7:
				style.IsSemiHidden = reader.ReadOnOff();
				break;
			case 8:
				style.Locked = reader.ReadOnOff();
				break;
			case 9:
				style.Personal = reader.ReadOnOff();
				break;
			case 10:
				style.PersonalCompose = reader.ReadOnOff();
				break;
			case 11:
				style.PersonalReply = reader.ReadOnOff();
				break;
			case 12:
			{
				int rsid = CellConverter.ParseHex(reader.ReadValAttribute());
				// ParseHex signals an unparsable value with int.MinValue, and in that case Rsid
				// keeps its current value.
				if (rsid != int.MinValue)
				{
					style.Rsid = rsid;
				}
				break;
			}
			case 13:
				ParagraphFormatWriter.Read(context, style.ParaPr, style.CharacterFormat);
				break;
			case 14:
				CharacterFormatReader.Read(context, style.CharacterFormat);
				break;
			case 15:
				break;
			default:
				ReadTableStyleElement(context, style);
				break;
			}
		}
		string[] aliasList = null;
		if (aliases != null)
		{
			// The split does not trim, so "A, B" yields "A" and " B".
			aliasList = aliases.Split(new char[] { ',' });
		}
		// The id-to-name mapping is registered the first time an id is seen, even for a style that
		// is dropped below for having no name.
		if (!string.IsNullOrEmpty(styleId) && !document.StyleNameIds.ContainsKey(styleId))
		{
			document.StyleNameIds.Add(styleId, style.Name);
		}
		if (!StringHelper.HasText(style.Name))
		{
			return;
		}
		// A style whose id is already present is not added again, but its record is still
		// appended.
		if (styles.FindById(style.StyleId) == null)
		{
			styles.AddStyle(style, aliasList);
		}
		records.Add(reference);
	}

	/// <summary>
	/// Each deferred key is looked up with FindByName, and it is applied only if its base id has
	/// been registered by then. Entries that are still unresolved are ignored.
	/// </summary>
	private static void ApplyBaseStyles(Document document, Dictionary<string, string> baseStyles)
	{
		if (baseStyles == null || baseStyles.Count == 0)
		{
			return;
		}
		foreach (string styleId in baseStyles.Keys)
		{
			Style style = document.Styles.FindByName(styleId);
			if (style != null && document.StyleNameIds.ContainsKey(baseStyles[styleId]))
			{
				style.ApplyBaseStyle(document.StyleNameIds[baseStyles[styleId]]);
			}
		}
	}

	/// <summary>
	/// This pass runs after every style has been read, so any link target registered anywhere in
	/// the part is found. Targets that were never registered leave LinkStyle unchanged.
	/// </summary>
	private static void ApplyLinkStyles(Document document, Dictionary<string, string> linkStyles)
	{
		if (linkStyles == null || linkStyles.Count == 0)
		{
			return;
		}
		foreach (string styleId in linkStyles.Keys)
		{
			Style style = document.Styles.FindById(styleId) as Style;
			string linkStyle = linkStyles[styleId];
			if (document.StyleNameIds.ContainsKey(linkStyle))
			{
				style.LinkStyle = document.StyleNameIds[linkStyle];
			}
		}
	}

	/// <summary>
	/// Handles table-only formatting for CharacterStyle2 instances, sending three element names to
	/// the table, row and cell format readers. Any other style type has the element skipped.
	/// </summary>
	private static void ReadTableStyleElement(DocxReaderContext context, Style style)
	{
		ValueReader reader = context.GetReader();
		CharacterStyle2 tableStyle = style as CharacterStyle2;
		if (tableStyle == null)
		{
			reader.Skip();
			return;
		}
		string name = reader.GetLocalName();
		if (name == null)
		{
			reader.Skip();
		}
		else if (name == "")
		{
			RowFormatWriter.Read((RowFormat)tableStyle.GetTableFormat(), context, true);
		}
		else if (name == "")
		{
			TableRowWriter2.Read((RowFormat)tableStyle.GetRowFormat(), context);
		}
		else if (name == "")
		{
			CellFormatWriter.Read(context, (CellFormat)tableStyle.GetCellFormat());
		}
		else if (name != "")
		{
			reader.Skip();
		}
	}
}
