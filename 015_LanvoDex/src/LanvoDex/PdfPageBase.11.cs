/*
 * Fills two parallel lists, elementKeys and ContentItems, with the key and value of each entry of
 * a map found under the page dictionary, trying several places in turn. An indirect entry is
 * resolved with GetOrCreateObject, and when the direct map lacks the name, a loop climbs through
 * containers using LookupResourceValue and PdfFileWriter.ResolveObject. The first place that
 * yields a map fills the lists, and later steps run only when earlier ones find nothing.
 * GetFontSize is separate: it writes PageLayers contents to memory, finds a given text and reads a
 * number from that line, falling back to 12.
 */
using System;
using System.IO;
using System.Collections.Generic;
using LanvoDex.Actions;

namespace LanvoDex
{
    /// <summary>
    /// Used to represent a PDF page.
    /// </summary>
    public abstract partial class PdfPageBase : PdfCollectionBase
    {
        #region Methods

        internal void LoadPageLayers()
        {
            // When the page dictionary lacks this name, the method returns without touching
            // elementKeys or ContentItems, so any earlier lists stay in place.
            if (!Dictionary.ContainsName(PdfNamedAction.DecodeString("", 19)))
                return;
            PdfResourceMap resources = Dictionary.GetValue(PdfNamedAction.DecodeString("", 19)) as PdfResourceMap;
            // The entry may be an indirect handle rather than an inline map; the handle branch
            // resolves it and always returns, so it never reaches the container walk below.
            if (resources == null)
            {
                PdfItemHandle resourcesHandle = Dictionary.GetValue(PdfNamedAction.DecodeString("", 19)) as PdfItemHandle;
                if (resourcesHandle == null)
                    return;
                if (!(resourcesHandle.GetOrCreateObject() is PdfResourceMap))
                    return;
                PdfResourceMap resolved = resourcesHandle.GetOrCreateObject() as PdfResourceMap;
                PdfResourceMap items;
                // The nested value may itself be an inline map or a handle; anything else ends the
                // method with the lists unchanged.
                if (resolved.GetValue(PdfNamedAction.DecodeString("", 19)) is PdfResourceMap)
                {
                    items = resolved.GetValue(PdfNamedAction.DecodeString("", 19)) as PdfResourceMap;
                }
                else
                {
                    if (!(resolved.GetValue(PdfNamedAction.DecodeString("", 19)) is PdfItemHandle))
                        return;
                    items = (resolved.GetValue(PdfNamedAction.DecodeString("", 19)) as PdfItemHandle).GetOrCreateObject() as PdfResourceMap;
                }
                if (items == null)
                    return;
                // Fresh lists are built so that elementKeys[i] and ContentItems[i] always come
                // from the same entry, in the order GetEntries yields them.
                elementKeys = new List<PdfNameObject>();
                ContentItems = new List<ContentStreamBase>();
                foreach (KeyValuePair<PdfNameObject, ContentStreamBase> item in items.GetEntries())
                {
                    elementKeys.Add(item.Key);
                    ContentItems.Add(item.Value);
                }
                return;
            }

            PdfResourceMap xObjects = null;
            if (resources.ContainsName(PdfNamedAction.DecodeString("", 19)))
            {
                xObjects = resources.GetValue(PdfNamedAction.DecodeString("", 19)) as PdfResourceMap;
            }
            else
            {
                // Walks upward: each pass scans the current value's handle entries, resolves each
                // to a ContentStream, and takes the last one holding the name as container.
                PdfResourceMap container = null;
                ResourceRegistry registry = GetResources();
                ContentStreamBase value = LookupResourceValue(registry);
                while (true)
                {
                    if (value != null && value is PdfResourceMap)
                    {
                        foreach (KeyValuePair<PdfNameObject, ContentStreamBase> item in ((PdfResourceMap)value).GetEntries())
                        {
                            if (item.Value is PdfItemHandle)
                            {
                                ContentStream stream = ((PdfItemHandle)item.Value).GetOrCreateObject() as ContentStream;
                                PdfResourceMap streamMap = stream;
                                if (streamMap.ContainsName(PdfNamedAction.DecodeString("", 19)))
                                {
                                    container = streamMap.GetValue(PdfNamedAction.DecodeString("", 19)) as PdfResourceMap;
                                }
                            }
                        }
                    }
                    // The walk stops when no container was found, when the container holds the
                    // name (xObjects is then set), when value is null, or when building the next
                    // registry throws.
                    if (container == null)
                        break;
                    if (container.ContainsName(PdfNamedAction.DecodeString("", 19)))
                    {
                        xObjects = container.GetValue(PdfNamedAction.DecodeString("", 19)) as PdfResourceMap;
                        break;
                    }
                    if (value == null)
                        break;
                    try
                    {
                        // The next registry is built from the container's nested map after
                        // ResolveObject; any exception ends the walk with xObjects still null.
                        registry = new ResourceRegistry(PdfFileWriter.ResolveObject((ContentStreamBase)(container.GetValue(PdfNamedAction.DecodeString("", 19)) as PdfResourceMap)) as PdfResourceMap);
                        value = LookupResourceValue(registry);
                    }
                    catch
                    {
                        break;
                    }
                }
            }

            // If neither the direct map nor the walk gave a map, a handle stored under the name is
            // resolved as a last direct attempt; an inline non-map value leaves xObjects null.
            if (xObjects == null)
            {
                if (resources.GetValue(PdfNamedAction.DecodeString("", 19)) is PdfItemHandle)
                {
                    xObjects = (resources.GetValue(PdfNamedAction.DecodeString("", 19)) as PdfItemHandle).GetOrCreateObject() as PdfResourceMap;
                    if (xObjects != null)
                    {
                        elementKeys = new List<PdfNameObject>();
                        ContentItems = new List<ContentStreamBase>();
                        foreach (KeyValuePair<PdfNameObject, ContentStreamBase> item in xObjects.GetEntries())
                        {
                            elementKeys.Add(item.Key);
                            ContentItems.Add(item.Value);
                        }
                    }
                }
            }
            else
            {
                elementKeys = new List<PdfNameObject>();
                ContentItems = new List<ContentStreamBase>();
                foreach (KeyValuePair<PdfNameObject, ContentStreamBase> item in xObjects.GetEntries())
                {
                    elementKeys.Add(item.Key);
                    ContentItems.Add(item.Value);
                }
            }
            // Once any map has filled the lists, the final fallback below is skipped.
            if (xObjects != null)
                return;

            if (!resources.ContainsName(PdfNamedAction.DecodeString("", 19)))
                return;
            PdfResourceMap entries = resources.GetValue(PdfNamedAction.DecodeString("", 19)) as PdfResourceMap;
            if (entries == null)
                return;
            // Final fallback: each handle entry is resolved and searched two levels deep;
            // non-handle entries and maps lacking either name are skipped.
            foreach (KeyValuePair<PdfNameObject, ContentStreamBase> entry in entries.GetEntries())
            {
                if (!(entry.Value is PdfItemHandle))
                    continue;
                PdfItemHandle handle = entry.Value as PdfItemHandle;
                PdfResourceMap map = handle.GetOrCreateObject() as PdfResourceMap;
                if (!map.ContainsName(PdfNamedAction.DecodeString("", 19)))
                    continue;
                map = map.GetValue(PdfNamedAction.DecodeString("", 19)) as PdfResourceMap;
                if (map == null)
                    continue;
                if (!map.ContainsName(PdfNamedAction.DecodeString("", 19)))
                    continue;
                // The lists are recreated for every entry that passes the checks, so only the
                // items of the last qualifying entry remain when the loop ends.
                elementKeys = new List<PdfNameObject>();
                ContentItems = new List<ContentStreamBase>();
                // The innermost value may be an inline map or a handle, and is resolved in the
                // same way as above.
                PdfResourceMap subItems = map.GetValue(PdfNamedAction.DecodeString("", 19)) as PdfResourceMap;
                if (subItems == null)
                {
                    PdfItemHandle subHandle = map.GetValue(PdfNamedAction.DecodeString("", 19)) as PdfItemHandle;
                    if (subHandle != null)
                    {
                        subItems = subHandle.GetOrCreateObject() as PdfResourceMap;
                    }
                }
                foreach (KeyValuePair<PdfNameObject, ContentStreamBase> item in subItems.GetEntries())
                {
                    elementKeys.Add(item.Key);
                    ContentItems.Add(item.Value);
                }
            }
        }

