using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using LanvoDex.Actions;

namespace LanvoDex
{
	/// <summary>
	/// The abstract base class that defines a pdf page
	/// </summary>
	public abstract partial class PdfPageBase : IPdfWrapper
    {
		/// <summary>
		/// Collects the resource entries used by the page's layers
		/// </summary>
        internal void LoadLayerResources()
        {
            // Every key in this method comes from the same DecryptString call with this index, so
            // the lookups below differ only in which dictionary they query and which member they
            // call.
            int keyIndex = 3;

            // If the check on the page Dictionary fails, the method returns and leaves
            // ResourceNames and ContentItems as they were.
            if (!Dictionary.ᜆ(PdfNamedAction.DecryptString("", keyIndex)))
                return;

            // The as cast gives null when the entry is not a PdfDictionary, and that case is
            // handled next as an indirect value.
            PdfDictionary pageResources = Dictionary.ᜈ(PdfNamedAction.DecryptString("", keyIndex)) as PdfDictionary;

            if (pageResources == null)
            {
                // When the direct cast fails, the same entry is tried as a spr᳸, and the object
                // its ᜅ call returns is used if it is a PdfDictionary.
                spr᳸ reference = Dictionary.ᜈ(PdfNamedAction.DecryptString("", keyIndex)) as spr᳸;
                if (!spr᳸.ᜀ(reference, null))
                    return;
                if (!(reference.ᜅ() is PdfDictionary))
                    return;

                PdfDictionary referenced = reference.ᜅ() as PdfDictionary;
                PdfDictionary entries;
                // The nested entry is accepted either directly as a PdfDictionary or as a spr᳸
                // whose ᜅ result is cast to PdfDictionary; any other value ends the method.
                if (referenced.ᜈ(PdfNamedAction.DecryptString("", keyIndex)) is PdfDictionary)
                {
                    entries = referenced.ᜈ(PdfNamedAction.DecryptString("", keyIndex)) as PdfDictionary;
                }
                else
                {
                    if (!(referenced.ᜈ(PdfNamedAction.DecryptString("", keyIndex)) is spr᳸))
                        return;
                    entries = (referenced.ᜈ(PdfNamedAction.DecryptString("", keyIndex)) as spr᳸).ᜅ() as PdfDictionary;
                }

                if (entries == null)
                    return;

                // Fresh lists replace any earlier ones, and each key and value is appended in the
                // same pass, so ResourceNames[i] always pairs with ContentItems[i].
                ResourceNames = new List<sprិ>();
                ContentItems = new List<PdfObject>();
                foreach (KeyValuePair<sprិ, PdfObject> entry in entries.dmh())
                {
                    ResourceNames.Add(entry.Key);
                    ContentItems.Add(entry.Value);
                }
                return;
            }

            // found holds the dictionary whose entries will fill the two lists, and each later
            // fallback runs only while it is still null.
            PdfDictionary found = null;

            if (pageResources.ᜆ(PdfNamedAction.DecryptString("", keyIndex)))
            {
                found = pageResources.ᜈ(PdfNamedAction.DecryptString("", keyIndex)) as PdfDictionary;
            }
            else
            {
                // xObject is not reset between passes, so a pass with no matching stream keeps the
                // value left by the previous pass.
                PdfDictionary xObject = null;
                PdfResources resources = GetResources();
                PdfObject resource = FindResource(resources);

                // Each pass scans the dictionary from FindResource, then stops on a null xObject,
                // a hit in xObject, a null resource, or an exception while moving to xObject's
                // nested resources.
                while (true)
                {
                    if (resource is PdfDictionary)
                    {
                        foreach (KeyValuePair<sprិ, PdfObject> entry in ((PdfDictionary)resource).dmh())
                        {
                            if (entry.Value is spr᳸)
                            {
                                // Values that are not spr᳸ are skipped, and when several streams
                                // pass the check, the last one enumerated sets xObject.
                                PdfDictionary stream = ((spr᳸)entry.Value).ᜅ() as ContentStream;
                                if (stream.ᜆ(PdfNamedAction.DecryptString("", keyIndex)))
                                {
                                    xObject = stream.ᜈ(PdfNamedAction.DecryptString("", keyIndex)) as PdfDictionary;
                                }
                            }
                        }
                    }

                    if (xObject == null)
                        break;

                    if (xObject.ᜆ(PdfNamedAction.DecryptString("", keyIndex)))
                    {
                        found = xObject.ᜈ(PdfNamedAction.DecryptString("", keyIndex)) as PdfDictionary;
                        break;
                    }

                    if (resource == null)
                        break;

                    // Any failure while dereferencing or building the next PdfResources ends the
                    // search and leaves found null.
                    try
                    {
                        resources = new PdfResources(PdfDocumentWriter2.Dereference(xObject.ᜈ(PdfNamedAction.DecryptString("", keyIndex)) as PdfDictionary) as PdfDictionary);
                        resource = FindResource(resources);
                    }
                    catch
                    {
                        break;
                    }
                }
            }

            // If the search found nothing, a spr᳸ entry on the page resources is tried as the last
            // way to set found.
            if (found == null && pageResources.ᜈ(PdfNamedAction.DecryptString("", keyIndex)) is spr᳸)
            {
                found = (pageResources.ᜈ(PdfNamedAction.DecryptString("", keyIndex)) as spr᳸).ᜅ() as PdfDictionary;
            }

            if (found != null)
            {
                // The lists are rebuilt in step, as in the indirect branch above.
                ResourceNames = new List<sprិ>();
                ContentItems = new List<PdfObject>();
                foreach (KeyValuePair<sprិ, PdfObject> entry in found.dmh())
                {
                    ResourceNames.Add(entry.Key);
                    ContentItems.Add(entry.Value);
                }
                return;
            }

            // This is the final fallback. Every indirect property that passes both nested checks
            // resets the lists and refills them, so only the last qualifying property's entries
            // remain.
            if (!pageResources.ᜆ(PdfNamedAction.DecryptString("", keyIndex)))
                return;

            PdfDictionary properties = pageResources.ᜈ(PdfNamedAction.DecryptString("", keyIndex)) as PdfDictionary;
            if (properties == null)
                return;

            foreach (KeyValuePair<sprិ, PdfObject> property in properties.dmh())
            {
                if (!(property.Value is spr᳸))
                    continue;

                PdfDictionary item = (property.Value as spr᳸).ᜅ() as PdfDictionary;
                if (!item.ᜆ(PdfNamedAction.DecryptString("", keyIndex)))
                    continue;

                item = item.ᜈ(PdfNamedAction.DecryptString("", keyIndex)) as PdfDictionary;
                if (item == null || !item.ᜆ(PdfNamedAction.DecryptString("", keyIndex)))
                    continue;

                ResourceNames = new List<sprិ>();
                ContentItems = new List<PdfObject>();

                PdfDictionary entries = item.ᜈ(PdfNamedAction.DecryptString("", keyIndex)) as PdfDictionary;
                // A direct dictionary is used first; otherwise the value is tried as a spr᳸ and
                // its ᜅ result is used.
                if (entries == null)
                {
                    spr᳸ entriesReference = item.ᜈ(PdfNamedAction.DecryptString("", keyIndex)) as spr᳸;
                    if (spr᳸.ᜀ(entriesReference, null))
                    {
                        entries = entriesReference.ᜅ() as PdfDictionary;
                    }
                }

                foreach (KeyValuePair<sprិ, PdfObject> entry in entries.dmh())
                {
                    ResourceNames.Add(entry.Key);
                    ContentItems.Add(entry.Value);
                }
            }
        }

