/*
 * Reads the styles part of a word-processing document from a forward-only XML reader into the
 * document's style collection and latent style settings. ReadStyles walks the root's children,
 * sending latent-style blocks to ReadLatentStyles and style elements to ReadStyle, and skips any
 * other child. ReadStyle builds one Style from its attributes and child elements and adds it to
 * the collection. Base and link references whose target is not yet registered are kept in two
 * dictionaries. They are resolved only after the loop, once every style has been read and the
 * document's StyleNameIds map is full.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Interface;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

internal class StylesPartReader
{
	private StylesPartReader()
	{
	}

	/// <summary>
	/// The style list and both deferral dictionaries live only for this call and are shared by
	/// every ReadStyle call for the part.
	/// </summary>
	internal static void ReadStyles(VbaProjectReader A_0)
	{
		StyleList styleList = new StyleList();
		Hashtable hashtable = new Hashtable();
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
		WordXmlReader obj = A_0.Source();
		// Each pass leaves the reader on one child element. A handled child is consumed by its own
		// reader, and an unhandled one is skipped so the loop reaches the next sibling.
		while (obj.ReadNextChild(WelriTec.BookmarkStart.b("", 14)))
		{
			string elementLocalName = obj.GetLocalName();
			if (elementLocalName == WelriTec.BookmarkStart.b("", 14))
			{
				continue;
			}
			if (elementLocalName == WelriTec.BookmarkStart.b("", 14))
			{
				ReadLatentStyles(A_0);
				continue;
			}
			if (elementLocalName == WelriTec.BookmarkStart.b("", 14))
			{
				ReadStyle(A_0, styleList, hashtable, dictionary, dictionary2);
				continue;
			}
			obj.Skip();
		}
		// The order matters here. The wrappers are applied first, then deferred base links, then
		// deferred style links, so each lookup sees all styles and ids registered by the loop.
		styleList.Apply(A_0);
		ApplyBaseStyles(A_0.GetDocument(), dictionary);
		ApplyLinkStyles(A_0.GetDocument(), dictionary2);
	}

	/// <summary>
	/// Attributes must be read before the child entries, because ReadLatentStyleEntry takes its
	/// defaults from the settings written here.
	/// </summary>
	private static void ReadLatentStyles(VbaProjectReader A_0)
	{
		LatentStyleSettings latentStyles = A_0.GetDocument().Styles.LatentStyles;
		WordXmlReader obj = A_0.Source();
		while (obj.MoveToNextAttribute())
		{
			string elementLocalName = obj.GetLocalName();
			if (elementLocalName == WelriTec.BookmarkStart.b("", 10))
			{
				latentStyles.SetIsCustom(obj.GetBoolValue());
			}
			else if (elementLocalName == WelriTec.BookmarkStart.b("", 10))
			{
				latentStyles.SetSortOrder(obj.GetIntValue());
			}
		}
		string text;
		// Child elements with other names are not read here.
		while (obj.ReadNextChild(WelriTec.BookmarkStart.b("", 10)))
		{
			text = obj.GetLocalName();
			if (text == WelriTec.BookmarkStart.b("", 10))
			{
				ReadLatentStyleEntry(A_0);
			}
		}
	}

	/// <summary>
	/// The entry's flags and priority start from the current latent-style defaults. Only the custom
	/// flag and the name can be overridden by this entry's attributes.
	/// </summary>
	private static void ReadLatentStyleEntry(VbaProjectReader A_0)
	{
		LatentStyleSettings latentStyles = A_0.GetDocument().Styles.LatentStyles;
		WordXmlReader obj = A_0.Source();
		bool flag = latentStyles.GetIsCustom();
		string text = "";
		bool flag2 = latentStyles.GetIsPrimary();
		bool flag3 = latentStyles.GetIsVisible();
		int num = latentStyles.GetPriority();
		bool flag4 = latentStyles.GetIsSemiHidden();
		while (obj.MoveToNextAttribute())
		{
			string elementLocalName = obj.GetLocalName();
			if (elementLocalName == WelriTec.BookmarkStart.b("", 13))
			{
				flag = obj.GetBoolValue();
			}
			else if (elementLocalName == WelriTec.BookmarkStart.b("", 13))
			{
				text = obj.GetValue();
			}
		}
		// An entry whose name converts to StyleIdentifier.User is dropped, so only built-in
		// identifiers are recorded.
		StyleIdentifier styleIdentifier = BinaryConverter.ToStyleIdentifier(text);
		if (styleIdentifier != StyleIdentifier.User)
		{
			latentStyles.GetStyles().Add(new LatentStyleEntry(styleIdentifier, flag, flag2, flag3, num, flag4));
		}
	}

	/// <summary>
	/// A style with no type attribute is read as a paragraph style. The id attribute, when present,
	/// is the key used in StyleNameIds and in the deferral dictionaries.
	/// </summary>
	private static void ReadStyle(VbaProjectReader A_0, ArrayList A_1, Hashtable A_2, Dictionary<string, string> A_3, Dictionary<string, string> A_4)
	{
		StyleCollection styles = A_0.GetDocument().Styles;
		WordXmlReader obj = A_0.Source();
		StyleType styleType = StyleType.ParagraphStyle;
		string text = null;
		bool flag = false;
		while (obj.MoveToNextAttribute())
		{
			string attributeName = obj.GetLocalName();
			if (attributeName == WelriTec.BookmarkStart.b("", 6))
			{
				styleType = BorderStyleConverter.ToStyleType(obj.GetValue());
			}
			else if (attributeName == WelriTec.BookmarkStart.b("", 6))
			{
				flag = obj.GetBoolValue();
			}
			else if (attributeName == WelriTec.BookmarkStart.b("", 6))
			{
				text = obj.GetValue();
			}
		}

		// For a list style, WriteNode consumes the whole element, which moves the reader past it.
		// No Style is created for it.
		if (styleType == StyleType.ListStyle)
		{
			MemoryStream stream = new MemoryStream();
			XmlWriter xmlWriter = XmlReaderFactory.CreateWriter(stream, Encoding.UTF8);
			xmlWriter.WriteNode(obj.GetInnerReader(), false);
			xmlWriter.Flush();
			return;
		}

		Style style = Style.Create(styleType, A_0.GetDocument()) as Style;
		// An empty or missing id leaves the id that Style.Create assigned.
		if (!string.IsNullOrEmpty(text))
		{
			style.StyleId = text;
		}
		StyleWrapper wrapper = new StyleWrapper(style);
		string aliases = null;
		while (obj.ReadNextChild(WelriTec.BookmarkStart.b("", 6)))
		{
			string elementLocalName = obj.GetLocalName();
			// A child without a name is handled as conditional formatting.
			if (elementLocalName == null)
			{
				ReadConditionalFormat(A_0, style);
				continue;
			}
			// The name-to-case table is built on first use and cached in a static, so later styles
			// and documents reuse it. Names that are not in the table fall through to
			// ReadConditionalFormat.
			if (KeywordTables.TokenTable223 == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(16);
				table.Add(WelriTec.BookmarkStart.b("", 6), 0);
				table.Add(WelriTec.BookmarkStart.b("", 6), 1);
				table.Add(WelriTec.BookmarkStart.b("", 6), 2);
				table.Add(WelriTec.BookmarkStart.b("", 6), 3);
				table.Add(WelriTec.BookmarkStart.b("", 6), 4);
				table.Add(WelriTec.BookmarkStart.b("", 6), 5);
				table.Add(WelriTec.BookmarkStart.b("", 6), 6);
				table.Add(WelriTec.BookmarkStart.b("", 6), 7);
				table.Add(WelriTec.BookmarkStart.b("", 6), 8);
				table.Add(WelriTec.BookmarkStart.b("", 6), 9);
				table.Add(WelriTec.BookmarkStart.b("", 6), 10);
				table.Add(WelriTec.BookmarkStart.b("", 6), 11);
				table.Add(WelriTec.BookmarkStart.b("", 6), 12);
				table.Add(WelriTec.BookmarkStart.b("", 6), 13);
				table.Add(WelriTec.BookmarkStart.b("", 6), 14);
				table.Add(WelriTec.BookmarkStart.b("", 6), 15);
				KeywordTables.TokenTable223 = table;
			}
			int px;
			if (!KeywordTables.TokenTable223.TryGetValue(elementLocalName, out px))
			{
				ReadConditionalFormat(A_0, style);
				continue;
			}
			switch (px)
			{
				// When there is no id attribute, the name becomes the key. For example, with no id
				// and a name value N, N is passed to SetIntAttribute with the style's Istd and
				// later to StyleNameIds.
				case 0:
				{
					string name = obj.GetValAttribute();
					if (CommonHelper.IsNotNullOrEmpty(name))
					{
						StyleIdWriter.ApplyName(name, styles, false, style);
						if (!CommonHelper.IsNotNullOrEmpty(text))
						{
							text = name;
						}
						A_0.SetIntAttribute(text, style.Istd);
					}
					break;
				}
				case 1:
					aliases = obj.GetValAttribute();
					break;
				case 2:
				{
					// The base style is applied at once only when its id is registered and its
					// mapped name resolves to a style. Otherwise the pair is deferred under this
					// style's id. Dictionary.Add throws if that id is already a key.
					if (style.Name.ToLower() != WelriTec.BookmarkStart.b("", 6))
					{
						string baseStyleId = obj.GetValAttribute();
						if (A_0.GetDocument().StyleNameIds.ContainsKey(baseStyleId))
						{
							IStyle baseStyle = A_0.GetDocument().Styles.FindByName(A_0.GetDocument().StyleNameIds[baseStyleId]);
							if (baseStyle != null)
							{
								style.ApplyBaseStyle(A_0.GetDocument().StyleNameIds[baseStyleId]);
							}
							else
							{
								A_3.Add(style.StyleId, baseStyleId);
							}
						}
						else
						{
							A_3.Add(style.StyleId, baseStyleId);
						}
					}
					break;
				}
				case 3:
					style.NextStyle = obj.GetValAttribute();
					break;
				case 4:
				{
					// A known link id is resolved to its mapped name at once. An unknown one is
					// deferred, and a repeated link element overwrites the earlier deferred value.
					string linkStyleId = obj.GetValAttribute();
					if (A_0.GetDocument().StyleNameIds.ContainsKey(linkStyleId))
					{
						style.LinkStyle = A_0.GetDocument().StyleNameIds[linkStyleId];
					}
					else if (!A_4.ContainsKey(style.StyleId))
					{
						A_4.Add(style.StyleId, linkStyleId);
					}
					else
					{
						A_4[style.StyleId] = linkStyleId;
					}
					break;
				}
				case 5:
					style.AutomaticallyUpdate = obj.ReadOnOff();
					break;
				case 6:
					style.Hidden = obj.ReadOnOff();
					break;
				case 7:
					style.IsSemiHidden = obj.ReadOnOff();
					break;
				case 8:
					style.Locked = obj.ReadOnOff();
					break;
				case 9:
					style.Personal = obj.ReadOnOff();
					break;
				case 10:
					style.PersonalCompose = obj.ReadOnOff();
					break;
				case 11:
					style.PersonalReply = obj.ReadOnOff();
					break;
				case 12:
				{
					// int.MinValue signals a value that could not be converted, and leaves Rsid
					// unchanged.
					int rsid = HexConverter.ToInt32(obj.GetValAttribute());
					if (rsid != int.MinValue)
					{
						style.Rsid = rsid;
					}
					break;
				}
				case 13:
					FormatApplier.ReadParagraphFormat(A_0, style.ParaPr, style.CharacterFormat);
					break;
				case 14:
					ParagraphFormatWriter.ReadCharacterFormat(A_0, style.CharacterFormat);
					break;
				// Case 15 deliberately takes no action.
				case 15:
					break;
				default:
					ReadConditionalFormat(A_0, style);
					break;
			}
		}

		// Aliases are split on commas without trimming. For example, "a, b" gives "a" and " b".
		string[] aliasNames = null;
		if (aliases != null)
		{
			char[] separators = new char[1]
			{
				','
			};
			aliasNames = aliases.Split(separators);
		}
		// The first style that registers an id keeps the mapping. This happens even if the style
		// is dropped or not added below.
		if (!string.IsNullOrEmpty(text) && !A_0.GetDocument().StyleNameIds.ContainsKey(text))
		{
			A_0.GetDocument().StyleNameIds.Add(text, style.Name);
		}
		// An unnamed style is neither added nor wrapped, so Apply never sees it.
		if (!CommonHelper.IsNotNullOrEmpty(style.Name))
		{
			return;
		}
		// A style whose id is already in the collection is not added again, but its wrapper is
		// still queued. Only a newly added paragraph style carrying the default flag becomes
		// DefaultParaStyle.
		if (styles.FindById(style.StyleId) == null)
		{
			styles.AddStyle(style, aliasNames);
			if (flag && styleType == StyleType.ParagraphStyle)
			{
				styles.DefaultParaStyle = style as ParagraphStyle;
			}
		}
		A_1.Add(wrapper);
	}

	/// <summary>
	/// Each deferred pair is resolved by looking up the style by its key and mapping the stored
	/// base id through StyleNameIds. Pairs with either side missing are ignored.
	/// </summary>
	private static void ApplyBaseStyles(Document A_0, Dictionary<string, string> A_1)
	{
		if (A_1 != null && A_1.Count != 0)
		{
			foreach (string key in A_1.Keys)
			{
				Style style = A_0.Styles.FindByName(key) as Style;
				if (style != null && A_0.StyleNameIds.ContainsKey(A_1[key]))
				{
					style.ApplyBaseStyle(A_0.StyleNameIds[A_1[key]]);
				}
			}
		}
	}

	/// <summary>
	/// This runs after every style has registered its id, so a link that pointed forward in the
	/// part can now be matched in StyleNameIds.
	/// </summary>
	private static void ApplyLinkStyles(Document A_0, Dictionary<string, string> A_1)
	{
		if (A_1 != null && A_1.Count != 0)
		{
			foreach (string key in A_1.Keys)
			{
				Style style = A_0.Styles.FindById(key) as Style;
				string linkStyle = A_1[key];
				if (A_0.StyleNameIds.ContainsKey(linkStyle))
				{
					style.LinkStyle = linkStyle;
				}
			}
		}
	}

	/// <summary>
	/// Only conditional styles take row, table and cell formatting. For any other style the element
	/// is skipped whole. The element name selects the reader, and unrecognised names are skipped.
	/// </summary>
	private static void ReadConditionalFormat(VbaProjectReader A_0, Style A_1)
	{
		WordXmlReader obj = A_0.Source();
		ConditionalStyle conditionalStyle = A_1 as ConditionalStyle;
		if (conditionalStyle == null)
		{
			obj.Skip();
			return;
		}
		string elementLocalName = obj.GetLocalName();
		if (elementLocalName == WelriTec.BookmarkStart.b("", 13))
		{
			RowFormatWriter.Read(conditionalStyle.GetRowFormat(), A_0, true);
			return;
		}
		if (elementLocalName == WelriTec.BookmarkStart.b("", 13))
		{
			RowPropertiesWriter.Read(conditionalStyle.GetTableFormat(), A_0);
			return;
		}
		if (elementLocalName == WelriTec.BookmarkStart.b("", 13))
		{
			CellFormatter.FormatCell(A_0, conditionalStyle.GetCellFormat());
			return;
		}
		// This name returns without calling Skip.
		if (elementLocalName == WelriTec.BookmarkStart.b("", 13))
		{
			return;
		}
		obj.Skip();
	}
}
