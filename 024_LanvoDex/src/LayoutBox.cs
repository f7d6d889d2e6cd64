/*
 * Holds a link's page record, destination record and rectangle, and writes them into an
 * ElementContainer2 as PDF entries. WriteEntry drives the output: it builds a nested container
 * from the destination's caption and target, passes it to the outer container through AddParser,
 * then scans the caption once more for an entry added straight to the outer container.
 * ParseNameValue and ResolveKind are static helpers that WriteEntry calls, and both match text
 * against strings from PdfNamedAction.b. Page and Destination must both be set before WriteEntry
 * writes anything.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal class LayoutBox : PropertyBase
{
	private NamedActionRecord page;

	private LinkRecord destination;

	/// <summary>
	/// Starts as RectangleF.Empty until a caller assigns it.
	/// </summary>
	private RectangleF bounds = RectangleF.Empty;

	public LinkRecord Destination
	{
		get
		{
			return destination;
		}
		set
		{
			destination = value;
		}
	}

	public NamedActionRecord Page
	{
		get
		{
			return page;
		}
		set
		{
			page = value;
		}
	}

	/// <summary>
	/// Returns a new empty array on every call, so callers can loop over the result without a null
	/// check.
	/// </summary>
	public ChildNode[] GetChildNodes()
	{
		return new ChildNode[0];
	}

	public RectangleF Bounds
	{
		get
		{
			return bounds;
		}
		set
		{
			bounds = value;
		}
	}

	/// <summary>
	/// Builds two items: the first pairs a key with the page record, the second wraps the
	/// destination record with three keys; either record is passed as it stands, null if never set.
	/// </summary>
	public NamedActionItem[] GetEntries()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(new NamedActionItem(PdfNamedAction.b(string.Empty, 17), page));
		arrayList.Add(new NamedActionItem(PdfNamedAction.b(string.Empty, 17), PdfNamedAction.b(string.Empty, 17), destination, PdfNamedAction.b(string.Empty, 17)));
		return (NamedActionItem[])arrayList.ToArray(typeof(NamedActionItem));
	}

	/// <summary>
	/// Searches the same text twice, each time from its start, adding one PdfEntry for the name and
	/// then one for the value. The text after a match is cut at the next match of the same string,
	/// or runs to the end if there is none.
	/// </summary>
	internal static void ParseNameValue(ElementContainer2 container, string text)
	{
		int index = text.IndexOf(PdfNamedAction.b(string.Empty, 0));
		if (index != -1)
		{
			PdfEntry nameEntry = new PdfEntry(PdfNamedAction.b(string.Empty, 0));
			container.AddDrawing(nameEntry);
			// Skips six characters past the match before reading the name.
			string nameText = text.Substring(index + 6);
			// When nothing follows the match, the entry stays in the container with no text passed
			// to agof.
			if (nameText.Length > 0)
			{
				index = nameText.IndexOf(PdfNamedAction.b(string.Empty, 0));
				if (index == -1)
				{
					nameEntry.agof(nameText);
				}
				else
				{
					nameEntry.agof(nameText.Substring(0, index));
				}
			}
		}
		// This search starts again at the beginning of text, not after the name.
		index = text.IndexOf(PdfNamedAction.b(string.Empty, 0));
		if (index == -1)
		{
			return;
		}
		PdfEntry valueEntry = new PdfEntry(PdfNamedAction.b(string.Empty, 0));
		container.AddDrawing(valueEntry);
		// Skips seven characters past the match before reading the value.
		string valueText = text.Substring(index + 7);
		if (valueText.Length <= 0)
		{
			return;
		}
		index = valueText.IndexOf(PdfNamedAction.b(string.Empty, 0));
		if (index == -1)
		{
			valueEntry.agof(valueText);
		}
		else
		{
			valueEntry.agof(valueText.Substring(0, index));
		}
	}

	/// <summary>
	/// Tests the key strings in a fixed order and returns the result for the first one found in
	/// text, falling through to the final return when none matches.
	/// </summary>
	private static string ResolveKind(string text)
	{
		if (text.IndexOf(PdfNamedAction.b(string.Empty, 17)) != -1)
		{
			return PdfNamedAction.b(string.Empty, 17);
		}
		if (text.IndexOf(PdfNamedAction.b(string.Empty, 17)) != -1)
		{
			return PdfNamedAction.b(string.Empty, 17);
		}
		if (text.IndexOf(PdfNamedAction.b(string.Empty, 17)) != -1)
		{
			return PdfNamedAction.b(string.Empty, 17);
		}
		if (text.IndexOf(PdfNamedAction.b(string.Empty, 17)) != -1)
		{
			return PdfNamedAction.b(string.Empty, 17);
		}
		if (text.IndexOf(PdfNamedAction.b(string.Empty, 17)) != -1)
		{
			return PdfNamedAction.b(string.Empty, 17);
		}
		if (text.IndexOf(PdfNamedAction.b(string.Empty, 17)) != -1)
		{
			return PdfNamedAction.b(string.Empty, 17);
		}
		if (text.IndexOf(PdfNamedAction.b(string.Empty, 17)) != -1)
		{
			return PdfNamedAction.b(string.Empty, 17);
		}
		return PdfNamedAction.b(string.Empty, 17);
	}

	internal void WriteEntry(ElementContainer2 container, RenderContext context)
	{
		// Created before the null check, so when either record is missing nothing at all reaches
		// container.
		ElementContainer2 linkContainer = new ElementContainer2(PdfNamedAction.b(string.Empty, 13));
		if (destination == null || page == null)
		{
			return;
		}
		if (destination.Caption != null)
		{
			ParseNameValue(linkContainer, destination.Caption);
		}
		// The target's amnp result is mapped through ResolveKind and formatted together with the
		// page alias into a single entry.
		if (destination.Target != null && destination.Target.amnp() != null)
		{
			linkContainer.AddDrawing(new PdfEntry(PdfNamedAction.b(string.Empty, 13), string.Format(PdfNamedAction.b(string.Empty, 13), ResolveKind(destination.Target.amnp()), page.Alias)));
		}
		// The nested container is handed over only after all its entries have been added.
		container.AddParser(ElementContainer2.Parser(linkContainer));
		if (destination.Caption == null)
		{
			return;
		}
		// A second pass over the caption adds its entry straight to the outer container rather
		// than to linkContainer.
		int index = destination.Caption.IndexOf(PdfNamedAction.b(string.Empty, 13));
		if (index == -1)
		{
			return;
		}
		PdfEntry entry = new PdfEntry(PdfNamedAction.b(string.Empty, 13));
		container.AddDrawing(entry);
		// Skips eight characters past the match.
		string text = destination.Caption.Substring(index + 8);
		if (text.Length <= 0)
		{
			return;
		}
		index = text.IndexOf(PdfNamedAction.b(string.Empty, 13));
		if (index == -1)
		{
			entry.agof(text);
		}
		else
		{
			entry.agof(text.Substring(0, index));
		}
	}
}
