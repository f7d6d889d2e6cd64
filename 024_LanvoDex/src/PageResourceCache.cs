/*
 * Builds a name-to-object map of resources for a PDF page, using entries found in the page's
 * resource dictionary and in dictionaries reached through a chain of parent links.
 * GetPageResources starts from an empty PdfPageResources. It merges in what
 * CollectInheritedResources and CollectNamedResources return for the page, then walks the chain
 * and merges the same two collections for each level. CollectInheritedResources and CollectEntries
 * wrap each entry in a PdfFontDecoder, while CollectNamedResources wraps entries in
 * NamedResourceEntry. MergeResources copies either kind into the result, and ReadPageString uses
 * the merged map to decode text with one named decoder.
 */
using System.Collections.Generic;
using System.Linq;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;
using LanvoDex.Exporting;
using LanvoDex.General;
using LanvoDex.Security;
using LanvoDex.Annotations;
using LanvoDex.Fields;
using LanvoDex.Graphics.Fonts;

/// <summary>
/// Shared by callers through GetInstance; it holds no per-page state, so every call recomputes its
/// result from the PDF objects passed in.
/// </summary>
internal sealed class PageResourceCache
{
    /// <summary>
    /// Set once by GetInstance and returned on every later call.
    /// </summary>
    private static PageResourceCache instance;
    /// <summary>
    /// Lock object held while GetInstance creates the instance.
    /// </summary>
    private static object syncRoot = new object();

    /// <summary>
    /// Returns the stored instance, creating it while holding syncRoot when the static field is
    /// still null.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static PageResourceCache GetInstance(){if(instance==null)lock(syncRoot)instance=new PageResourceCache();return instance;}
    #region GetPageResources
    /// <summary>
     /// Gets the resources of the page
     /// </summary>
     public PdfPageResources GetPageResources(PdfPageBase page)
     {
         // Merge order is the page's own collections first, then those found at each level of the
         // chain, so what wins on a repeated name depends on how PdfPageResources.Add treats
         // existing keys.
         PdfPageResources l_retDict = new PdfPageResources();
         PdfDictionary l_pageDict = page.GetResources();
         l_retDict = MergeResources(l_retDict, CollectInheritedResources(l_pageDict, page));
         l_retDict = MergeResources(l_retDict, CollectNamedResources(l_pageDict));
         // The walk continues while the current dictionary has the entry named by DecryptString
         // index 11. Each pass resolves that entry, directly or through a reference, into
         // l_parent.
         while (l_pageDict != null && l_pageDict.HasKey(PdfNamedAction.DecryptString("", 11)))
         {
             PdfDictionary l_parent;
             if (l_pageDict.GetItem(PdfNamedAction.DecryptString("", 11)) is PdfReference)
             {
                 l_parent = (l_pageDict.GetItem(PdfNamedAction.DecryptString("", 11)) as PdfReference).GetObject() as PdfDictionary;
             }
             else
             {
                 l_parent = l_pageDict.GetItem(PdfNamedAction.DecryptString("", 11)) as PdfDictionary;
             }
             // The next level is chosen before the inner loop runs, and the inner loop can still
             // clear it to end the walk.
             l_pageDict = l_parent.GetItem(PdfNamedAction.DecryptString("", 11)) as PdfDictionary;
             // Every entry of l_parent is treated as a dictionary. A reference is resolved, an
             // ObjectState becomes an empty dictionary, and any other value is cast.
             foreach (KeyValuePair<PdfName2, PdfObject2> pair in l_parent.Entries())
             {
                 PdfDictionary dict;
                 if (pair.Value is PdfReference)
                 {
                     dict = (pair.Value as PdfReference).GetObject() as PdfDictionary;
                 }
                 else if (pair.Value is ObjectState)
                 {
                     dict = new PdfDictionary();
                 }
                 else
                 {
                     dict = pair.Value as PdfDictionary;
                 }
                 // An entry without the index-11 key sets l_pageDict to null, so the while loop
                 // ends after this pass. The remaining entries are still visited. For example,
                 // with three entries where the second lacks the key, the first and third are
                 // merged and no further level is read.
                 if (!dict.HasKey(PdfNamedAction.DecryptString("", 11)))
                 {
                     l_pageDict = null;
                     continue;
                 }
                 PdfDictionary pageDic = null;
                 if (dict.GetItem(PdfNamedAction.DecryptString("", 11)) is PdfReference)
                 {
                     pageDic = (dict.GetItem(PdfNamedAction.DecryptString("", 11)) as PdfReference).GetObject() as PdfDictionary;
                 }
                 else
                 {
                     pageDic = dict.GetItem(PdfNamedAction.DecryptString("", 11)) as PdfDictionary;
                 }
                 // The index-11 value of each entry is collected and merged the same way as the
                 // page's own resources.
                 l_retDict = MergeResources(l_retDict, CollectInheritedResources(pageDic, page));
                 l_retDict = MergeResources(l_retDict, CollectNamedResources(pageDic));
             }
         }
         return l_retDict;
     }
    #endregion

