/*
 * Collects the named entries reachable from a page's resource dictionary into one PdfPageResources
 * collection. CollectResources starts from page.GetResources() and runs CollectPageResourceEntries
 * and WrapResourceEntries on it. It then walks down a chain of nested dictionaries stored under
 * one name key and runs both collectors on each child it reaches. Entries become PdfFontDecoder or
 * ResourceNode wrappers, and MergeResources copies them into the shared collection. Indirect
 * references are resolved with GetOrCreateObject at each step, and ReadPageResource rebuilds the
 * whole collection to decode a single entry.
 */
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Exporting;


using LanvoDex.Actions;

   internal sealed class PageResourceBuilder
    {
       /// <summary>
       /// Shared builder returned by GetInstance; it stays null until the first request.
       /// </summary>
       private static PageResourceBuilder instance;
       private static object locker = new object();
       /// <summary>
       /// When instance is null, builds a new PageResourceBuilder while holding locker and stores
       /// it; every later call returns that stored object without taking the lock.
       /// </summary>
       public static PageResourceBuilder GetInstance()
       {
           if (instance == null)
           {
               lock (locker)
               {
                   instance = new PageResourceBuilder();
               }
           }
           return instance;
       }
       public PdfPageResources CollectResources(PdfPageBase page)
        {
          // Starts from an empty collection; each MergeResources call adds to this same object and
          // returns it, so the reassignments keep accumulating into one result.
          PdfPageResources resources = new PdfPageResources();         
              PdfObjectDictionary pageDic=page.GetResources();
              resources = MergeResources(resources, CollectPageResourceEntries(pageDic, page));
              resources = MergeResources(resources, WrapResourceEntries(pageDic));
              // Each pass moves one level down the chain of dictionaries stored under the name
              // PdfNamedAction.b gives for argument 9, and ends once the current dictionary lacks
              // that name or has become null.
              while (pageDic != null && pageDic.ContainsName(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 9)))
              {
                  PdfObjectDictionary pageDicRef;
                  // The value may be a direct dictionary or an indirect entry; the indirect form
                  // is resolved first, and the same two-way resolution repeats for every lookup
                  // below.
                  if (pageDic.GetItem(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 9)) is IndirectObjectEntry)
                      pageDicRef = (pageDic.GetItem(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 9)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                  else
                      pageDicRef = pageDic.GetItem(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 9)) as PdfObjectDictionary;
                  // pageDic is advanced before the entries are scanned, so the loop condition
                  // checks the next level on the following pass.
                  pageDic = pageDicRef.GetItem(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 9)) as PdfObjectDictionary;
                  // Every entry of the current level is treated as a dictionary that may hold the
                  // same chain name.
                  foreach (KeyValuePair<PdfName, IEnabledState> keyPValue in pageDicRef.GetEntries())
                  {
                      PdfObjectDictionary pageDicRefHolder;
                      if (keyPValue.Value is IndirectObjectEntry)
                          pageDicRefHolder = (keyPValue.Value as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                      else
                          pageDicRefHolder = keyPValue.Value as PdfObjectDictionary;
                      // Finding an entry without the chain name clears pageDic, which ends the
                      // outer loop after this pass, yet the remaining entries of this level are
                      // still examined.
                      if (!pageDicRefHolder.ContainsName(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 9)))
                      {
                          pageDic = null;
                          continue;
                      }
                      PdfObjectDictionary childPageDicRef;
                      if (pageDicRefHolder.GetItem(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 9)) is IndirectObjectEntry)
                          childPageDicRef = (pageDicRefHolder.GetItem(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 9)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                      else
                          childPageDicRef = pageDicRefHolder.GetItem(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 9)) as PdfObjectDictionary;
                      // The child dictionary feeds both collectors, so its decoder entries and its
                      // node entries are merged just as the top-level ones were.
                      resources = MergeResources(resources, CollectPageResourceEntries(childPageDicRef, page));
                      resources = MergeResources(resources, WrapResourceEntries(childPageDicRef));
                  }
              }
              return resources;
        }
       /// <summary>
       /// Looks up the entry named by argument 8, resolves it to a dictionary, and wraps each of
       /// that dictionary's values in a PdfFontDecoder keyed by the entry name's Encoded() form; a
       /// null input, a missing entry or a non-dictionary value gives an empty result.
       /// </summary>
       internal  Dictionary<string, object> FlattenResourceDictionary(PdfObjectDictionary pdfDic)
        {
            Dictionary<string, object> resources = new Dictionary<string, object>();
              if (pdfDic == null)
                  return resources;
            IEnabledState resObj = pdfDic.GetItem(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 8));
              if (resObj == null)
                  return resources;
              PdfObjectDictionary resDic;
              if (resObj is IndirectObjectEntry)
                  resDic = (resObj as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
              else
                  resDic = resObj as PdfObjectDictionary;
              if(resDic!=null)
              foreach (KeyValuePair<PdfName, IEnabledState> pair in resDic.GetEntries())
              {
                  // Indirect values are resolved before wrapping, so the decoder receives the
                  // target object rather than the reference.
                  if (pair.Value is IndirectObjectEntry)
                  {
                      resources.Add((pair.Key).Encoded(), new PdfFontDecoder((pair.Value as IndirectObjectEntry).GetOrCreateObject()));
                  }
                  else
                  {
                      resources.Add((pair.Key).Encoded(), new PdfFontDecoder(pair.Value));
                  }
              }
            return resources;
        }
       /// <summary>
       /// Gathers entries from three places in turn: the dictionary under the argument-5 name, the
       /// resource dictionaries of that dictionary's indirect children, and the dictionary the
       /// page's parent exposes through ResourceRegistry.
       /// </summary>
       internal  Dictionary<string, object> CollectPageResourceEntries(PdfObjectDictionary pdfDic, PdfPageBase page)
        {
            Dictionary<string, object> resources = new Dictionary<string, object>();
              if(pdfDic==null)
                  return resources;
              // Step one: wrap each value of the resolved dictionary in a PdfFontDecoder; a
              // missing entry or a non-dictionary value skips straight to the children.
              IEnabledState resObj=pdfDic.GetItem(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 5));
              if(resObj!=null)
              {
              PdfObjectDictionary resDic;
              if (resObj is IndirectObjectEntry)
              {
                  resDic = (resObj as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
              }
              else
              {
                  resDic = resObj as PdfObjectDictionary;
              }
              if (resDic != null)
              foreach (KeyValuePair<PdfName, IEnabledState> pair in resDic.GetEntries())
              {
                  if (pair.Value is IndirectObjectEntry)
                      resources.Add((pair.Key).Encoded(), new PdfFontDecoder((pair.Value as IndirectObjectEntry).GetOrCreateObject()));
                  else
                      resources.Add((pair.Key).Encoded(), new PdfFontDecoder(pair.Value));
              }
              }
              // Step two runs only when the argument-5 name is present; the same name is reused to
              // reach the children and, inside each child, its resource dictionary.
              if (pdfDic.ContainsName(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 5)))
              {
                  PdfObjectDictionary kidsDic = null;
                  if (pdfDic.GetItem(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 5)) is PdfObjectDictionary)
                      kidsDic = pdfDic.GetItem(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 5)) as PdfObjectDictionary;
                  else if (pdfDic.GetItem(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 5)) is IndirectObjectEntry)
                      kidsDic = (pdfDic.GetItem(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 5)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                  foreach (KeyValuePair<PdfName, IEnabledState> kid in kidsDic.GetEntries())
                  {
                      // Only indirect children are followed; direct values are skipped.
                      if (!(kid.Value is IndirectObjectEntry))
                          continue;
                      PdfObjectDictionary kidDic = (kid.Value as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                      // A child is dropped unless it resolves to a dictionary holding the name,
                      // and the same holds for its inner dictionary on the next lookups, so each
                      // child needs two nested levels under that name.
                      if (kidDic == null || !kidDic.ContainsName(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 5)))
                          continue;
                      PdfObjectDictionary kidResDic = null;
                      if (kidDic.GetItem(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 5)) is PdfObjectDictionary)
                          kidResDic = kidDic.GetItem(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 5)) as PdfObjectDictionary;
                      else if (kidDic.GetItem(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 5)) is IndirectObjectEntry)
                          kidResDic = (kidDic.GetItem(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 5)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                      if (kidResDic == null || !kidResDic.ContainsName(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 5)))
                          continue;
                      IEnabledState childRes = kidResDic.GetItem(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 5));
                      PdfObjectDictionary childResDic;
                      if (childRes is IndirectObjectEntry)
                          childResDic = (childRes as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                      else
                          childResDic = childRes as PdfObjectDictionary;
                      if (childResDic == null)
                          continue;
                      foreach (KeyValuePair<PdfName, IEnabledState> resPair in childResDic.GetEntries())
                      {
                          // Keys already taken by step one or by an earlier child are kept, so the
                          // first entry found for a name wins.
                          if (resources.ContainsKey((resPair.Key).Encoded()))
                              continue;
                          if (resPair.Value is IndirectObjectEntry)
                              resources.Add((resPair.Key).Encoded(), new PdfFontDecoder((resPair.Value as IndirectObjectEntry).GetOrCreateObject()));
                          else
                              resources.Add((resPair.Key).Encoded(), new PdfFontDecoder(resPair.Value));
                      }
                  }
              }
              // Step three reads the page's own dictionary under the name argument 5 gives for the
              // longer encoded string; without that entry the result of steps one and two is
              // returned as it stands.
              IEnabledState parentObj = page.Dictionary.GetItem(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u017a\u0178\u017a\u0176\u0177", 5));
              if (parentObj == null)
                  return resources;
              IEnabledState parent = (parentObj as IndirectObjectEntry).GetOrCreateObject();
              // ResourceRegistry is built over the resolved parent, and its item under the
              // argument-5 name must be a direct dictionary for anything to be added.
              ResourceRegistry registry = new ResourceRegistry(parent as PdfObjectDictionary);
              IEnabledState inherited = registry.GetItem(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 5));
              if (inherited == null)
                  return resources;
              PdfObjectDictionary inheritedDic = inherited as PdfObjectDictionary;
              if (inheritedDic == null)
                  return resources;
              foreach (KeyValuePair<PdfName, IEnabledState> pair in inheritedDic.GetEntries())
              {
                  if (pair.Value is PdfObjectDictionary)
                      resources.Add((pair.Key).Encoded(), (pair.Value as IndirectObjectEntry).GetOrCreateObject());
                  else
                      resources.Add((pair.Key).Encoded(), new PdfFontDecoder(pair.Value));
              }
            return resources;
        }

       /// <summary>
       /// Looks up the entry named by argument 13 and wraps each of its values in a ResourceNode
       /// carrying the resolved dictionary and the entry name's Encoded() form; a null input, a
       /// missing name or a non-dictionary value gives an empty result.
       /// </summary>
       internal Dictionary<string, object> WrapResourceEntries(PdfObjectDictionary pdfDic)
        {
            Dictionary<string, object> resources = new Dictionary<string, object>();
              if (pdfDic == null)
                  return resources;
              if (!pdfDic.ContainsName(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 13)))
                  return resources;
              IEnabledState resObj;
              // A direct dictionary is used as it is; any other value is treated as an indirect
              // entry and resolved.
              if (pdfDic.GetItem(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 13)) is PdfObjectDictionary)
                  resObj = pdfDic.GetItem(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 13));
              else
                  resObj = (pdfDic.GetItem(PdfNamedAction.b("\u0174\u0171\u016f\u016b\u0175\u0177\u017a\u0174\u017d", 13)) as IndirectObjectEntry).GetOrCreateObject();
              if (!(resObj is PdfObjectDictionary))
                  return resources;
              PdfObjectDictionary resDic = (PdfObjectDictionary)resObj;
              foreach (KeyValuePair<PdfName, IEnabledState> pair in resDic.GetEntries())
              {
                  PdfObjectDictionary entryDic;
                  if (pair.Value is IndirectObjectEntry)
                  {
                      entryDic = (pair.Value as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                  }
                  else
                  {
                      // A value that is not a dictionary yields a null entryDic, and the
                      // ResourceNode is still added with it.
                      entryDic = pair.Value as PdfObjectDictionary;
                  }
                  resources.Add((pair.Key).Encoded(), new ResourceNode(entryDic, (pair.Key).Encoded()));
              }
            return resources;
        }
       /// <summary>
       /// Rebuilds the full collection on every call, then reads the entry for key and decodes it
       /// with moduleName through PdfFontDecoder.DecodeFontName.
       /// </summary>
       public  string ReadPageResource(PdfPageBase page, string key, string moduleName)
        {
            PdfPageResources resource = CollectResources(page);
            object obj = resource[key];
              return (obj as PdfFontDecoder).DecodeFontName(moduleName);
        }
       /// <summary>
       /// Copies each entry of addedResource into pageResource, which is changed in place and
       /// returned.
       /// </summary>
       internal PdfPageResources MergeResources(PdfPageResources pageResource, Dictionary<string, object> addedResource)
       {
           foreach (KeyValuePair<string, object> keyvalue in addedResource)
           {
               // ResourceNode values are stored under their key with the string PdfNamedAction.b
               // returns for argument 1 appended; every other value keeps its key unchanged.
               if (keyvalue.Value is ResourceNode)
               {
                   pageResource.Add(keyvalue.Key + PdfNamedAction.b("\u0174\u0171", 1), keyvalue.Value);
               }
               else
               {
                   pageResource.Add(keyvalue.Key, keyvalue.Value);
               }
           }
           return pageResource;
       }
    }
