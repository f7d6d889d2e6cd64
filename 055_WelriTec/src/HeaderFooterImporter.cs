/*
 * Picks a header or footer slot of a section from the element name, then reads that element's
 * children from the context's reader and handles each by name until the element ends. ResolveType
 * chooses the slot from the name's prefix and suffix and from whether StringHelper.ᜋ accepts a
 * section value. Child names go through a cached name-to-index table, and names that are null or
 * unknown are skipped.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class HeaderFooterImporter
{
	private HeaderFooterImporter()
	{
	}

	internal static void ApplyHeaderFooter(spr᳸ context, Section2 section, string elementName)
	{
		// The `as` cast yields null when the returned object is not a TableCellState; the method
		// then returns at the check below before reading any child.
		TableCellState cellState = context.ᜇ().ᜀ(section.ᜂ(), null, context.ᜌ(), true) as TableCellState;
		HeaderFooterType headerFooterType = ResolveType(section, elementName);
		HeaderFooter headerFooter = null;
		switch (headerFooterType)
		{
		case HeaderFooterType.HeaderEven:
			headerFooter = section.ᜁ().HeadersFooters.EvenHeader;
			break;
		case HeaderFooterType.HeaderOdd:
			headerFooter = section.ᜁ().HeadersFooters.OddHeader;
			break;
		case HeaderFooterType.FooterEven:
			headerFooter = section.ᜁ().HeadersFooters.EvenFooter;
			break;
		case HeaderFooterType.FooterOdd:
			headerFooter = section.ᜁ().HeadersFooters.OddFooter;
			break;
		case HeaderFooterType.HeaderFirstPage:
			headerFooter = section.ᜁ().HeadersFooters.FirstPageHeader;
			break;
		case HeaderFooterType.FooterFirstPage:
			headerFooter = section.ᜁ().HeadersFooters.FirstPageFooter;
			break;
		}
		AttributeSetBuilder attributes = null;
		if (cellState == null)
		{
			return;
		}
		// Header elements, whose names start with this prefix, take the primary cursor; all other
		// elements take the secondary one.
		TextCursor cursor = elementName.StartsWith("sprᘿ") ? cellState.Primary2() : cellState.Secondary2();
		if (cursor != null)
		{
			attributes = cursor.ᜂ();
		}
		if (elementName.EndsWith("ᜈ"))
		{
			context.ᜑ().Settings.ᝁ = true;
		}
		if (attributes != null)
		{
			((AttrCollection)attributes).ᜀ((AttrCollection)section.ᜁ().SectPr);
		}
		while (context.jmm().ᜃ(elementName))
		{
			string name = context.jmm().ᜭ();
			if (name == null)
			{
				context.jmm().ᜂ();
				continue;
			}
			// The table is built once on first use and kept in LookupTables.ព for later calls; its
			// eleven names map to 0 through 10.
			if (LookupTables.ព == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(11);
				dictionary.Add("ONE", 0);
				dictionary.Add("SUMMARY", 1);
				dictionary.Add("DETAILED", 2);
				dictionary.Add("BYTHREAD", 3);
				dictionary.Add("BYSENDER", 4);
				dictionary.Add("BYMAIL", 5);
				dictionary.Add("CONVERSATIONS", 6);
				dictionary.Add("DRAFT", 7);
				dictionary.Add("SENT", 8);
				dictionary.Add("ARCHIVED", 9);
				dictionary.Add("TRASHED", 10);
				LookupTables.ព = dictionary;
			}
			// A name missing from the table maps to 11, which falls to the default branch and is
			// skipped.
			switch (!LookupTables.ព.TryGetValue(name, out var value) ? 11 : value)
			{
			case 0:
			case 1:
				AttributeApplier.ᜀ(context, context.jmm().ᜭ(), headerFooter);
				break;
			case 2:
				HeaderFooterReset.ᜁ(context, headerFooter, null);
				break;
			case 3:
				HeaderFooterDetacher.ᜀ(context, headerFooter);
				break;
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
				// When FrameMatcher returns false, the child is skipped here so the loop still
				// moves past it.
				if (!FrameMatcher.ᜀ(context, headerFooter, section))
				{
					context.jmm().ᜂ();
				}
				break;
			default:
				context.jmm().ᜂ();
				break;
			}
		}
	}

	private static HeaderFooterType ResolveType(Section2 section, string elementName)
	{
		// A name with the header prefix gives HeaderEven if it ends with ᜈ, else HeaderFirstPage
		// if StringHelper.ᜋ accepts section.ᜀ(), else HeaderOdd.
		if (elementName.StartsWith("sprᘿ"))
		{
			if (elementName.EndsWith("ᜈ"))
			{
				return HeaderFooterType.HeaderEven;
			}
			if (StringHelper.ᜋ(section.ᜀ()))
			{
				return HeaderFooterType.HeaderFirstPage;
			}
			return HeaderFooterType.HeaderOdd;
		}
		// Other names are footers and follow the same order using the sprᩳ suffix.
		if (elementName.EndsWith("sprᩳ"))
		{
			return HeaderFooterType.FooterEven;
		}
		if (StringHelper.ᜋ(section.ᜀ()))
		{
			return HeaderFooterType.FooterFirstPage;
		}
		return HeaderFooterType.FooterOdd;
	}
}