    /// <summary>
    /// Reads the sub-dictionary under DecryptString index 17, either direct or through a reference.
    /// It returns one PdfFontDecoder per entry, keyed by the entry's name, or an empty map when
    /// resources is null or holds no such dictionary.
    /// </summary>
    internal Dictionary<string, object> CollectEntries(PdfDictionary resources)
     {

         Dictionary<string, object> l_retDict = new Dictionary<string, object>();
         if (resources == null)
         {
             return l_retDict;
         }
         PdfObject2 l_obj = resources.GetItem(PdfNamedAction.DecryptString("", 17));
         if (l_obj != null)
         {
             PdfDictionary l_dict = l_obj is PdfReference ? (l_obj as PdfReference).GetObject() as PdfDictionary : l_obj as PdfDictionary;
             if (l_dict != null)
             {
                 foreach (KeyValuePair<PdfName2, PdfObject2> pair in l_dict.Entries())
                 {
                     if (pair.Value is PdfReference)
                     {
                         // Referenced values are resolved before wrapping, and direct values are
                         // wrapped as they are. Dictionary.Add throws on a duplicate name.
                         l_retDict.Add(pair.Key.GetValue(), new PdfFontDecoder((pair.Value as PdfReference).GetObject()));
                     }
                     else
                     {
                         l_retDict.Add(pair.Key.GetValue(), new PdfFontDecoder(pair.Value));
                     }
                 }
             }
         }
         return l_retDict;
     }

    public string ReadPageString(PdfPageBase page, string resourceName, string text)
    {
        // The full resource map is rebuilt on each call, then looked up by resourceName. The text
        // is decoded only when that entry is a PdfFontDecoder.
        PdfPageResources l_resources = GetPageResources(page);
        object l_resource = l_resources[resourceName];
        return (l_resource as PdfFontDecoder).DecodeText(text);
    }

    /// <summary>
    /// Collects PdfFontDecoder entries from three places, all keyed by the name under DecryptString
    /// index 13. The first is the resources dictionary itself. The second is each referenced child
    /// found under that key. The third is the page's own dictionary.
    /// </summary>
    internal Dictionary<string, object> CollectInheritedResources(PdfDictionary resources, PdfPageBase page)
    {

        Dictionary<string, object> l_retDict = new Dictionary<string, object>();
        if (resources == null)
        {
            return l_retDict;
        }
        // The first pass wraps every entry of the direct or referenced sub-dictionary. Later
        // passes must cope with names already added here.
        PdfObject2 l_obj = resources.GetItem(PdfNamedAction.DecryptString("", 13));
        if (l_obj != null)
        {
            PdfDictionary l_dict = l_obj is PdfReference ? (l_obj as PdfReference).GetObject() as PdfDictionary : l_obj as PdfDictionary;
            if (l_dict != null)
            {
                foreach (KeyValuePair<PdfName2, PdfObject2> pair in l_dict.Entries())
                {
                    if (pair.Value is PdfReference)
                    {
                        l_retDict.Add(pair.Key.GetValue(), new PdfFontDecoder((pair.Value as PdfReference).GetObject()));
                    }
                    else
                    {
                        l_retDict.Add(pair.Key.GetValue(), new PdfFontDecoder(pair.Value));
                    }
                }
            }
        }

        // The same key is read again, this time as a container of children. Each child is opened
        // only when it is a reference to a dictionary that has the key.
        if (resources.HasKey(PdfNamedAction.DecryptString("", 13)))
        {
            PdfDictionary l_kids = null;
            if (resources.GetItem(PdfNamedAction.DecryptString("", 13)) is PdfDictionary)
            {
                l_kids = resources.GetItem(PdfNamedAction.DecryptString("", 13)) as PdfDictionary;
            }
            else if (resources.GetItem(PdfNamedAction.DecryptString("", 13)) is PdfReference)
            {
                l_kids = (resources.GetItem(PdfNamedAction.DecryptString("", 13)) as PdfReference).GetObject() as PdfDictionary;
            }
            foreach (KeyValuePair<PdfName2, PdfObject2> pair in l_kids.Entries())
            {
                // Direct values are skipped, so only children stored as references contribute.
                if (!(pair.Value is PdfReference))
                {
                    continue;
                }
                PdfDictionary l_kid = (pair.Value as PdfReference).GetObject() as PdfDictionary;
                if (l_kid == null || !l_kid.HasKey(PdfNamedAction.DecryptString("", 13)))
                {
                    continue;
                }
                PdfDictionary l_kidRes = null;
                if (l_kid.GetItem(PdfNamedAction.DecryptString("", 13)) is PdfDictionary)
                {
                    l_kidRes = l_kid.GetItem(PdfNamedAction.DecryptString("", 13)) as PdfDictionary;
                }
                else if (l_kid.GetItem(PdfNamedAction.DecryptString("", 13)) is PdfReference)
                {
                    l_kidRes = (l_kid.GetItem(PdfNamedAction.DecryptString("", 13)) as PdfReference).GetObject() as PdfDictionary;
                }
                if (l_kidRes == null || !l_kidRes.HasKey(PdfNamedAction.DecryptString("", 13)))
                {
                    continue;
                }
                PdfObject2 l_item = l_kidRes.GetItem(PdfNamedAction.DecryptString("", 13));
                PdfDictionary l_dict = l_item is PdfReference ? (l_item as PdfReference).GetObject() as PdfDictionary : l_item as PdfDictionary;
                if (l_dict == null)
                {
                    continue;
                }
                foreach (KeyValuePair<PdfName2, PdfObject2> pair1 in l_dict.Entries())
                {
                    // Names already collected are kept, so the first decoder found for a name wins
                    // among children.
                    if (l_retDict.ContainsKey(pair1.Key.GetValue()))
                    {
                        continue;
                    }
                    if (pair1.Value is PdfReference)
                    {
                        l_retDict.Add(pair1.Key.GetValue(), new PdfFontDecoder((pair1.Value as PdfReference).GetObject()));
                    }
                    else
                    {
                        l_retDict.Add(pair1.Key.GetValue(), new PdfFontDecoder(pair1.Value));
                    }
                }
            }
        }

        // The page dictionary's own entry under the index-13 key is wrapped in PageResources. Its
        // sub-entry under the same key is read as a dictionary of decoders.
        PdfObject2 l_pageRes = page.Dictionary.GetItem(PdfNamedAction.DecryptString("", 13));
        if (l_pageRes != null)
        {
            PageResources l_resources = new PageResources((l_pageRes as PdfReference).GetObject() as PdfDictionary);
            PdfObject2 l_fonts = l_resources.GetItem(PdfNamedAction.DecryptString("", 13));
            if (l_fonts != null)
            {
                PdfDictionary l_dict = l_fonts as PdfDictionary;
                if (l_dict != null)
                {
                    foreach (KeyValuePair<PdfName2, PdfObject2> pair in l_dict.Entries())
                    {
                        if (pair.Value is PdfReference)
                        {
                            // Unlike the child loop, this uses Add without checking for existing
                            // keys, so a name already collected makes Dictionary.Add throw.
                            l_retDict.Add(pair.Key.GetValue(), new PdfFontDecoder((pair.Value as PdfReference).GetObject()));
                        }
                        else
                        {
                            l_retDict.Add(pair.Key.GetValue(), new PdfFontDecoder(pair.Value));
                        }
                    }
                }
            }
        }
        return l_retDict;
    }

