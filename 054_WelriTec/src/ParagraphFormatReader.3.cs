/*
 * Builds a ParagraphFormat for a source node from the context's PropertyReader and stores it on
 * the node when at least one entry was set. ReadParagraph runs ReadFormat first, then
 * ReadChildElements, and both take their reader from context.ims(). ReadFormat looks up each
 * property name in a lazily built table and handles it in a switch. It holds back alignment, the
 * code pair, distribute and borders until its loop ends, and ApplyBorders then turns the node's
 * edge, size and spacing data into Border values. Child elements go to ReadTabs/ReadTab or
 * ReadDropCap, and the two static key tables are shared across all calls.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Formatting;

/// <summary>
/// Reads paragraph properties.
/// </summary>
internal class ParagraphFormatReader
{
	/// <summary>
	/// Maps property names to the switch cases 0–21 in ReadFormat. It stays null until the first
	/// name reaches the lookup, and is then built once and reused.
	/// </summary>
	private static Dictionary<string, int> paragraphKeys;

	/// <summary>
	/// Maps tab property names to the switch indices 0–8 in ReadTab. It is filled on first use in
	/// the same way as paragraphKeys.
	/// </summary>
	private static Dictionary<string, int> tabKeys;

	/// <summary>
	/// Every member is static, so the private constructor leaves no way to create an instance from
	/// outside.
	/// </summary>
	private ParagraphFormatReader()
	{
	}

	/// <summary>
	/// Reads the paragraph format of a node.
	/// </summary>
	internal static void ReadParagraph(DocumentContext context, SourceNode node)
	{
		// A new format is created on each call, so attributes from one paragraph never carry over
		// to the next.
		ParagraphFormat pf = new ParagraphFormat(context.imr());
		ReadFormat(context, node, pf);
		ReadChildElements(context, node, pf);
		// -1 means "not set": any other value is cast to OutlineLevel and overrides whatever the
		// readers stored.
		if (node.ᜇ() != -1)
		{
			pf.OutlineLevel = (OutlineLevel)node.ᜇ();
		}
		// A format with no entries is dropped, and the node is left as it was.
		if (pf.Count > 0)
		{
			// When node.ᜑ() already holds a format, pf is passed to its ᜀ instead of being handed
			// to node.ᜀ.
			if (node.ᜑ() != null)
			{
				((AttrCollection)pf).ᜀ((AttrCollection)node.ᜑ());
			}
			else
			{
				node.ᜀ(pf);
			}
		}
	}

	private static void ReadFormat(DocumentContext context, SourceNode node, ParagraphFormat pf)
	{
		int stringKey = 9;
		WelriTec.Fields.Shape.BaselineAlignment baseline;
		string name;
		int index;
		PropertyReader reader = context.ims();
		// These locals collect values whose effect depends on other attributes. They are applied
		// after the loop, so attribute order in the source does not matter.
		bool bordersFlag = false;
		string firstCode = null;
		string secondCode = null;
		string distributeValue = null;
		string alignment = null;
		bool alignmentFlag = false;
		while (reader.ᜧ())
		{
			// A property accepted by any of these four calls is skipped, so only the remaining
			// names reach the key table.
			if (DocumentContext.ᜀ(reader, node, pf)
				|| DocumentContext.ᜀ(reader, node.ᜎ())
				|| DocumentContext.ᜀ(reader, node.ᜅ())
				|| DocumentContext.ᜀ(reader, node.ᜈ()))
			{
				continue;
			}
			if ((name = reader.ᜭ()) == null)
			{
				continue;
			}
			if (paragraphKeys == null)
			{
				Dictionary<string, int> keys = new Dictionary<string, int>(22);
				keys.Add(BookmarkStart.b("", stringKey), 0);
				keys.Add(BookmarkStart.b("", stringKey), 1);
				keys.Add(BookmarkStart.b("", stringKey), 2);
				keys.Add(BookmarkStart.b("", stringKey), 3);
				keys.Add(BookmarkStart.b("", stringKey), 4);
				keys.Add(BookmarkStart.b("", stringKey), 5);
				keys.Add(BookmarkStart.b("", stringKey), 6);
				keys.Add(BookmarkStart.b("", stringKey), 7);
				keys.Add(BookmarkStart.b("", stringKey), 8);
				keys.Add(BookmarkStart.b("", stringKey), 9);
				keys.Add(BookmarkStart.b("", stringKey), 10);
				keys.Add(BookmarkStart.b("", stringKey), 11);
				keys.Add(BookmarkStart.b("", stringKey), 12);
				keys.Add(BookmarkStart.b("", stringKey), 13);
				keys.Add(BookmarkStart.b("", stringKey), 14);
				keys.Add(BookmarkStart.b("", stringKey), 15);
				keys.Add(BookmarkStart.b("", stringKey), 16);
				keys.Add(BookmarkStart.b("", stringKey), 17);
				keys.Add(BookmarkStart.b("", stringKey), 18);
				keys.Add(BookmarkStart.b("", stringKey), 19);
				keys.Add(BookmarkStart.b("", stringKey), 20);
				keys.Add(BookmarkStart.b("", stringKey), 21);
				paragraphKeys = keys;
			}
			// Names not in the table are ignored.
			if (!paragraphKeys.TryGetValue(name, out index))
			{
				continue;
			}
			switch (index)
			{
				case 0:
					if (reader.ᜪ() != BookmarkStart.b("", stringKey))
					{
						node.ᜀ(reader.ᜪ());
					}
					break;
				case 1:
					distributeValue = reader.ᜪ();
					break;
				case 2:
					node.ᜀ(reader.ᜩ());
					break;
				case 3:
					// Only two fixed values set attribute 1130, one to false and one to true. Any
					// other value leaves it unset, and cases 10, 11 and 16 follow the same
					// pattern.
					if (reader.ᜪ() == BookmarkStart.b("", stringKey))
					{
						pf.SetAttr(1130, false);
					}
					else if (reader.ᜪ() == BookmarkStart.b("", stringKey))
					{
						pf.SetAttr(1130, true);
					}
					break;
				case 4:
					// The value is applied to the node only when StringChecks.ᜋ(node.ckp())
					// returns false.
					if (!StringChecks.ᜋ(node.ckp()))
					{
						node.ᜁ(UnitConverter.ᜄ(reader.ᜪ()));
					}
					break;
				case 5:
					alignment = reader.ᜪ();
					break;
				case 6:
					alignmentFlag = reader.ᜪ() == BookmarkStart.b("", stringKey);
					if (reader.ᜪ() == BookmarkStart.b("", stringKey) || reader.ᜪ() == BookmarkStart.b("", stringKey))
					{
						pf.SetAttr(1560, true);
					}
					if (reader.ᜪ() == BookmarkStart.b("", stringKey) || reader.ᜪ() == BookmarkStart.b("", stringKey))
					{
						pf.SetAttr(1560, false);
					}
					break;
				case 7:
					// The converted value is divided by 20, so a converter result of 240 stores
					// 12.
					pf.SetAttr(1170, UnitConverter.fna(reader.ᜪ()) / 20f);
					break;
				case 8:
					if (reader.ᜪ() != BookmarkStart.b("", stringKey))
					{
						pf.SetAttr(1650, UnitConverter.ᜍ(reader.ᜪ()) / 20f);
						// The rule depends on the raw value's suffix: with it the rule is
						// Multiple, without it Exactly. For example, a converted 480 stores 24 in
						// 1650.
						pf.SetAttr(1655, reader.ᜪ().EndsWith(BookmarkStart.b("", stringKey)) ? LineSpacingRule.Multiple : LineSpacingRule.Exactly);
					}
					break;
				case 9:
					// The rule is fixed to AtLeast here, while case 8 derives it from the value.
					pf.SetAttr(1655, LineSpacingRule.AtLeast);
					pf.SetAttr(1650, UnitConverter.fna(reader.ᜪ()) / 20f);
					break;
				case 10:
					if (reader.ᜪ() == BookmarkStart.b("", stringKey))
					{
						pf.SetAttr(1040, true);
					}
					else if (reader.ᜪ() == BookmarkStart.b("", stringKey))
					{
						pf.SetAttr(1040, false);
					}
					break;
				case 11:
					if (reader.ᜪ() == BookmarkStart.b("", stringKey))
					{
						pf.SetAttr(1050, true);
					}
					else if (reader.ᜪ() == BookmarkStart.b("", stringKey))
					{
						pf.SetAttr(1050, false);
					}
					break;
				case 12:
					pf.BackColor = UnitConverter.ᜇ(reader.ᜪ());
					if (reader.ᜪ() != BookmarkStart.b("", stringKey))
					{
						// The same converted value goes to both pf and node.ᜑ(), using pf's
						// current 1460 entry as the second argument.
						pf.SetAttr(1460, UnitConverter.ᜀ(reader.ᜪ(), (AttrKey)pf.ᜐ(1460)));
						node.ᜑ().SetAttr(1460, UnitConverter.ᜀ(reader.ᜪ(), (AttrKey)pf.ᜐ(1460)));
					}
					break;
				case 13:
					// Unlike case 3, every value is stored here: the match stores true and
					// anything else stores false.
					pf.SetAttr(1240, reader.ᜪ() == BookmarkStart.b("", stringKey));
					break;
				case 14:
					// This case can only turn attribute 1090 off. Other values leave it unset.
					if (reader.ᜪ() == BookmarkStart.b("", stringKey))
					{
						pf.SetAttr(1090, false);
					}
					break;
				case 15:
					baseline = EnumConverter2.ᜏ(reader.ᜪ());
					// Baseline is not stored, so attribute 1510 is left at its default.
					if (baseline != WelriTec.Fields.Shape.BaselineAlignment.Baseline)
					{
						pf.SetAttr(1510, baseline);
					}
					break;
				case 16:
					if (reader.ᜪ() == BookmarkStart.b("", stringKey))
					{
						pf.SetAttr(1260, true);
					}
					else if (reader.ᜪ() == BookmarkStart.b("", stringKey))
					{
						pf.SetAttr(1260, false);
					}
					break;
				case 17:
					if (reader.ᜪ() == BookmarkStart.b("", stringKey))
					{
						pf.SetAttr(1410, true);
					}
					break;
				case 18:
					if (node.bpv() == null)
					{
						// This writes a document-wide setting, and only when node.bpv() is null.
						// Otherwise the value is dropped.
						context.imr().Settings.iym = UnitConverter.fna(reader.ᜪ());
					}
					break;
				case 19:
					bordersFlag = UnitConverter.ᜂ(reader.ᜪ());
					break;
				case 20:
					firstCode = reader.ᜩ().ToString();
					break;
				case 21:
					secondCode = reader.ᜩ().ToString();
					break;
			}
		}
		if (alignment != null)
		{
			// The alignment string and the flag from case 6 are combined here, even if the flag
			// appeared before the alignment.
			pf.SetAttr(1020, EnumConverter2.ᜀ(alignment, alignmentFlag));
		}
		// Both codes must be present; if only one was read, nothing is set. codesMatch is true
		// only when each code equals its fixed string.
		if (firstCode != null && secondCode != null)
		{
			bool codesMatch = firstCode == BookmarkStart.b("", stringKey) && secondCode == BookmarkStart.b("", stringKey);
			// For a null or matching bpv the result goes to document settings, and for any other
			// bpv it goes to pf's attribute 1470.
			if (node.bpv() == null || node.bpv() == BookmarkStart.b("", stringKey))
			{
				context.imr().Settings.izu = codesMatch;
			}
			else
			{
				pf.SetAttr(1470, codesMatch);
			}
		}
		if (distributeValue == BookmarkStart.b("", stringKey))
		{
			pf.SetAttr(1020, WelriTec.Documents.HorizontalAlignment.Distribute);
		}
		ApplyBorders(pf, node, bordersFlag);
	}

	/// <summary>
	/// Applies the paragraph borders and their spacing.
	/// </summary>
	private static void ApplyBorders(ParagraphFormat pf, SourceNode node, bool bordersFlag)
	{
		// Each side gets a border when its edge value is non-null or its size is non-zero. Spacing
		// entries are set separately whenever their flags are true.
		BorderEdges edges = node.ᜅ();
		BorderSizes sizes = node.ᜈ();
		var spacing = node.ᜎ();
		if (edges.ᜁ() != null || sizes.ᜀ() != 0d)
		{
			BorderLine top = CreateBorderLine(edges.ᜁ(), sizes.ᜀ(), bordersFlag);
			CopyBorderLine(pf.Borders.Top, top);
		}
		if (spacing.ᜁ().ᜂ())
		{
			pf.SetAttr(1200, (float)spacing.ᜁ().ᜁ());
		}
		if (edges.ᜃ() != null || sizes.ᜃ() != 0d)
		{
			BorderLine bottom = CreateBorderLine(edges.ᜃ(), sizes.ᜃ(), bordersFlag);
			CopyBorderLine(pf.Borders.Bottom, bottom);
		}
		if (spacing.ᜁ().ᜀ())
		{
			pf.SetAttr(1220, (float)spacing.ᜁ().ᜃ());
		}
		if (edges.ᜂ() != null || sizes.ᜁ() != 0d)
		{
			BorderLine left = CreateBorderLine(edges.ᜂ(), sizes.ᜁ(), bordersFlag);
			CopyBorderLine(pf.Borders.Left, left);
		}
		if (spacing.ᜀ().ᜃ())
		{
			pf.SetAttr(1160, (float)spacing.ᜀ().ᜂ());
		}
		if (edges.ᜀ() != null || sizes.ᜂ() != 0d)
		{
			BorderLine right = CreateBorderLine(edges.ᜀ(), sizes.ᜂ(), bordersFlag);
			CopyBorderLine(pf.Borders.Right, right);
		}
		if (spacing.ᜀ().ᜁ())
		{
			pf.SetAttr(1150, (float)spacing.ᜀ().ᜀ());
		}
	}

	internal static void CopyBorderLine(Border border, BorderLine line)
	{
		// Six properties are copied, and IsChanged is set to true on every copy.
		border.LineWidth = (float)line.kkg();
		border.BorderType = line.ᜈ();
		border.Space = (float)line.ᜏ();
		border.Color = line.ᜑ();
		border.Shadow = line.kkk();
		border.ShadeTheme = line.ᜎ();
		border.IsChanged = true;
	}

	private static BorderLine CreateBorderLine(BorderLineFactory factory, double width, bool flag)
	{
		// The width is passed with a third argument of 0, and all four sides receive the same
		// bordersFlag.
		BorderLine line = BorderLineFactory.ᜀ(factory, width, 0);
		line.ᜀ(flag);
		return line;
	}

	private static void ReadChildElements(DocumentContext context, SourceNode node, ParagraphFormat pf)
	{
		int stringKey = 14;
		string name;
		PropertyReader reader = context.ims();
		while (reader.ᜃ(BookmarkStart.b("", stringKey)))
		{
			// Nameless items and unrecognised names both go to reader.ᜂ().
			if ((name = reader.ᜭ()) == null)
			{
				reader.ᜂ();
			}
			else if (name == BookmarkStart.b("", stringKey))
			{
				// If the node has a zero offset and its flag is clear, the offset is taken from a
				// style found through context.ᜇ() and node.ckq(), but only when that style's flag
				// is set.
				if (node.ᜎ().ᜀ().ᜂ() == 0d && !node.ᜎ().ᜀ().ᜃ())
				{
					SourceNode styleNode = (SourceNode)(object)context.ᜇ().ᜀ(node.ckq(), BookmarkStart.b("", stringKey));
					if (styleNode != null && styleNode.ᜎ().ᜀ().ᜃ())
					{
						node.ᜎ().ᜀ().ᜁ(styleNode.ᜎ().ᜀ().ᜂ());
					}
				}
				// The resolved offset is added to every tab position; a style offset of 720 shifts
				// each tab by 720.
				pf.SetAttr(1140, ReadTabs(context, node.ᜎ().ᜀ().ᜂ()));
			}
			else if (name == BookmarkStart.b("", stringKey))
			{
				ReadDropCap(context, pf, node);
			}
			else if (name == BookmarkStart.b("", stringKey))
			{
				// IgnoreElement has an empty body, so this branch makes no reader.ᜂ() call.
				IgnoreElement(context, node);
			}
			else
			{
				reader.ᜂ();
			}
		}
	}

	/// <summary>
	/// Reads the tab stops.
	/// </summary>
	private static WelriTec.Collections.TabCollection ReadTabs(DocumentContext context, double offset)
	{
		int stringKey = 13;
		string name;
		WelriTec.Collections.TabCollection tabs = new WelriTec.Collections.TabCollection(context.imr());
		PropertyReader reader = context.ims();
		while (reader.ᜃ(BookmarkStart.b("", stringKey)))
		{
			// Each matching child adds one tab. Anything else goes to reader.ᜂ().
			if ((name = reader.ᜭ()) != null && name == BookmarkStart.b("", stringKey))
			{
				tabs.ᜀ(ReadTab(context, offset));
			}
			else
			{
				reader.ᜂ();
			}
		}
		return tabs;
	}

	/// <summary>
	/// Reads one tab stop.
	/// </summary>
	private static WelriTec.Tab ReadTab(DocumentContext context, double offset)
	{
		int stringKey = 8;
		string name;
		int index;
		WelriTec.Tab tab = new WelriTec.Tab(context.imr());
		PropertyReader reader = context.ims();
		// These values default to empty strings, so the converters below receive "" rather than
		// null when an attribute is absent.
		string leaderValue = "";
		string delLeaderValue = "";
		string justificationValue = "";
		string position = "";
		while (reader.ᜧ())
		{
			if ((name = reader.ᜭ()) == null)
			{
				continue;
			}
			if (tabKeys == null)
			{
				Dictionary<string, int> keys = new Dictionary<string, int>(9);
				keys.Add(BookmarkStart.b("", stringKey), 0);
				keys.Add(BookmarkStart.b("", stringKey), 1);
				keys.Add(BookmarkStart.b("", stringKey), 2);
				keys.Add(BookmarkStart.b("", stringKey), 3);
				keys.Add(BookmarkStart.b("", stringKey), 4);
				keys.Add(BookmarkStart.b("", stringKey), 5);
				keys.Add(BookmarkStart.b("", stringKey), 6);
				keys.Add(BookmarkStart.b("", stringKey), 7);
				keys.Add(BookmarkStart.b("", stringKey), 8);
				tabKeys = keys;
			}
			if (!tabKeys.TryGetValue(name, out index))
			{
				continue;
			}
			switch (index)
			{
				case 0:
					justificationValue = reader.ᜪ();
					break;
				case 1:
					leaderValue = reader.ᜪ();
					break;
				case 2:
					delLeaderValue = reader.ᜪ();
					break;
				case 3:
					position = reader.ᜪ();
					break;
				case 4:
					// The converted value plus the offset gives the position: 1440 with an offset
					// of 720 gives 2160.
					tab.Position = (float)UnitConverter.ᜎ(reader.ᜪ()) + (float)offset;
					break;
			}
		}
		// TabLeader is set only when StringChecks.ᜋ is true for either leader value; otherwise it
		// keeps its default.
		if (StringChecks.ᜋ(leaderValue) || StringChecks.ᜋ(delLeaderValue))
		{
			tab.TabLeader = EnumConverter2.ᜀ(leaderValue, delLeaderValue);
		}
		// Justification is always set, using empty strings when no values were read.
		tab.Justification = EnumConverter2.ᜁ(justificationValue, position);
		return tab;
	}

	/// <summary>
	/// Reads the drop cap settings.
	/// </summary>
	private static void ReadDropCap(DocumentContext context, ParagraphFormat pf, SourceNode node)
	{
		int stringKey = 5;
		string name;
		PropertyReader reader = context.ims();
		while (reader.ᜧ())
		{
			if ((name = reader.ᜭ()) == null)
			{
				continue;
			}
			if (name == BookmarkStart.b("", stringKey))
			{
				pf.DropCapLinesToDrop = reader.ᜩ();
			}
			else if (name == BookmarkStart.b("", stringKey))
			{
				pf.SetAttr(1500, UnitConverter.fna(reader.ᜪ()));
			}
			else if (name == BookmarkStart.b("", stringKey))
			{
				// One fixed value calls node.ᜃ(true). Any other value is read as an integer and
				// passed to node.ᜁ.
				if (reader.ᜪ() == BookmarkStart.b("", stringKey))
				{
					node.ᜃ(true);
				}
				else
				{
					node.ᜁ(reader.ᜩ());
				}
			}
		}
	}

	/// <summary>
	/// The method ignores both of its arguments.
	/// </summary>
	private static void IgnoreElement(DocumentContext context, SourceNode node)
	{
	}
}
