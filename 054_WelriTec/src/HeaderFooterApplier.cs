/*
 * Builds one section header or footer. A block is created from the source's header text, the
 * element name picks which of the section's header or footer slots is filled, and the section's
 * properties are copied onto the block's layout parent. Child elements are then read in a loop,
 * and each key is sent to a paragraph, list-style, content or table-of-contents handler. The key
 * table is built on first use and kept in a shared static field.
 */
using WelriTec;
using WelriTec.Documents;
using System;
using System.Collections.Generic;

internal class HeaderFooterApplier
{
	/// <summary>
	/// The private constructor stops instances from being created, since the class has only static
	/// members.
	/// </summary>
	private HeaderFooterApplier()
	{
	}

	/// <summary>
	/// The matching slot is chosen before the null check, but nothing is read or changed when dgi
	/// gives null or a result that is not a HeaderFooterBlock.
	/// </summary>
	internal static void ApplyHeaderFooter(DocumentContext4 context, SectionHeaderFooter source, string elementName)
	{
		SectionProperties sectionProperties = null;
		LayoutBox layoutBox;
		HeaderFooterBlock headerFooterBlock = context.wwg().dgi(source.HeaderText, null, context.wwm(), true) as HeaderFooterBlock;
		HeaderFooterType headerFooterType = HeaderFooterApplier.GetHeaderFooterType(source, elementName);
		HeaderFooter headerFooter = null;
		// GetHeaderFooterType returns only these six values, so headerFooter always comes from one
		// of the section's slots.
		switch (headerFooterType)
		{
		case HeaderFooterType.HeaderEven:
			headerFooter = source.Section.HeadersFooters.EvenHeader;
			break;
		case HeaderFooterType.HeaderOdd:
			headerFooter = source.Section.HeadersFooters.OddHeader;
			break;
		case HeaderFooterType.FooterEven:
			headerFooter = source.Section.HeadersFooters.EvenFooter;
			break;
		case HeaderFooterType.FooterOdd:
			headerFooter = source.Section.HeadersFooters.OddFooter;
			break;
		case HeaderFooterType.HeaderFirstPage:
			headerFooter = source.Section.HeadersFooters.FirstPageHeader;
			break;
		case HeaderFooterType.FooterFirstPage:
			headerFooter = source.Section.HeadersFooters.FirstPageFooter;
			break;
		}
		if (headerFooterBlock == null)
		{
			return;
		}
		// The name prefix chooses dhg or dhh. A null layout box leaves sectionProperties null,
		// which skips the copy of SectPr.
		if (elementName.StartsWith(BookmarkStart.b("--", 8)))
		{
			layoutBox = headerFooterBlock.dhg();
		}
		else
		{
			layoutBox = headerFooterBlock.dhh();
		}
		if (layoutBox != null)
		{
			sectionProperties = layoutBox.Parent;
		}
		// Only names with this suffix set zgp on the settings from wwd.
		if (elementName.EndsWith(BookmarkStart.b("1", 8)))
		{
			context.wwd().Settings.zgp = true;
		}
		if (sectionProperties != null)
		{
			sectionProperties.dbw(source.Section.SectPr);
		}
		// Null keys, and keys not in the table, reach the parameterless jgy() call at the end of
		// the body.
		while (context.wwf().jgy(elementName))
		{
			string key;
			int value;
			if ((key = context.wwf().jgq()) != null)
			{
				// The 11-entry table is filled on the first call and reused by later calls.
				if (LookupTables.ahtr == null)
				{
					LookupTables.ahtr = new Dictionary<string, int>(11)
					{
						{
							BookmarkStart.b("\u000f\r\u0013\u0017\u001b\u000e\u0012\u0016\u001a\u000e\u0012", 8),
							0
						},
						{
							BookmarkStart.b("\u0018\u001c \u0017\u001b\u000e\u0014", 8),
							1
						},
						{
							BookmarkStart.b("\f\u001c\n\u0012", 8),
							2
						},
						{
							BookmarkStart.b("+7\u00163\n\u001c\u0018\u0016", 8),
							3
						},
						{
							BookmarkStart.b("4\u0018\"+?@\u001e", 8),
							4
						},
						{
							BookmarkStart.b("4\u0018\"+?@\u00188", 8),
							5
						},
						{
							BookmarkStart.b("7\u001c038\u0012*\n9\u0016", 8),
							6
						},
						{
							BookmarkStart.b("7\u001c038\u0012'6.4", 8),
							7
						},
						{
							BookmarkStart.b("7\u001c038\u001f'6.4", 8),
							8
						},
						{
							BookmarkStart.b("7\u001c038\u001ch?5k43?27", 8),
							9
						},
						{
							BookmarkStart.b("7\u001c038\u001e9(&", 8),
							10
						}
					};
				}
				if (LookupTables.ahtr.TryGetValue(key, out value))
				{
					switch (value)
					{
					// Keys 0 and 1 share a handler that reads one more value with jgq and passes
					// it on.
					case 0:
					case 1:
						ParagraphFormatter2.afaj(context, context.wwf().jgq(), headerFooter);
						continue;
					case 2:
						ListStyleApplier.EnsureListStyle(context, headerFooter, null);
						continue;
					case 3:
						ContentReplacer.dgl(context, headerFooter);
						continue;
					case 4:
					case 5:
					case 6:
					case 7:
					case 8:
					case 9:
					case 10:
						// Keys 4 to 10 share this handler. A false result calls jgy() once before
						// continuing.
						if (!TableOfContentsBuilder.InsertTocField(context, headerFooter, source))
						{
							context.wwf().jgy();
						}
						// Each continue skips the trailing jgy() call.
						continue;
					}
				}
			}
			context.wwf().jgy();
		}
	}

	/// <summary>
	/// The prefix separates headers from footers, and the suffix selects even pages. Otherwise a
	/// FooterText with text gives first-page and an empty one gives odd. For example, a name with
	/// the prefix, no suffix and empty FooterText gives HeaderOdd.
	/// </summary>
	private static HeaderFooterType GetHeaderFooterType(SectionHeaderFooter source, string elementName)
	{
		if (elementName.StartsWith(BookmarkStart.b("\f", 16)))
		{
			if (elementName.EndsWith(BookmarkStart.b("\f", 16)))
			{
				return HeaderFooterType.HeaderEven;
			}
			if (SupportUtils.HasText(source.FooterText))
			{
				return HeaderFooterType.HeaderFirstPage;
			}
			return HeaderFooterType.HeaderOdd;
		}
		if (elementName.EndsWith(BookmarkStart.b("\f", 16)))
		{
			return HeaderFooterType.FooterEven;
		}
		if (SupportUtils.HasText(source.FooterText))
		{
			return HeaderFooterType.FooterFirstPage;
		}
		return HeaderFooterType.FooterOdd;
	}
}
