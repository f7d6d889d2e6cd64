/*
 * Gathers the named text renderers and font entries a page can reach through its resources.
 * CollectPageFonts reads the page's resources and fills one ObjectStore from CollectTextRenderers
 * and CollectFontEntries. It then follows a chain of dictionaries under the key from b("", 2),
 * merging each level's results into the same store through Merge. The class is a single shared
 * instance reached through Instance.
 */
using System.Collections.Generic;
using LanvoDex;

internal sealed class PageFontCollector
{
	private static PageFontCollector instance;

	private static object syncRoot;

	private Dictionary<string, object> CollectTextRenderers(PdfDictionary A_0, PdfPageBase A_1)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		// A null resources dictionary returns at once, so the page dictionary source below is not
		// read either.
		if (A_0 == null)
		{
			return dictionary;
		}
		// First source: the resources entry under key b("", 4), taken inline or resolved through a
		// PdfReference. Each of its values becomes a PdfTextRenderer for this page.
		PdfObject entry = A_0.GetValue(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 4));
		if (entry != null)
		{
			PdfDictionary obj = (entry is PdfReference) ? (((PdfReference)entry).GetObject() as PdfDictionary) : (entry as PdfDictionary);
			if (obj != null)
			{
				foreach (KeyValuePair<PdfName, PdfObject> item in obj.GetEntries())
				{
					if (item.Value is PdfReference)
					{
						dictionary.Add(item.Key.GetName(), new PdfTextRenderer(A_1, ((PdfReference)item.Value).GetObject()));
					}
					else
					{
						dictionary.Add(item.Key.GetName(), new PdfTextRenderer(A_1, item.Value));
					}
				}
			}
		}
		// Second source: the page dictionary's own entry under the same key, which is used as a
		// reference. The object it points to is wrapped in PdfWrapperDictionary and read again for
		// that key.
		PdfObject pageEntry = A_1.GetPageDictionary().GetValue(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 4));
		if (pageEntry == null)
		{
			return dictionary;
		}
		entry = ((PdfDictionary)new PdfWrapperDictionary((pageEntry as PdfReference).GetObject() as PdfDictionary)).GetValue(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 4));
		if (entry == null)
		{
			return dictionary;
		}
		// Only an inline dictionary counts here; any other value makes the cast null and adds
		// nothing.
		PdfDictionary obj2 = entry as PdfDictionary;
		if (obj2 == null)
		{
			return dictionary;
		}
		// Names must differ from those added from the first source, since Dictionary.Add throws
		// ArgumentException on a repeated key.
		foreach (KeyValuePair<PdfName, PdfObject> item2 in obj2.GetEntries())
		{
			if (item2.Value is PdfReference)
			{
				dictionary.Add(item2.Key.GetName(), new PdfTextRenderer(A_1, ((PdfReference)item2.Value).GetObject()));
			}
			else
			{
				dictionary.Add(item2.Key.GetName(), new PdfTextRenderer(A_1, item2.Value));
			}
		}
		return dictionary;
	}

	private Dictionary<string, object> CollectFontEntries(PdfDictionary A_0)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		if (A_0 == null || !A_0.ContainsKey(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 6)))
		{
			return dictionary;
		}
		PdfObject fonts;
		if (A_0.GetValue(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 6)) is PdfDictionary)
		{
			fonts = A_0.GetValue(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 6));
		}
		else
		{
			fonts = (A_0.GetValue(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 6)) as PdfReference).GetObject();
		}
		if (fonts is PdfDictionary)
		{
			foreach (KeyValuePair<PdfName, PdfObject> item in ((PdfDictionary)fonts).GetEntries())
			{
				PdfDictionary obj;
				if (item.Value is PdfReference)
				{
					obj = ((PdfReference)item.Value).GetObject() as PdfDictionary;
				}
				else
				{
					obj = item.Value as PdfDictionary;
				}
				// obj is null when a value resolves to something other than a PdfDictionary, and
				// FontEntry receives it as is.
				dictionary.Add(item.Key.GetName(), new FontEntry(obj, item.Key.GetName()));
			}
		}
		return dictionary;
	}

	public ObjectStore CollectPageFonts(PdfPageBase A_0)
	{
		ObjectStore obj = new ObjectStore();
		PdfDictionary obj2 = A_0.GetResources();
		obj = Merge(obj, CollectTextRenderers(obj2, A_0));
		obj = Merge(obj, CollectFontEntries(obj2));
		// Each pass resolves the current dictionary's b("", 2) entry into obj3 and then chooses
		// the next dictionary. That is obj3's own inline b("", 2) value, replaced by the value of
		// any obj3 entry that has the key, with the last such entry winning; a null result ends
		// the loop.
		while (obj2 != null && obj2.ContainsKey(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 2)))
		{
			PdfDictionary obj3;
			if (obj2.GetValue(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 2)) is PdfReference)
			{
				obj3 = ((PdfReference)obj2.GetValue(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 2))).GetObject() as PdfDictionary;
			}
			else
			{
				obj3 = obj2.GetValue(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 2)) as PdfDictionary;
			}
			obj2 = obj3.GetValue(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 2)) as PdfDictionary;
			foreach (KeyValuePair<PdfName, PdfObject> item in obj3.GetEntries())
			{
				PdfDictionary obj4;
				if (item.Value is PdfReference)
				{
					obj4 = ((PdfReference)item.Value).GetObject() as PdfDictionary;
				}
				else
				{
					obj4 = item.Value as PdfDictionary;
				}
				// Entries without the key add nothing; those with it have their resolved
				// dictionary's renderers and fonts merged.
				if (!obj4.ContainsKey(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 2)))
				{
					continue;
				}
				if (obj4.GetValue(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 2)) is PdfReference)
				{
					obj2 = ((PdfReference)obj4.GetValue(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 2))).GetObject() as PdfDictionary;
				}
				else
				{
					obj2 = obj4.GetValue(Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut.LookUpTableFPInterp.b("", 2)) as PdfDictionary;
				}
				obj = Merge(obj, CollectTextRenderers(obj2, A_0));
				obj = Merge(obj, CollectFontEntries(obj2));
			}
		}
		return obj;
	}

	private ObjectStore Merge(ObjectStore A_0, Dictionary<string, object> A_1)
	{
		// Entries go to AddIfMissing one at a time, and the same store is returned, so every call
		// in CollectPageFonts fills a single ObjectStore.
		foreach (KeyValuePair<string, object> item in A_1)
		{
			A_0.AddIfMissing(item.Key, item.Value);
		}
		return A_0;
	}

	public static PageFontCollector Instance
	{
		get
		{
			if (instance == null)
			{
				lock (syncRoot)
				{
					instance = new PageFontCollector();
				}
			}
			return instance;
		}
	}

	static PageFontCollector()
	{
		// syncRoot is assigned here so it exists before Instance first locks on it.
		syncRoot = new object();
	}
}
