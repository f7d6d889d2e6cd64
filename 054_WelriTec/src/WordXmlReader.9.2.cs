/*
 * Reads style definitions from an XML reader into the document's style collection and resolves
 * references between styles. ReadStyle checks the element, builds a style through CreateStyle from
 * a lowercased type attribute, fills it through ReadStyleProperties, and adds it unless a style
 * with the same id is already present. Base and link references whose targets are not yet in the
 * id-to-name map are stored in baseStyleNames and linkStyleNames, and ApplyBaseStyles and
 * ApplyLinkStyles later resolve those entries against that map. ApplyListStyles resolves paragraph
 * list styles through a two-step lookup, and latent style data is kept as a captured node.
 */
using System;
using System.Collections.Generic;
using WelriTec.Formatting;
using WelriTec.Documents;
using System.Xml;
using WelriTec.Fields;
using System.Xml.Xsl;
using WelriTec.Collections;
using CharacterFormat = WelriTec.Formatting.CharacterFormat;
using ParagraphFormat = WelriTec.Formatting.ParagraphFormat;

internal partial class WordXmlReader : IDisposable
{
	private void ApplyBaseStyles()
	{
		// A null baseStyleNames means no base reference was deferred, so nothing is done.
		if (baseStyleNames != null)
		{
			// The explicit enumerator, disposed in the finally block, walks the keys the same way
			// a foreach would.
			Dictionary<string, string>.KeyCollection.Enumerator enumerator = baseStyleNames.Keys.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					string current = enumerator.Current;
					Style style = document.Styles.FindByName(current);
					// An entry is applied only when a style is found under its key and its
					// recorded base id is now in the id-to-name map; any other entry is left as it
					// is without error.
					if (style != null && GetStyleNames().ContainsKey(baseStyleNames[current]))
					{
						style.ApplyBaseStyle(GetStyleNames()[baseStyleNames[current]]);
					}
				}
			}
			finally
			{
				enumerator.Dispose();
			}
		}
	}

	private void ApplyListStyles()
	{
		foreach (WelriTec.Interface.IStyle item in document.Styles)
		{
			// Only paragraph styles are inspected for a list format; every other style kind is
			// skipped.
			if (!(item is ParagraphStyle))
			{
				continue;
			}
			WelriTec.Documents.ListStyle listStyle = ((ParagraphStyle)item).ListFormat.CurrentListStyle;
			if (listStyle != null && listStyle.BaseListStyleName != null)
			{
				// Two lookups are chained: the base list style name maps to an intermediate key,
				// and that key maps to the style to apply. With "A"->"B" and "B"->"C" in the map,
				// a base name of "A" applies "C"; if either lookup misses, the list format stays
				// unchanged.
				if (GetListStyleNames().ContainsKey(listStyle.BaseListStyleName))
				{
					string text = GetListStyleNames()[listStyle.BaseListStyleName];
					if (GetListStyleNames().ContainsKey(text))
					{
						string style = GetListStyleNames()[text];
						((ParagraphStyle)item).ListFormat.ApplyStyle(style);
					}
				}
			}
		}
	}

	/// <summary>
	/// 样式后加载处理。
	/// </summary>
	private void ApplyLinkStyles()
	{
		if (linkStyleNames == null)
		{
			return;
		}
		foreach (string key in linkStyleNames.Keys)
		{
			Style style = document.Styles.FindByName(key);
			string text = linkStyleNames[key];
			// Link targets that are still unknown are dropped silently.
			if (style != null && GetStyleNames().ContainsKey(text))
			{
				style.LinkStyle = GetStyleNames()[text];
			}
		}
	}

	/// <summary>
	/// 读xml的节点。
	/// </summary>
	private bool ReadStyle(XmlReader A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 19));
		}
		// Skips non-element nodes so that the reader stands on the style element before its name
		// is checked.
		while (A_0.NodeType != XmlNodeType.Element)
		{
			A_0.Read();
		}
		if (A_0.LocalName != WelriTec.BookmarkStart.b("", 19))
		{
			throw new XmlException(WelriTec.BookmarkStart.b("", 19) + A_0.LocalName);
		}
		// An empty element has no children, so false is returned without creating a style.
		if (A_0.IsEmptyElement)
		{
			return false;
		}
		// An element without attributes is consumed by a single Read and ignored.
		if (!A_0.HasAttributes)
		{
			A_0.Read();
			return false;
		}
		// The type value is lowercased, so the comparison below and the literals in CreateStyle
		// match it whatever its case in the input.
		string attribute = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 19), attributeNames[WelriTec.BookmarkStart.b("", 19)]).ToLower();
		if (attribute == WelriTec.BookmarkStart.b("", 19))
		{
			// This path stores the element whole through CaptureNode and is the only one that
			// returns true.
			CaptureNode(A_0);
			return true;
		}
		Style style = CreateStyle(attribute);
		// An unrecognised type yields no style, and the element is skipped.
		if (style == null)
		{
			return false;
		}
		style.StyleId = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 19), attributeNames[WelriTec.BookmarkStart.b("", 19)]);
		string text = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 19), attributeNames[WelriTec.BookmarkStart.b("", 19)]);
		bool flag = false;
		if (!string.IsNullOrEmpty(text))
		{
			style.IsCustomStyle = TryGetAttribute(A_0, attributeNames[WelriTec.BookmarkStart.b("", 19)], WelriTec.BookmarkStart.b("", 19));
		}
		text = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 19));
		if (!string.IsNullOrEmpty(text))
		{
			flag = TryGetAttribute(A_0, attributeNames[WelriTec.BookmarkStart.b("", 19)], WelriTec.BookmarkStart.b("", 19));
		}
		// Returns the reader to the element node so that ReadStyleProperties sees the element's
		// name and can walk its children.
		A_0.MoveToElement();
		ReadStyleProperties(A_0, style);
		// The lookup runs before Add, so a hit means an earlier style has the same id; the new
		// style is discarded, but any names it registered in the maps while its properties were
		// read stay there.
		WelriTec.Interface.IStyle iStyle = document.Styles.FindById(style.StyleId);
		if (iStyle != null)
		{
			return false;
		}
		document.Styles.Add(style);
		if (flag && style.StyleType == StyleType.ParagraphStyle)
		{
			// Only a newly added paragraph style whose default attribute read true becomes the
			// default paragraph style.
			document.Styles.DefaultParaStyle = style as ParagraphStyle;
		}
		return false;
	}

	private void ReadStyleProperties(XmlReader A_0, Style A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 14));
		}
		if (A_1 == null)
		{
			throw new ArgumentException(WelriTec.BookmarkStart.b("", 14));
		}
		while (A_0.NodeType != XmlNodeType.Element)
		{
			A_0.Read();
		}
		if (A_0.LocalName != WelriTec.BookmarkStart.b("", 14))
		{
			throw new XmlException(WelriTec.BookmarkStart.b("", 14) + A_0.LocalName);
		}
		if (A_0.IsEmptyElement)
		{
			return;
		}
		// The start element's name is remembered, and the loop stops at the first later node with
		// the same local name, normally its end tag.
		string localName = A_0.LocalName;
		bool hasBaseStyle = false;
		A_0.Read();
		SkipWhitespace(A_0);
		while (A_0.LocalName != localName)
		{
			if (A_0.NodeType == XmlNodeType.Element)
			{
				// The static table is built once, on the first child element, and maps each known
				// child name to a case number; names not in it are passed over.
				if (ElementIndexTable.StyleElementIndex == null)
				{
					Dictionary<string, int> elementIndex = new Dictionary<string, int>(14);
					elementIndex.Add(WelriTec.BookmarkStart.b("", 14), 0);
					elementIndex.Add(WelriTec.BookmarkStart.b("", 14), 1);
					elementIndex.Add(WelriTec.BookmarkStart.b("", 14), 2);
					elementIndex.Add(WelriTec.BookmarkStart.b("", 14), 3);
					elementIndex.Add(WelriTec.BookmarkStart.b("", 14), 4);
					elementIndex.Add(WelriTec.BookmarkStart.b("", 14), 5);
					elementIndex.Add(WelriTec.BookmarkStart.b("", 14), 6);
					elementIndex.Add(WelriTec.BookmarkStart.b("", 14), 7);
					elementIndex.Add(WelriTec.BookmarkStart.b("", 14), 8);
					elementIndex.Add(WelriTec.BookmarkStart.b("", 14), 9);
					elementIndex.Add(WelriTec.BookmarkStart.b("", 14), 10);
					elementIndex.Add(WelriTec.BookmarkStart.b("", 14), 11);
					elementIndex.Add(WelriTec.BookmarkStart.b("", 14), 12);
					elementIndex.Add(WelriTec.BookmarkStart.b("", 14), 13);
					ElementIndexTable.StyleElementIndex = elementIndex;
				}
				int index;
				if (ElementIndexTable.StyleElementIndex.TryGetValue(A_0.LocalName, out index))
				{
					switch (index)
					{
						case 0:
						{
							CharacterFormat characterFormat = GetCharacterFormat(A_1);
							ReadRunProperties(A_0, characterFormat);
							break;
						}
						case 1:
						{
							ParagraphFormat paragraphFormat = GetParagraphFormat(A_1);
							ReadParagraphProperties(A_0, paragraphFormat);
							break;
						}
						case 2:
							ReadRowShading(A_0, (A_1 as TableStyle2).GetTableFormat());
							break;
						case 3:
							ReadTextDirection(A_0, (A_1 as TableStyle2).GetCellFormat());
							break;
						case 4:
							ReadRowShading(A_0, (A_1 as TableStyle2).GetRowFormat());
							break;
						case 5:
							ReadStyle(A_0, A_1);
							break;
						case 6:
							A_1.IsSemiHidden = ReadBoolValue(A_0);
							break;
						case 7:
							A_1.UnhideWhenUsed = ReadBoolValue(A_0);
							break;
						case 8:
							A_1.IsPrimaryStyle = ReadBoolValue(A_0);
							break;
						case 9:
						{
							string value = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 14), attributeNames[WelriTec.BookmarkStart.b("", 14)]);
							// If the linked style's id is already known, the link is set at once;
							// otherwise the raw id is stored under this style's name, replacing
							// any earlier entry, for ApplyLinkStyles.
							if (GetStyleNames().ContainsKey(value))
							{
								A_1.LinkStyle = GetStyleNames()[value];
							}
							else if (!GetLinkStyleNames().ContainsKey(A_1.Name))
							{
								GetLinkStyleNames().Add(A_1.Name, value);
							}
							else
							{
								GetLinkStyleNames()[A_1.Name] = value;
							}
							break;
						}
						case 10:
						{
							string attribute = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 14), attributeNames[WelriTec.BookmarkStart.b("", 14)]);
							A_1.NextStyle = attribute;
							break;
						}
						case 11:
						{
							string text = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 14), attributeNames[WelriTec.BookmarkStart.b("", 14)]);
							// For a non-custom style, a name found in BuiltinStyles by lowercase
							// key is replaced by its mapped value.
							if (!A_1.IsCustomStyle && A_1.BuiltinStyles.ContainsKey(text.ToLower()))
							{
								text = A_1.BuiltinStyles[text.ToLower()];
							}
							// The first style to claim an id fixes its name in the map; later
							// styles with the same id do not overwrite it.
							if (!string.IsNullOrEmpty(A_1.StyleId) && !GetStyleNames().ContainsKey(A_1.StyleId))
							{
								GetStyleNames().Add(A_1.StyleId, text);
							}
							A_1.Name = text;
							break;
						}
						case 12:
						{
							// The based-on element is ignored for one specific style name,
							// compared in lower case.
							if (A_1.Name.ToLower() != WelriTec.BookmarkStart.b("", 14))
							{
								string attribute2 = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 14), attributeNames[WelriTec.BookmarkStart.b("", 14)]);
								// The flag is set even when the base cannot be resolved yet, so
								// the reset after the loop is skipped for this style.
								hasBaseStyle = true;
								if (GetStyleNames().ContainsKey(attribute2))
								{
									// The base is applied now only when its id is known and a
									// style with that name is already in the collection; otherwise
									// it is deferred, keyed by this style's id.
									WelriTec.Interface.IStyle iStyle = document.Styles.FindByName(GetStyleNames()[attribute2]);
									if (iStyle != null)
									{
										A_1.ApplyBaseStyle(GetStyleNames()[attribute2]);
									}
									else
									{
										GetBaseStyleNames().Add(A_1.StyleId, attribute2);
									}
								}
								else if (!GetBaseStyleNames().ContainsKey(A_1.StyleId))
								{
									GetBaseStyleNames().Add(A_1.StyleId, attribute2);
								}
							}
							break;
						}
						case 13:
							A_1.AutomaticallyUpdate = ReadBoolValue(A_0);
							break;
					}
				}
			}
			A_0.Read();
			SkipWhitespace(A_0);
		}
		// A paragraph style that read no based-on element has any existing base cleared.
		if (!hasBaseStyle && A_1.BaseStyle != null && A_1 is ParagraphStyle)
		{
			A_1.ResetBaseStyle();
		}
	}

	private Style CreateStyle(string A_0)
	{
		Style result;
		switch (A_0)
		{
			// Any other type string gives null, which ReadStyle treats as a style to skip.
			default:
				result = null;
				break;
			case "default":
				result = new RunStyle(document);
				break;
			case "paragraph":
				result = new ParagraphStyle(document, false);
				break;
			case "textbox":
				result = new TableStyle2(document);
				break;
		}
		return result;
	}

	/// <summary>
	/// 潜在的样式处理。
	/// </summary>
	private void ReadLatentStyles(XmlReader A_0)
	{
		// Latent styles are not turned into Style objects; the captured node is stored on the
		// document as it is.
		document.LatentStyles2010 = CaptureNode(A_0);
	}
}
