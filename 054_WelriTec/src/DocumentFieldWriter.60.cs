/*
 * Helpers for writing a document model out as XML. Enum values for tab leaders, tab justification
 * and shading textures map to names. List ids come from a registry of list-style overrides built
 * up across calls. A single list level override element is written through the shared writer and
 * namespace map. Other helpers create the XML writer, reopen a stream for reading, filter styles,
 * check proofing values and drive two counters used for generated names and sequence numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentFieldWriter : IDisposable
{
	/// <summary>
	/// Styles whose name and type match one of the listed pairs are exported whatever their
	/// document id; any other style is exported only when its StyleDocId is 0.
	/// </summary>
	private bool ShouldExportStyle(Style style)
	{
		int key = 5;
		string name = style.Name;
		if (name == BookmarkStart.b("", key) && style.StyleType == StyleType.ParagraphStyle)
		{
			return true;
		}
		if (name == BookmarkStart.b("", key) && style.StyleType == StyleType.CharacterStyle)
		{
			return true;
		}
		if ((name == BookmarkStart.b("", key) || name == BookmarkStart.b("", key)) && style.StyleType == StyleType.TableStyle)
		{
			return true;
		}
		if (name == BookmarkStart.b("", key) && style.TypeCode == (PenStyle)4)
		{
			return true;
		}
		return style.StyleDocId == 0;
	}

	/// <summary>
	/// Any leader value not listed falls to the default name, so new enum members still produce
	/// output instead of throwing.
	/// </summary>
	private string GetTabLeaderName(TabLeader tabLeader)
	{
		int key = 19;
		switch (tabLeader)
		{
			case TabLeader.Dotted:
				return BookmarkStart.b("", key);
			case TabLeader.Hyphenated:
				return BookmarkStart.b("", key);
			case TabLeader.Single:
				return BookmarkStart.b("", key);
			case TabLeader.Heavy:
				return BookmarkStart.b("", key);
			case TabLeader.MiddleDot:
				return BookmarkStart.b("", key);
			default:
				return BookmarkStart.b("", key);
		}
	}

	private string GetTabJustificationName(TabJustification tabJustification)
	{
		int key = 14;
		switch (tabJustification)
		{
			case TabJustification.Left:
				return BookmarkStart.b("", key);
			case TabJustification.Centered:
				return BookmarkStart.b("", key);
			case TabJustification.Right:
				return BookmarkStart.b("", key);
			case TabJustification.Decimal:
				return BookmarkStart.b("", key);
			case TabJustification.Bar:
				return BookmarkStart.b("", key);
			case TabJustification.List:
				return BookmarkStart.b("", key);
			default:
				return BookmarkStart.b("", key);
		}
	}

	/// <summary>
	/// Plain lists get a one-based index into Document.ListStyles, and overrides get ids numbered
	/// after all plain lists. Example: with 3 list styles, a match at index 1 and a null
	/// LFOStyleName gives 2. A first override starts nextListId at 4, returns 4 and leaves 5 for
	/// the next one.
	/// </summary>
	internal int GetListId(ListFormat listFormat)
	{
		int styleId = 0;
		// If LFOStyleName is non-empty and the current list style has no name, the search is
		// skipped and styleId stays 0. If no style matches, styleId ends equal to the style count.
		if (listFormat.LFOStyleName == string.Empty || listFormat.CurrentListStyle.Name != string.Empty)
		{
			foreach (ListStyle listStyle in listFormat.Document.ListStyles)
			{
				if (listStyle.Name == listFormat.CustomStyleName)
				{
					break;
				}
				styleId++;
			}
		}
		if (listFormat.LFOStyleName == null)
		{
			styleId++;
			return styleId;
		}
		// Zero means no override has been allocated yet, so the counter starts just past the
		// highest plain list id.
		if (nextListId == 0)
		{
			nextListId = listFormat.Document.ListStyles.Count + 1;
		}
		// The same override name under the same style reuses its earlier id, so repeated
		// paragraphs share one list definition.
		if (ListStyleOverrides().ContainsKey(styleId))
		{
			Dictionary<int, string> overrides = ListStyleOverrides()[styleId];
			foreach (int overrideId in overrides.Keys)
			{
				if (overrides[overrideId] == listFormat.LFOStyleName)
				{
					return overrideId;
				}
			}
		}
		return RegisterListOverride(styleId, listFormat.LFOStyleName);
	}

	/// <summary>
	/// Ids in the inner dictionary stay unique because nextListId is incremented after every
	/// registration, so Add does not meet an existing key. Callers must ensure nextListId was set
	/// up first, as GetListId does.
	/// </summary>
	private int RegisterListOverride(int styleId, string styleName)
	{
		if (!ListStyleOverrides().ContainsKey(styleId))
		{
			ListStyleOverrides().Add(styleId, new Dictionary<int, string>());
		}
		ListStyleOverrides()[styleId].Add(nextListId, styleName);
		int listId = nextListId;
		nextListId++;
		return listId;
	}

	/// <summary>
	/// A value of -1 means "absent": that child element is skipped but the outer element is still
	/// opened and closed. When both values are present, the secondary child is written before the
	/// primary one.
	/// </summary>
	private void WriteListLevelOverride(int primaryValue, int secondaryValue)
	{
		int key = 15;
		writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
		if (secondaryValue != -1)
		{
			writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
			writer.WriteFullAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], secondaryValue.ToString());
			writer.EndElement();
		}
		if (primaryValue != -1)
		{
			writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
			writer.WriteFullAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], primaryValue.ToString());
			writer.EndElement();
		}
		writer.EndElement();
	}

	/// <summary>
	/// A value set directly under key 2 counts on its own. Without a document, or when the document
	/// already carries GrammarSpellingData, the result is false. Otherwise the result depends on
	/// whether key 0 is present.
	/// </summary>
	private bool HasProofingValue(CharacterFormat format)
	{
		if (format.HasValue(2))
		{
			return true;
		}
		if (format.Document == null)
		{
			return false;
		}
		if (format.Document.GrammarSpellingData != null)
		{
			return false;
		}
		return format.HasKey(0);
	}

	/// <summary>
	/// The writer shares namespaceMap, so namespace lookups made later through writer resolve
	/// against the same table. The processing instruction is queued before the writer is handed
	/// out, so it comes before any element.
	/// </summary>
	private XmlContentWriter CreateXmlWriter(Stream stream)
	{
		XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
		XmlContentWriter result = new XmlContentWriter(stream, xmlWriterSettings, namespaceMap);
		result.AddProcessingInstruction(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
		return result;
	}

	/// <summary>
	/// The stream is rewound first, so a stream that was just written can be read back from its
	/// start. The loop leaves the reader on the first node that is neither the declaration nor
	/// whitespace. On an empty stream, Read fails, NodeType is None and the loop ends at once.
	/// </summary>
	private XmlReader OpenXmlReader(Stream stream)
	{
		stream.Position = 0L;
		XmlReader xmlReader = XmlReader.Create(stream);
		xmlReader.Read();
		while (xmlReader.NodeType == XmlNodeType.XmlDeclaration || xmlReader.NodeType == XmlNodeType.Whitespace)
		{
			xmlReader.Read();
		}
		return xmlReader;
	}

	private void ResetNameCounter()
	{
		nameCounter = 0;
	}

	/// <summary>
	/// The counter is incremented before formatting, so the first name after ResetNameCounter
	/// carries 1, not 0.
	/// </summary>
	private string NextGeneratedName()
	{
		string text = BookmarkStart.b("", 4);
		int number;
		nameCounter = number = nameCounter + 1;
		return string.Format(text, number);
	}

	/// <summary>
	/// Pre-increment returns the new value: if the field is 0, the first call returns 1.
	/// </summary>
	private int NextSequenceNumber()
	{
		return compressionLevel = compressionLevel + 1;
	}

	/// <summary>
	/// Neighbouring percentages such as 25 and 27.5 share one name, since the output has fewer
	/// shades than the enum. Texture22Pt5Percent and unknown values fall to the default case.
	/// </summary>
	private string GetTextureName(TextureStyle textureStyle)
	{
		int key = 14;
		switch (textureStyle)
		{
			case TextureStyle.TextureSolid:
				return BookmarkStart.b("", key);
			case TextureStyle.Texture5Percent:
			case TextureStyle.Texture2Pt5Percent:
			case TextureStyle.Texture7Pt5Percent:
				return BookmarkStart.b("", key);
			case TextureStyle.Texture10Percent:
				return BookmarkStart.b("", key);
			case TextureStyle.Texture20Percent:
				return BookmarkStart.b("", key);
			case TextureStyle.Texture25Percent:
			case TextureStyle.Texture27Pt5Percent:
				return BookmarkStart.b("", key);
			case TextureStyle.Texture30Percent:
			case TextureStyle.Texture32Pt5Percent:
				return BookmarkStart.b("", key);
			case TextureStyle.Texture40Percent:
			case TextureStyle.Texture42Pt5Percent:
				return BookmarkStart.b("", key);
			case TextureStyle.Texture50Percent:
			case TextureStyle.Texture52Pt5Percent:
				return BookmarkStart.b("", key);
			case TextureStyle.Texture60Percent:
				return BookmarkStart.b("", key);
			case TextureStyle.Texture70Percent:
			case TextureStyle.Texture72Pt5Percent:
				return BookmarkStart.b("", key);
			case TextureStyle.Texture75Percent:
			case TextureStyle.Texture77Pt5Percent:
				return BookmarkStart.b("", key);
			case TextureStyle.Texture80Percent:
			case TextureStyle.Texture82Pt5Percent:
				return BookmarkStart.b("", key);
			case TextureStyle.Texture90Percent:
			case TextureStyle.Texture92Pt5Percent:
				return BookmarkStart.b("", key);
			case TextureStyle.TextureDarkHorizontal:
				return BookmarkStart.b("", key);
			case TextureStyle.TextureDarkVertical:
				return BookmarkStart.b("", key);
			case TextureStyle.TextureDarkDiagonalDown:
				return BookmarkStart.b("", key);
			case TextureStyle.TextureDarkDiagonalUp:
				return BookmarkStart.b("", key);
			case TextureStyle.TextureDarkCross:
				return BookmarkStart.b("", key);
			case TextureStyle.TextureDarkDiagonalCross:
				return BookmarkStart.b("", key);
			case TextureStyle.TextureHorizontal:
				return BookmarkStart.b("", key);
			case TextureStyle.TextureVertical:
				return BookmarkStart.b("", key);
			case TextureStyle.TextureDiagonalDown:
				return BookmarkStart.b("", key);
			case TextureStyle.TextureDiagonalUp:
				return BookmarkStart.b("", key);
			case TextureStyle.TextureCross:
				return BookmarkStart.b("", key);
			case TextureStyle.TextureDiagonalCross:
				return BookmarkStart.b("", key);
			case TextureStyle.Texture12Pt5Percent:
				return BookmarkStart.b("", key);
			case TextureStyle.Texture15Percent:
				return BookmarkStart.b("", key);
			case TextureStyle.Texture17Pt5Percent:
				return BookmarkStart.b("", key);
			case TextureStyle.Texture35Percent:
				return BookmarkStart.b("", key);
			case TextureStyle.Texture37Pt5Percent:
				return BookmarkStart.b("", key);
			case TextureStyle.Texture45Percent:
			case TextureStyle.Texture47Pt5Percent:
				return BookmarkStart.b("", key);
			case TextureStyle.Texture55Percent:
			case TextureStyle.Texture57Pt5Percent:
				return BookmarkStart.b("", key);
			case TextureStyle.Texture62Pt5Percent:
				return BookmarkStart.b("", key);
			case TextureStyle.Texture65Percent:
			case TextureStyle.Texture67Pt5Percent:
				return BookmarkStart.b("", key);
			case TextureStyle.Texture85Percent:
				return BookmarkStart.b("", key);
			case TextureStyle.Texture87Pt5Percent:
				return BookmarkStart.b("", key);
			case TextureStyle.Texture95Percent:
			case TextureStyle.Texture97Pt5Percent:
				return BookmarkStart.b("", key);
			case TextureStyle.Texture22Pt5Percent:
			default:
				return BookmarkStart.b("", key);
		}
	}
}