    /// <summary>
    /// Returns one NamedResourceEntry per entry of the sub-dictionary under DecryptString index 16,
    /// each given its own name. The map is empty when resources is null or lacks that key.
    /// </summary>
    internal Dictionary<string, object> CollectNamedResources(PdfDictionary resources)
    {
        Dictionary<string, object> l_retDict = new Dictionary<string, object>();
        if (resources == null || !resources.HasKey(PdfNamedAction.DecryptString("", 16)))
        {
            return l_retDict;
        }
        PdfObject2 l_obj;
        // A direct dictionary is used as is, and any other value is resolved as a reference.
        if (resources.GetItem(PdfNamedAction.DecryptString("", 16)) is PdfDictionary)
        {
            l_obj = resources.GetItem(PdfNamedAction.DecryptString("", 16));
        }
        else
        {
            l_obj = (resources.GetItem(PdfNamedAction.DecryptString("", 16)) as PdfReference).GetObject();
        }
        PdfDictionary l_dict = l_obj as PdfDictionary;

        if (l_dict != null)
        {
            foreach (KeyValuePair<PdfName2, PdfObject2> pair in l_dict.Entries())
            {
                // Referenced entries are resolved and cast to a dictionary, direct dictionaries
                // are used as they are, and entries of other types are left out.
                if (pair.Value is PdfReference)
                {
                    l_retDict.Add(pair.Key.GetValue(), new NamedResourceEntry((pair.Value as PdfReference).GetObject() as PdfDictionary, pair.Key.GetValue()));
                }
                else if (pair.Value is PdfDictionary)
                {
                    l_retDict.Add(pair.Key.GetValue(), new NamedResourceEntry((pair.Value as PdfDictionary), pair.Key.GetValue()));
                }
            }
        }
        return l_retDict;
    }

    #region get data from the content resource of the page
    /// <summary>
    /// Gets the resource of the page
    /// </summary>
    internal PdfPageResources MergeResources(PdfPageResources pageResources, Dictionary<string, object> entries)
    {
        // Copies each entry into pageResources and returns that same object, so callers can chain
        // merges by reassigning it.
        foreach (KeyValuePair<string, object> pair in entries)
        {
			// A NamedResourceEntry is stored under its name followed by the string from
			// DecryptString index 13. Any other value keeps its plain name, which is the name
			// ReadPageString looks up.
			if (pair.Value is NamedResourceEntry)
			{
				pageResources.Add(pair.Key + PdfNamedAction.DecryptString("", 13), pair.Value);
			}
			else
			{
				pageResources.Add(pair.Key, pair.Value);
			}
        }
        return pageResources;
    }
    #endregion
}
