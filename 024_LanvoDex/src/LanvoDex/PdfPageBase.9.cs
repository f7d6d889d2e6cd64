/*
 * Gathers the names and values of a resource dictionary stored under the key P for a page, and
 * separately reads a font size from the page's layer content. CollectResources tries several
 * sources in turn: a referenced Resources entry, a P entry inside inline resources, a chain of
 * Parent links walked with FindParentValue, a referenced P, and finally the referenced items under
 * Pages. The chosen dictionary goes to AddResourceEntries, which fills the eer and ResourceValues
 * lists with matching keys and values. ReadFontSize does not depend on the rest and falls back to
 * 12.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace LanvoDex
{
    public abstract partial class PdfPageBase : IAutomaticFieldCollection
    {
        /// <summary>
        /// When ᜆ reports no Resources entry, or no usable source turns up, the method returns
        /// without touching eer or ResourceValues, so any earlier lists stay as they were.
        /// </summary>
        internal void CollectResources()
        {
            if (!this.Dictionary.ᜆ("Resources"))
                return;
            PdfDictionary resources = this.Dictionary.ᜈ("Resources") as PdfDictionary;
            if (resources == null)
            {
                // A Resources entry that is not an inline dictionary is followed through a
                // reference. Both branches then reach the return after them, so the Parent and
                // Pages searches never run in this case.
                PdfReference reference = this.Dictionary.ᜈ("Resources") as PdfReference;
                if (reference == null || !(reference.ᜅ() is PdfDictionary))
                    return;
                PdfDictionary referenced = reference.ᜅ() as PdfDictionary;
                if (referenced.ᜈ("P") is PdfDictionary)
                {
                    PdfDictionary directEntries = referenced.ᜈ("P") as PdfDictionary;
                    if (directEntries == null)
                        return;
                    this.AddResourceEntries(directEntries);
                }
                else if (referenced.ᜈ("P") is PdfReference)
                {
                    PdfDictionary linkedEntries = (referenced.ᜈ("P") as PdfReference).ᜅ() as PdfDictionary;
                    if (linkedEntries == null)
                        return;
                    this.AddResourceEntries(linkedEntries);
                }
                return;
            }

            PdfDictionary entries = null;
            if (resources.ᜆ("P"))
            {
                entries = resources.ᜈ("P") as PdfDictionary;
            }
            else
            {
                PdfDictionary inherited = null;
                // Walks upward: FindParentValue yields the Parent value, and each referenced child
                // of that parent for which ᜆ("Resources") holds overwrites inherited. The last
                // such child, in the order hjt gives, is the one used.
                IStatusHolder parent = this.FindParentValue(this.GetResources());
                while (true)
                {
                    if (parent is PdfDictionary)
                    {
                        foreach (KeyValuePair<PdfName, IStatusHolder> pair in ((PdfDictionary)parent).hjt())
                        {
                            if (pair.Value is PdfReference)
                            {
                                PdfDictionary stream = ((PdfReference)pair.Value).ᜅ() as ContentStream;
                                if (stream.ᜆ("Resources"))
                                    inherited = stream.ᜈ("Resources") as PdfDictionary;
                            }
                        }
                    }
                    // The loop ends when no inherited Resources was found, when it holds P, when
                    // parent is null, or when building the next level throws.
                    if (inherited == null)
                        break;
                    if (inherited.ᜆ("P"))
                    {
                        entries = inherited.ᜈ("P") as PdfDictionary;
                        break;
                    }
                    if (parent == null)
                        break;
                    try
                    {
                        // The next level starts from the Parent of the inherited Resources,
                        // resolved through PdfCrossTable.ᜂ. The bare catch swallows any exception
                        // from this step and simply ends the search.
                        sprᶓ parentResources = new sprᶓ(PdfCrossTable.ᜂ(inherited.ᜈ("Parent") as PdfDictionary) as PdfDictionary);
                        parent = this.FindParentValue(parentResources);
                    }
                    catch
                    {
                        break;
                    }
                }
            }

            if (entries != null)
            {
                this.AddResourceEntries(entries);
                return;
            }
            // Reached only when no dictionary P was found inline or along the Parent chain.
            if (resources.ᜈ("P") is PdfReference)
            {
                entries = (resources.ᜈ("P") as PdfReference).ᜅ() as PdfDictionary;
                if (entries != null)
                {
                    this.AddResourceEntries(entries);
                    return;
                }
            }
            if (!resources.ᜆ("Pages"))
                return;
            PdfDictionary pages = resources.ᜈ("Pages") as PdfDictionary;
            if (pages == null)
                return;
            // Each referenced item under Pages whose Resources holds P, inline or through a
            // reference, is passed on. Since AddResourceEntries starts new lists on every call,
            // only the last matching item remains.
            foreach (KeyValuePair<PdfName, IStatusHolder> pair in pages.hjt())
            {
                if (!(pair.Value is PdfReference))
                    continue;
                PdfDictionary item = ((PdfReference)pair.Value).ᜅ() as PdfDictionary;
                if (!item.ᜆ("Resources"))
                    continue;
                item = item.ᜈ("Resources") as PdfDictionary;
                if (item == null || !item.ᜆ("P"))
                    continue;
                PdfDictionary values = item.ᜈ("P") as PdfDictionary;
                if (values == null)
                {
                    PdfReference valuesReference = item.ᜈ("P") as PdfReference;
                    if (valuesReference != null)
                        values = valuesReference.ᜅ() as PdfDictionary;
                }
                this.AddResourceEntries(values);
            }
        }

        /// <summary>
        /// Keeps eer and ResourceValues index-aligned, so entry i of one names entry i of the
        /// other, in hjt order. An empty source leaves both lists empty rather than unchanged.
        /// </summary>
        private void AddResourceEntries(PdfDictionary source)
        {
            this.eer = new List<PdfName>();
            this.ResourceValues = new List<IStatusHolder>();
            foreach (KeyValuePair<PdfName, IStatusHolder> pair in source.hjt())
            {
                this.eer.Add(pair.Key);
                this.ResourceValues.Add(pair.Value);
            }
        }

        /// <summary>
        /// Resolves the value whose key prints as Parent. If several keys matched, the last would
        /// win; null is returned when none does.
        /// </summary>
        private IStatusHolder FindParentValue(sprᶓ resources)
        {
            IStatusHolder result = null;
            foreach (KeyValuePair<PdfName, IStatusHolder> keyValuePair in resources.hjt())
            {
                if (keyValuePair.Key.ToString() == "Parent")
                {
                    result = PdfCrossTable.ᜂ(keyValuePair.Value);
                }
            }
            return result;
        }

        private float ReadFontSize(string operatorName)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // The page layers are written into memory, and the bytes are turned into text that
                // is searched for the first occurrence of operatorName.
                this.PageLayers.ᜀ(memoryStream);
                float result = 12f;
                string text = PdfString.ᜂ(memoryStream.ToArray());
                sprỞ tokenizer = new sprỞ(text);
                if (text.Contains(operatorName))
                {
                    int text_index = text.IndexOf(operatorName);
                    tokenizer.ᜁ(text_index);
                    // The string from ᜇ is split on spaces, and only a three-part result is
                    // accepted. Its middle part is parsed with invariant culture, so 'a 9.5 b'
                    // gives 9.5 in any locale. Any other split, or a missing operator, gives 12.
                    string text2 = tokenizer.ᜇ();
                    string[] array = text2.Split(new char[]
                    {
                        ' '
                    });
                    if (array.Length == 3)
                        result = float.Parse(array[1], CultureInfo.InvariantCulture);
                    else
                        result = 12f;
                }
                return result;
            }
        }
    }
}