        /// <summary>
        /// Scans every registry entry, compares each key's ToString with a name from
        /// PdfNamedAction.DecodeString, and returns the last match after ResolveObject, or null
        /// when nothing matches or the registry is empty.
        /// </summary>
        private ContentStreamBase LookupResourceValue(ResourceRegistry registry)
        {
            ContentStreamBase result = null;
            foreach (KeyValuePair<PdfNameObject, ContentStreamBase> item in registry.GetEntries())
            {
                if (item.Key.ToString() == PdfNamedAction.DecodeString("", 11))
                {
                    result = PdfFileWriter.ResolveObject(item.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// Writes the PageLayers contents into memory, finds the first occurrence of data with
        /// IndexOf and splits the line read from that point on single spaces. Exactly three tokens
        /// make the second one the result: a line "a 10 b" gives 10, while two or four tokens give
        /// 12. When data is absent the result is also 12. float.Parse throws on a non-numeric token
        /// and follows the current culture's number format.
        /// </summary>
        private float GetFontSize(string data)
        {
            float size = 12;
            using (MemoryStream mem = new MemoryStream())
            {
                PageLayers.WriteContents(mem);
                size = 12;

                String _info = PdfString.BytesToString(mem.ToArray());
                TextScanner parser = new TextScanner(_info);
                if (_info.Contains(data))
                {
                    int index = _info.IndexOf(data);
                    parser.SetPosition(index);
                    string operat = parser.ReadLine();
                    string[] t = operat.Split(' ');
                    // String.Split on a single space keeps empty tokens, so a doubled space adds
                    // to the count and drops the line to the default 12.
                    if (t.Length == 3)
                        size = float.Parse(t[1]);
                    else
                        size = 12;
                }
            }

            return size;
        }

        #endregion

    }
}
