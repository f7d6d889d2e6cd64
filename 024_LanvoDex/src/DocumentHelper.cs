/*
 * Manages a document's layer list. The helper finds a properties dictionary in the catalog and
 * wraps its layer array in a LayerRegistry of LayerEntry objects. It keeps the default
 * configuration's order, on and off arrays in step as layers are added or removed. Lookups and
 * AddLayer first call EnsureInitialized, which builds an empty structure and attaches it to the
 * catalog when the document has none. The registry holds the layer array and a parallel list of
 * entries, so its add and remove paths change both.
 */
using System;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;

internal class DocumentHelper : IAutomaticFieldCollection {

        /// <summary>
        /// Null until the constructor finds the catalog entry or EnsureInitialized creates it;
        /// EnsureInitialized uses it as its "already set up" flag.
        /// </summary>
        private PdfDictionary ocProperties;
        private LayerRegistry registry;
        private PdfDictionary defaultConfig;
        /// <summary>
        /// Each of these three arrays stays null when the configuration lacks it, and AddLayer
        /// creates it on first use.
        /// </summary>
        private PdfArray orderArray;
        private PdfArray onArray;
        private PdfArray offArray;
        private PdfDocumentBase document;
        /// <summary>
        /// Reads the existing structure without creating anything. For document types other than
        /// the two handled here, only the document is stored.
        /// </summary>
        public DocumentHelper(PdfDocumentBase document) {
            PdfDictionary catalog = null;
            PdfDictionary properties = null;
            if (document is LoadedPdfDocument) {
                catalog = document.CrossTable.GetCatalog();
                properties = catalog.GetValue(PdfNamedAction.DecodeString("", 17)) as PdfDictionary;
            } else if (document is PdfNewDocument) {
                properties = ((PdfNewDocument)document).Catalog.GetValue(PdfNamedAction.DecodeString("", 17)) as PdfDictionary;
            }
            this.document = document;
            // With no catalog entry every other field stays null, and the first lookup or AddLayer
            // builds the structure through EnsureInitialized.
            if (properties == null) {
                return;
            }
            ocProperties = properties;
            registry = new LayerRegistry(ocProperties.GetValue(PdfNamedAction.DecodeString("", 17)) as PdfArray);
            defaultConfig = ocProperties.GetValue(PdfNamedAction.DecodeString("", 17)) as PdfDictionary;
            if (defaultConfig == null) {
                return;
            }
            // The order array may be stored directly or behind a reference, so both forms are
            // resolved.
            if (defaultConfig.GetValue(PdfNamedAction.DecodeString("", 17)) is PdfArray) {
                orderArray = defaultConfig.GetValue(PdfNamedAction.DecodeString("", 17)) as PdfArray;
            } else if (defaultConfig.GetValue(PdfNamedAction.DecodeString("", 17)) is PdfReference) {
                orderArray = ((PdfReference)defaultConfig.GetValue(PdfNamedAction.DecodeString("", 17))).ResolvedObject as PdfArray;
            }
            // The on and off arrays are read only when stored directly; any other form leaves the
            // field null.
            onArray = defaultConfig.GetValue(PdfNamedAction.DecodeString("", 17)) as PdfArray;
            offArray = defaultConfig.GetValue(PdfNamedAction.DecodeString("", 17)) as PdfArray;
        }

        /// <summary>
        /// Runs once. Later calls return at once because ocProperties is set. It creates the
        /// properties dictionary, an empty layer array shared with a new registry, and a default
        /// configuration, then links them into the catalog. The order array and the on and off
        /// arrays are left for AddLayer to create.
        /// </summary>
        private void EnsureInitialized() {
            if (ocProperties != null) {
                return;
            }
            document.CrossTable.GetCatalog();
            ocProperties = new PdfDictionary();
            PdfArray layers = new PdfArray();
            registry = new LayerRegistry(layers);
            defaultConfig = new PdfDictionary();
            document.Catalog.SetOrRemove(PdfNamedAction.DecodeString("", 15), ocProperties);
            ocProperties.SetValue(PdfNamedAction.DecodeString("", 15), layers);
            ocProperties.SetValue(PdfNamedAction.DecodeString("", 15), defaultConfig);
            defaultConfig.SetValue(PdfNamedAction.DecodeString("", 15), new PdfString(PdfNamedAction.DecodeString("", 15)));
        }

