/*
 * Extracts a page's text in two ways. CollectPageText serializes the page's content layers and
 * parses them with the page's resource names; for a PdfPageWidget that yields no text, it then
 * walks resource streams and their nested and chained streams, adding their parsed text.
 * ExtractText parses the content stream into TextRunTable, whose keys are a Y and an X joined by
 * SeparatorChar. It sorts the keys by Y, snaps runs within 6 units of a line's base Y onto that
 * line, sorts each line by X, and pads gaps between runs with repeated separators. It runs under
 * the invariant culture so the numeric key parts parse consistently.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using LanvoDex.Graphics;
using LanvoDex.Exporting;
using System.IO.Compression;
using LanvoDex.Actions;

namespace LanvoDex
{
    /// <summary>
    /// Represents a single page of a PDF document.
    /// </summary>
    public abstract partial class PdfPageBase
    {
        #region FunctionPrivate

        /// <summary>
        /// Collects the text of the page content.
        /// </summary>
        /// <returns>Page content.</returns>
        internal string CollectPageText()
        {
            string pageContent = string.Empty;

            Regex re = new Regex(PdfNamedAction.DecryptString((""), (7)));

            MemoryStream stream = new MemoryStream();
            PageLayers.WriteContents(stream);
            LoadLayerResources();

            // A missing or empty ResourceNames list ends the method with null rather than an empty
            // string, so callers must handle both.
            if (this.ResourceNames == null)
            {
                return null;
            }
            if (this.ResourceNames.Count <= 0)
            {
                return null;
            }

            // Text found in the page's own content wins; the resource-stream walk below only runs
            // for a PdfPageWidget whose main content produced nothing.
            pageContent = ContentParser.ReadDestinations(stream.ToArray(), this, ResourceNames, ContentItems);
            if (pageContent != string.Empty)
            {
                return pageContent;
            }
            if (!(this is PdfPageWidget))
            {
                return pageContent;
            }

            // From here the method needs a resource entry that is a dictionary; if the key is
            // absent or holds another kind of object, the empty main result is returned unchanged.
            PdfResources resources = GetResources();
            if (!resources.ContainsKey(PdfNamedAction.DecryptString((""), (7))))
            {
                return pageContent;
            }
            if (!(resources.GetValue(PdfNamedAction.DecryptString((""), (7))) is PdfDictionaryObject))
            {
                return pageContent;
            }

            PdfDictionaryObject alt = resources.GetValue(PdfNamedAction.DecryptString((""), (7))) as PdfDictionaryObject;
            Dictionary<PdfName, IPdfPrimitive> hash = alt.GetItems();

            List<PdfName> altNames = new List<PdfName>();
            List<IPdfPrimitive> altItems = new List<IPdfPrimitive>();
            // Each entry of that dictionary is cast to a PdfReferenceHolder and resolved to a
            // stream. An entry that does not resolve to a PdfStream leaves altStream null, so the
            // while loop is skipped for it.
            foreach (KeyValuePair<PdfName, IPdfPrimitive> entry in hash)
            {
                PdfStream altStream = (entry.Value as PdfReferenceHolder).GetObject() as PdfStream;
                string itemText = "";
                while (altStream != null)
                {
                    // WriteObjectTree runs on the stream only when it lacks this entry or the
                    // entry's string form differs from the expected value. This happens before its
                    // bytes are read with ToBytes.
                    bool isOtherType = !(altStream.ContainsKey(PdfNamedAction.DecryptString((""), (7)))
                        && altStream.GetValue(PdfNamedAction.DecryptString((""), (7))).ToString() == PdfNamedAction.DecryptString((""), (7)));
                    if (isOtherType)
                    {
                        altStream.WriteObjectTree();
                    }

                    if (!altStream.ContainsKey(PdfNamedAction.DecryptString((""), (7))))
                    {
                        itemText = ContentParser.ReadDestinations(altStream.ToBytes(), this, ResourceNames, ContentItems);
                    }
                    else
                    {
                        PdfDictionaryObject altResources = altStream.GetValue(PdfNamedAction.DecryptString((""), (7))) as PdfDictionaryObject;
                        // A stream carrying its own resources is parsed with names and items from
                        // ExtractDictionary, not the page's. altNames and altItems are cleared
                        // first so entries from an earlier stream do not leak into this parse. If
                        // ExtractDictionary returns null, the lists keep whatever they last held.
                        if (altResources != null
                            && altResources.ContainsKey(PdfNamedAction.DecryptString((""), (7)))
                            && altResources.GetValue(PdfNamedAction.DecryptString((""), (7))) is PdfDictionaryObject)
                        {
                            Dictionary<PdfName, IPdfPrimitive> properties = ExtractDictionary(altResources);
                            if (properties != null)
                            {
                                altNames.Clear();
                                altItems.Clear();
                                foreach (KeyValuePair<PdfName, IPdfPrimitive> property in properties)
                                {
                                    altNames.Add(property.Key);
                                    altItems.Add(property.Value);
                                }
                            }
                            itemText = ContentParser.ReadDestinations(altStream.ToBytes(), this, altNames, altItems);
                            pageContent += itemText;
                        }
                    }

                    // The walk descends only while the stream has a nested resource dictionary
                    // that itself holds a dictionary. Either break ends the walk for the current
                    // top-level entry.
                    if (!altStream.ContainsKey(PdfNamedAction.DecryptString((""), (7))))
                    {
                        break;
                    }
                    PdfDictionaryObject nested = altStream.GetValue(PdfNamedAction.DecryptString((""), (7))) as PdfDictionaryObject;
                    if (nested == null
                        || !nested.ContainsKey(PdfNamedAction.DecryptString((""), (7)))
                        || !(nested.GetValue(PdfNamedAction.DecryptString((""), (7))) is PdfDictionaryObject))
                    {
                        break;
                    }

                    PdfDictionaryObject nestedItems = nested.GetValue(PdfNamedAction.DecryptString((""), (7))) as PdfDictionaryObject;
                    // Each nested entry is resolved and parsed. Nested resources from
                    // ExtractDictionary are used when present; otherwise the page's ResourceNames
                    // and ContentItems are used. After this loop, altStream refers to the last
                    // nested stream visited.
                    foreach (KeyValuePair<PdfName, IPdfPrimitive> nestedEntry in nestedItems.GetItems())
                    {
                        altStream = (nestedEntry.Value as PdfReferenceHolder).GetObject() as PdfStream;
                        bool isNestedOtherType = !(altStream.ContainsKey(PdfNamedAction.DecryptString((""), (7)))
                            && altStream.GetValue(PdfNamedAction.DecryptString((""), (7))).ToString() == PdfNamedAction.DecryptString((""), (7)));
                        if (isNestedOtherType)
                        {
                            altStream.WriteObjectTree();
                        }

                        PdfDictionaryObject nestedResources = altStream.GetValue(PdfNamedAction.DecryptString((""), (7))) as PdfDictionaryObject;
                        Dictionary<PdfName, IPdfPrimitive> nestedProperties = ExtractDictionary(nestedResources);
                        if (nestedProperties == null)
                        {
                            itemText = ContentParser.ReadDestinations(altStream.ToBytes(), this, ResourceNames, ContentItems);
                            pageContent += itemText;
                        }
                        else
                        {
                            altNames.Clear();
                            altItems.Clear();
                            foreach (KeyValuePair<PdfName, IPdfPrimitive> property in nestedProperties)
                            {
                                altNames.Add(property.Key);
                                altItems.Add(property.Value);
                            }
                            itemText = ContentParser.ReadDestinations(altStream.ToBytes(), this, altNames, altItems);
                            pageContent += itemText;
                        }
                    }

                    // If the last visited stream holds a stream-valued entry under this key, the
                    // walk continues with that stream. A value that is not a PdfStream becomes
                    // null and stops the while loop.
                    if (altStream.ContainsKey(PdfNamedAction.DecryptString((""), (7))))
                    {
                        altStream = altStream.GetValue(PdfNamedAction.DecryptString((""), (7))) as PdfStream;
                    }
                }
            }
            return pageContent;
        }

        /// <summary>
        /// Returns the page text as lines of runs ordered top to bottom by Y and left to right by
        /// X. Per-call state (TextRunTable, fontTable, textBuffer) is reset first, so repeated
        /// calls do not mix runs from earlier calls.
        /// </summary>
        public string ExtractText()
        {
            System.Globalization.CultureInfo originalCultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            TextRunTable.Clear();
            fontTable.Clear();
            textBuffer = new StringBuilder();
            if (this.ContentItems == null)
            {
                LoadLayerResources();
            }
            if (this.ContentItems != null && this.ContentItems.Count > 0)
            {
                // Each content item that is a reference is resolved, and a FontResolver is built
                // from it and added to layerItems. Items that are not references produce a
                // FontResolver built from null.
                foreach (IPdfPrimitive item in this.ContentItems)
                {
                    IPdfPrimitive layerObject = null;
                    if (item is PdfReferenceHolder)
                    {
                        layerObject = (item as PdfReferenceHolder).GetObject();
                    }
                    PdfDictionaryObject layerDictionary = layerObject as PdfDictionaryObject;
                    FontResolver resolver = new FontResolver(layerDictionary);
                    layerItems.Add(resolver);
                }
            }

            MemoryStream stream = new MemoryStream();
            try
            {
                PageLayers.WriteContents(stream);
                stream.Position = 0;
                ContentStreamParser reader = new ContentStreamParser(stream.ToArray());
                contentStream = reader.Parse();
            }
            finally
            {
                // The stream is disposed in the finally block whether or not parsing throws.
                // contentStream keeps the parsed result.
                if (stream != null)
                {
                    ((IDisposable)stream).Dispose();
                }
            }
            pageResources = PdfDrawingContext.GetInstance().CreateResources(this);
            ProcessContent(contentStream, pageResources, true);

            // If TextRunTable is empty after ProcessContent, no layout happens and the existing
            // AccumulatedText value is returned as is.
            if (TextRunTable.Count <= 0)
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = originalCultureInfo;
                return AccumulatedText;
            }

            List<string> lineKeys = new List<string>();
            foreach (string key in TextRunTable.Keys)
            {
                lineKeys.Add(key);
            }

            string swap = string.Empty;
            // Bubble sort on the integer Y part of each key, using one pass per key. Swaps happen
            // only on strictly smaller Y, so keys with equal Y keep their enumeration order from
            // TextRunTable.
            for (int pass = 0; pass < lineKeys.Count; pass++)
            {
                for (int k = lineKeys.Count - 1; k > 0; k--)
                {
                    int currentLine = System.Convert.ToInt32(lineKeys[k].Split(SeparatorChar)[0]);
                    if (currentLine < System.Convert.ToInt32(lineKeys[k - 1].Split(SeparatorChar)[0]))
                    {
                        swap = lineKeys[k - 1];
                        lineKeys[k - 1] = lineKeys[k];
                        lineKeys[k] = swap;
                    }
                }
            }

            int baseY = System.Convert.ToInt32(lineKeys[0].Split(SeparatorChar)[0].Trim());
            int currentY = 0;
            string runText = "";
            double runWeight = 0d;
            string[] keyParts = null;
            // Snaps runs onto lines, tracing sorted Ys 100, 103 and 110. baseY starts at 100. At
            // 103 the difference is 3, so that run is re-keyed to Y 100. At 110 the difference is
            // 10, so baseY becomes 110 and that key is left as it is.
            for (int u = 1; u < lineKeys.Count; u++)
            {
                keyParts = lineKeys[u].Split(SeparatorChar);
                currentY = System.Convert.ToInt32(keyParts[0].Trim());
                if (currentY - baseY >= 6)
                {
                    baseY = System.Convert.ToInt32(keyParts[0].Trim());
                    continue;
                }

                TextRunInfo run = (TextRunInfo)TextRunTable[lineKeys[u]];
                runText = run.Key;
                runWeight = run.Weight;
                TextRunTable.Remove(lineKeys[u]);
                lineKeys[u] = baseY + SeparatorChar.ToString() + keyParts[1];
                // A null from the indexer marks a new key. If a re-keyed run lands on an existing
                // key with the same X, their texts are concatenated and their weights summed.
                if (TextRunTable[lineKeys[u]] == null)
                {
                    TextRunInfo added = new TextRunInfo();
                    added.Weight = runWeight;
                    added.Key = runText;
                    TextRunTable.Add(lineKeys[u], added);
                }
                else
                {
                    TextRunInfo merged = (TextRunInfo)TextRunTable[lineKeys[u]];
                    merged.Key = merged.Key + runText;
                    merged.Weight = merged.Weight + runWeight;
                    TextRunTable[lineKeys[u]] = merged;
                }
            }

            List<string> lines = new List<string>();
            string lineY = lineKeys[0].Split(SeparatorChar)[0];
            string lineText = string.Empty;
            // Groups consecutive keys that share the same Y string into one line, with each key
            // followed by the string from DecryptString. TrimEnd(',') and the later Split(',')
            // treat these line strings as comma-separated lists of keys.
            for (int k = 0; k < lineKeys.Count; k++)
            {
                if (lineY == lineKeys[k].Split(SeparatorChar)[0])
                {
                    lineText = lineText + lineKeys[k] + PdfNamedAction.DecryptString((""), (11));
                }
                else
                {
                    lines.Add(lineText.TrimEnd(','));
                    lineText = string.Empty;
                    lineText = lineText + lineKeys[k] + PdfNamedAction.DecryptString((""), (11));
                }
                lineY = lineKeys[k].Split(SeparatorChar)[0];
            }
            if (!string.IsNullOrEmpty(lineText))
            {
                lines.Add(lineText.TrimEnd(','));
                lineText = string.Empty;
            }

            string[] parts = null;
            string spacing = string.Empty;
            for (int line = 0; line < lines.Count; line++)
            {
                parts = lines[line].Split(',');
                if (parts.Length > 1)
                {
                    // Within a line of several runs, a bubble sort on the double X part orders
                    // runs left to right. Swaps happen only on strictly smaller X.
                    for (int pass = 0; pass < parts.Length; pass++)
                    {
                        for (int k = parts.Length - 1; k > 0; k--)
                        {
                            double currentX = System.Convert.ToDouble(parts[k].Split(SeparatorChar)[1]);
                            if (currentX < System.Convert.ToDouble(parts[k - 1].Split(SeparatorChar)[1]))
                            {
                                swap = parts[k - 1];
                                parts[k - 1] = parts[k];
                                parts[k] = swap;
                            }
                        }
                    }
                }

                string[] previous = parts[0].Split(SeparatorChar);
                string[] current = null;
                // The first run is indented by its X. For example, X = 20 gives 20 / 3.99 ≈ 5.01,
                // which Ceiling turns into 6 repetitions of the spacing string.
                double distance = System.Convert.ToDouble(previous[1]);
                int count = System.Convert.ToInt32(System.Math.Ceiling(distance / 3.99));
                for (int j = 0; j < count; j++)
                {
                    spacing += PdfNamedAction.DecryptString((""), (11));
                }
                TextRunInfo first = (TextRunInfo)TextRunTable[parts[0]];
                textBuffer.Append(PdfNamedAction.DecryptString((""), (11)) + spacing + first.Key);
                spacing = string.Empty;

                for (int i = 1; i < parts.Length; i++)
                {
                    current = parts[i].Split(SeparatorChar);
                    // The gap is this run's X minus the previous run's X minus the previous run's
                    // Weight. For example, X 92, previous X 50 and Weight 30 leave 12, and
                    // Round(12 / 3.99) gives 3 repetitions. A negative gap gives a negative count,
                    // so no padding is added.
                    distance = System.Convert.ToDouble(current[1]) - System.Convert.ToDouble(previous[1]) - ((TextRunInfo)TextRunTable[parts[i - 1]]).Weight;
                    count = System.Convert.ToInt32(System.Math.Round(distance / 3.99, 0));
                    for (int j = 0; j < count; j++)
                    {
                        spacing += PdfNamedAction.DecryptString((""), (11));
                    }
                    textBuffer.Append(spacing + ((TextRunInfo)TextRunTable[parts[i]]).Key);
                    spacing = string.Empty;
                    previous = current;
                }
                // spacing is reset after every line, so no padding carries over into the next
                // line's indent.
                spacing = string.Empty;
            }

            // The built text is passed through StripEscapeSequences and stored in AccumulatedText.
            // That stored value is what the early return above hands back when TextRunTable is
            // empty.
            AccumulatedText = textBuffer.ToString();
            if (AccumulatedText != null)
            {
                AccumulatedText = StripEscapeSequences(AccumulatedText);
            }
            else
            {
                AccumulatedText = string.Empty;
            }
            System.Threading.Thread.CurrentThread.CurrentCulture = originalCultureInfo;
            return AccumulatedText;
        }

        #endregion
    }
}
