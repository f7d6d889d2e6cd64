/*
 * Prepares page writing from a document's font catalog. WritePages builds one FontInfo per catalog
 * entry, optionally paired with a matching descriptor, and sets the writer's heading, body and
 * default fonts from the style font scheme. ResolveName and GetEntries read the state that
 * WritePages filled, so it must run first.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal class PageWriterBase : ActionBase4
{
	private PageWriter writer;

	private FontInfo[] fonts;

	internal void WritePages(DocumentContext5 context)
	{
		// With null options, no descriptor search is done and each FontInfo loads with a null
		// match.
		WritePages(context, null);
	}

	internal void WritePages(DocumentContext5 context, RenderOptions3 options)
	{
		Catalog2 catalog = context.GetStructure().Catalog;
		// fonts is index-aligned with the catalog entries, so fonts[i] describes entry i.
		fonts = new FontInfo[catalog.Entries.GetItems().Count];
		int num = 0;
		while (num < catalog.Entries.GetItems().Count)
		{
			fonts[num] = new FontInfo();
			Item2 match = null;
			if (options != null)
			{
				// The first descriptor whose GetIndex equals the entry position wins.
				foreach (Item2 item in catalog.GetDescriptors().GetAll())
				{
					if (item.GetIndex() == num)
					{
						match = item;
						break;
					}
				}
			}
			fonts[num].Load(catalog.Entries.GetItems()[num] as NamedItem, options, match);
			num++;
		}
		writer = new PageWriter();
		ResourceRef resourceRef = context.GetContent().GetStyles().GetDefaults();
		NamedItem headingItem = catalog.Entries.GetItems()[resourceRef.GetFontScheme().GetHeadingIndex()] as NamedItem;
		NamedItem bodyItem = catalog.Entries.GetItems()[resourceRef.GetFontScheme().GetBodyIndex()] as NamedItem;
		// An entry that is not a NamedItem leaves that writer font unset.
		if (headingItem != null)
		{
			writer.SetHeadingFont(headingItem.GetName());
		}
		if (bodyItem != null)
		{
			writer.SetBodyFont(bodyItem.GetName());
		}
		NamedItem defaultItem = catalog.Entries.GetItems()[resourceRef.GetFontScheme().GetDefaultIndex()] as NamedItem;
		if (defaultItem != null)
		{
			writer.SetDefaultFont(defaultItem.GetName());
		}
	}

	/// <summary>
	/// Uses the first font whose title equals name. The result is a formatted string of name and
	/// summary when a summary exists, otherwise name. It returns an empty string when no font has
	/// that title.
	/// </summary>
	internal string ResolveName(string name)
	{
		string text = string.Empty;
		FontInfo[] array = fonts;
		int num = 0;
		while (num < array.Length)
		{
			FontInfo fontInfo = array[num];
			if (fontInfo.GetTitle() != name)
			{
				num++;
				continue;
			}
			if (fontInfo.GetSummary() != null)
			{
				object[] args = new object[2] { name, fontInfo.GetSummary() };
				text = string.Format(PdfNamedAction.b(string.Empty, 1), args);
			}
			else
			{
				text = name;
			}
			return text;
		}
		return "";
	}

	public ChildNode[] GetChildren()
	{
		return new ChildNode[0];
	}

	public FormField[] GetEntries()
	{
		// The writer comes first, followed by one field per font in catalog order.
		ArrayList arrayList = new ArrayList();
		arrayList.Add(new FormField(PdfNamedAction.b(string.Empty, 16), writer));
		FontInfo[] array = fonts;
		foreach (FontInfo font in array)
		{
			arrayList.Add(new FormField(PdfNamedAction.b(string.Empty, 16), font));
		}
		return (FormField[])arrayList.ToArray(typeof(FormField));
	}
}