        /// <summary>
        /// These lookups call EnsureInitialized first, so they work on documents that had no layer
        /// structure and never see a null registry.
        /// </summary>
        public bool ContainsLayer(string title) {
            EnsureInitialized();
            return registry.ContainsLayer(title);
        }

        public string GetLayerTitle(string name) {
            EnsureInitialized();
            return registry.GetLayerTitle(name);
        }

        public LayerEntry FindLayer(string name) {
            EnsureInitialized();
            return registry.FindByName(name);
        }

        public LayerEntry FindLayerByTitle(string title) {
            EnsureInitialized();
            return registry.FindByTitle(title);
        }

        public List<PageLayerDefine> GetLayers() {
            EnsureInitialized();
            return registry.GetLayerDefines();
        }

        /// <summary>
        /// Returns the array item itself, either a dictionary or a reference, so the caller can
        /// remove that exact item. Items of other types are skipped, and a null array gives null.
        /// </summary>
        private IStatusHolder FindEntry(PdfArray array, string name) {
            if (array == null) {
                return null;
            }
            foreach (IStatusHolder item in array) {
                PdfDictionary dictionary = null;
                if (item is PdfDictionary) {
                    dictionary = item as PdfDictionary;
                } else if (item is PdfReference) {
                    dictionary = ((PdfReference)item).ResolvedObject as PdfDictionary;
                }
                // This test uses ordinal string equality, while the registry's lookups ignore
                // case.
                if (dictionary != null && dictionary.GetValue(PdfNamedAction.DecodeString("", 17)) is PdfString && (dictionary.GetValue(PdfNamedAction.DecodeString("", 17)) as PdfString).ReadText() == name) {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes every registry entry whose name matches, not only the first, then every matching
        /// item in the on and order arrays. Each loop repeats its search after each removal until
        /// nothing matches.
        /// </summary>
        public void RemoveLayer(string name) {
            LayerEntry entry = registry.FindByName(name);
            while (entry != null) {
                PdfReference reference = new PdfReference(entry);
                registry.LayerArray.Remove(reference);
                registry.LayerEntries.Remove(entry);
                entry = registry.FindByName(name);
            }
            IStatusHolder item = FindEntry(onArray, name);
            while (item != null) {
                onArray.Remove(item);
                item = FindEntry(onArray, name);
            }
            item = FindEntry(orderArray, name);
            while (item != null) {
                orderArray.Remove(item);
                item = FindEntry(orderArray, name);
            }
        }

        /// <summary>
        /// Removes only the first registry match and then removes that same reference from each of
        /// the three arrays that exists.
        /// </summary>
        public void DetachLayer(string name) {
            IStatusHolder reference = registry.RemoveLayer(name);
            if (reference != null && orderArray != null) {
                orderArray.Remove(reference);
            }
            if (reference != null && onArray != null) {
                onArray.Remove(reference);
            }
            if (reference != null && offArray != null) {
                offArray.Remove(reference);
            }
        }

        /// <summary>
        /// ContainsLayer also runs EnsureInitialized, so defaultConfig is non-null below. Titles
        /// must be unique ignoring case: with "Notes" present, adding "NOTES" does nothing.
        /// </summary>
        public void AddLayer(string name, string title, bool visible, PdfPageBase page) {
            if (ContainsLayer(title)) {
                return;
            }
            // Cannot return null here, because the registry repeats the same title check that just
            // passed.
            IStatusHolder reference = registry.AddLayer(name, title, visible);
            if (orderArray == null) {
                orderArray = new PdfArray();
                defaultConfig.SetValue(PdfNamedAction.DecodeString("", 16), orderArray);
            }
            // Each new layer joins the order array and exactly one of the on or off arrays,
            // depending on its visibility.
            orderArray.Add(reference);
            if (visible) {
                if (onArray == null) {
                    onArray = new PdfArray();
                    defaultConfig.SetValue(PdfNamedAction.DecodeString("", 16), onArray);
                }
                onArray.Add(reference);
            } else {
                if (offArray == null) {
                    offArray = new PdfArray();
                    defaultConfig.SetValue(PdfNamedAction.DecodeString("", 16), offArray);
                }
                offArray.Add(reference);
            }
            // The page's resources map the title to the new reference, so content on that page can
            // refer to the layer by title.
            page.GetResources().AddProperty(title, reference as PdfReference);
        }

        /// <summary>
        /// Null until the structure is found or created.
        /// </summary>
        public IStatusHolder Properties {
            get {
                return ocProperties;
            }
        }
        IStatusHolder IAutomaticFieldCollection.Element {
            get {
                return Properties;
            }
        }
    }

    /// <summary>
    /// Keeps the layer array and a list of LayerEntry wrappers in matching order, so the list can
    /// be searched by name or title without resolving references.
    /// </summary>
    internal class LayerRegistry : IAutomaticFieldCollection {

        public PdfArray LayerArray;
        public List<LayerEntry> LayerEntries;

        /// <summary>
        /// Each array element is read as a reference, and its resolved dictionary becomes an entry
        /// marked not on. A null array gives an empty list and a null LayerArray.
        /// </summary>
        public LayerRegistry(PdfArray layers) {
            LayerArray = layers;
            LayerEntries = new List<LayerEntry>();
            if (layers == null) {
                return;
            }
            foreach (PdfReference reference in layers) {
                LayerEntries.Add(new LayerEntry(reference.ResolvedObject as PdfDictionary, false));
            }
        }

        /// <summary>
        /// Returns null for a title already present, ignoring case; otherwise it appends to both
        /// collections and returns the new reference.
        /// </summary>
        public IStatusHolder AddLayer(string name, string title, bool visible) {
            if (ContainsLayer(title)) {
                return null;
            }
            LayerEntry entry = new LayerEntry(name, title, visible);
            IStatusHolder reference = new PdfReference(entry);
            LayerArray.Add(reference);
            LayerEntries.Add(entry);
            return reference;
        }

        /// <summary>
        /// Returns null when no name matches, so callers can skip removal from the other arrays.
        /// </summary>
        public IStatusHolder RemoveLayer(string name) {
            IStatusHolder reference = null;
            LayerEntry entry = FindByName(name);
            if (entry != null) {
                reference = new PdfReference(entry);
                LayerArray.Remove(reference);
                LayerEntries.Remove(entry);
            }
            return reference;
        }

        public IStatusHolder Root {
            get {
                return LayerArray;
            }
        }
        IStatusHolder IAutomaticFieldCollection.Element {
            get {
                return Root;
            }
        }

        /// <summary>
        /// Compares with current-culture, case-insensitive rules: "Layer1" matches "LAYER1".
        /// </summary>
        public bool ContainsLayer(string title) {
            bool result = false;
            foreach (LayerEntry item in LayerEntries) {
                if (item.Title.Equals(title, StringComparison.CurrentCultureIgnoreCase)) {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Reports every entry with true as the third argument, whatever the entry's stored
        /// visibility.
        /// </summary>
        public List<PageLayerDefine> GetLayerDefines() {
            List<PageLayerDefine> list = new List<PageLayerDefine>();
            if (LayerEntries == null) {
                return list;
            }
            LayerEntry[] enumerator = LayerEntries.ToArray();
            LayerEntry[] array = enumerator;
            foreach (LayerEntry entry in array) {
                list.Add(new PageLayerDefine(entry.Title, entry.Name, true));
            }
            return list;
        }

        /// <summary>
        /// Returns an empty string when no name matches; the first match wins.
        /// </summary>
        public string GetLayerTitle(string name) {
            string result = "";
            foreach (LayerEntry item in LayerEntries) {
                if (item.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
                    result = item.Title;
                    break;
                }
            }
            return result;
        }

        public LayerEntry FindByTitle(string title) {
            LayerEntry result = null;
            foreach (LayerEntry item in LayerEntries) {
                if (!item.Title.Equals(title, StringComparison.CurrentCultureIgnoreCase)) {
                    continue;
                }
                result = item;
                break;
            }
            return result;
        }

        public LayerEntry FindByName(string name) {
            LayerEntry result = null;
            foreach (LayerEntry item in LayerEntries) {
                if (item.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
                    result = item;
                    break;
                }
            }
            return result;
        }
    }