        /// <summary>
        /// Returns the dereferenced value of the last entry whose key text equals the string
        /// decrypted with index 14, or null when no key matches.
        /// </summary>
        private PdfObject FindResource(PdfResources resources)
        {
            PdfObject pr = null;
            foreach (var han in resources.dmh())
            {
                if (han.Key.ToString() == PdfNamedAction.DecryptString("", 14))
                {
                    pr = PdfDocumentWriter2.Dereference(han.Value);
                }
            }
            return pr;
        }

        /// <summary>
        /// Looks for token in the page's layer contents and takes the line read from its first
        /// occurrence. If that line splits on spaces into exactly three parts, the middle part is
        /// parsed with the invariant culture. For example, "/F1 9.5 Tf" gives 9.5. In every other
        /// case, including a missing token, the result is 12.
        /// </summary>
        private float ReadTextSize(string token)
        {
            string[] parts = default(string[]);
            float result = default(float);
            MemoryStream mem = new MemoryStream();
            float size;
            try
            {
                // The layers are serialised into mem, whose bytes are then turned into the text
                // that is scanned.
                PageLayers.WriteContents(mem);

                size = 12;
                string content = PdfString.BytesToString(mem.ToArray());
                TextScanner scanner = new TextScanner(content);
                if (content.Contains(token))
                {
                    int index = content.IndexOf(token);
                    scanner.Position = index;
                    string line = scanner.ReadLine();

                    parts = line.Split(' ');
                    if (parts.Length == 3)
                        size = float.Parse(parts[1], CultureInfo.InvariantCulture);
                    else
                        size = 12;
                }
                result = size;
            }
            finally
            {
                // The finally block disposes the memory stream whether the scan succeeds or
                // throws.
                if (mem != null)
                {
                    mem.Dispose();
                }
            }
            return result;
        }
    }
}
