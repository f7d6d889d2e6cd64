/*
 * Keeps the ordered list of layers on one page in step with that page's Contents array, so adding,
 * inserting, replacing or removing a layer also adds, inserts or removes a reference holder for it
 * there. For a page that is a PdfPageWidget, the constructor wraps each existing content stream as
 * a layer without changing Contents. Named layers are also registered as optional content groups:
 * LayerToPropertySate updates the document's ocg, order, on and off arrays and their counters, and
 * PdfSpecificLayerProperties writes the result into the catalog. WriteContents serializes each
 * layer's stream in list order, followed by a separator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

using LanvoDex.General;
using LanvoDex.Exceptions;
using LanvoDex.Actions;

namespace LanvoDex
{
    /// <summary>
    /// Represents a collection of pagelayers.
    /// </summary>
    public class PdfPageLayerCollection : PdfCollection
    {
        #region Fileds

        private float customLayerLeftPadding;
        private PdfPageBase page;
        /// <summary>
        /// Chooses how LayerToPropertySate files the next named layer: when set, consecutive layers
        /// are collected into one shared group entry in the order array; when clear, the layer gets
        /// its own order entry and the group is reset.
        /// </summary>
        internal bool isDirty;
        /// <summary>
        /// Count of page.Contents taken just after the proxy stream of the last non-grouped layer
        /// was appended, so beginPos - 1 is that stream's index; a later non-grouped layer that
        /// follows a group replaces that entry.
        /// </summary>
        private int beginPos;

        #endregion


        #region Indexer

        /// <summary>
        /// Gets the pagelayer at a specific index.
        /// </summary>
        /// <param name="index">The index.</param>
        public PdfPageLayer this[int index]
        {
            get
            {
                return (List[index] as PdfPageLayer);
            }
            set
            {
                // The new layer must belong to this page. The old layer's content reference is
                // dropped before the slot is overwritten, and a proxy for the new layer is then
                // inserted into page.Contents at the same index.
                PdfPageLayer layer = null;
                if (value == null)
                    throw new ArgumentNullException(PdfNamedAction.DecryptString("CAEcGw0JHTd+BB4CGQ5e", 1));

                if (value.Page != page)
                    throw new ArgumentException(PdfNamedAction.DecryptString("CAEcGw0JHTd+BB4CGQ5e", 1));

                layer = this[index];

                if (layer != null)
                    RemoveLayerSetting(layer);

                List[index] = value;

                InsertLayer(index, value);

            }
        }
        #endregion


        #region Constractor

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageLayerCollection"/> class.
        /// </summary>
        /// <param name="page">The page.</param>
        public PdfPageLayerCollection(PdfPageBase page)
        {
            if (page == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("CAEcGw0JHTd+BB4CGQ5e", 1));

            this.page = page;

            // Only a PdfPageWidget page has content streams that must be wrapped here; for other
            // pages the collection starts empty.
            PdfPageWidget p = page as PdfPageWidget;

            if (p != null)
            {
                AppendLayerSetting(p);
            }
        }
        #endregion


        #region Methods


        /// <summary>
        /// Add a new pagelayer.
        /// </summary>
        public PdfPageLayer Add()
        {
            // This layer gets an empty name and no LayerId, and PdfSpecificLayerProperties is not
            // called, so it is only a content layer and is not registered as an optional content
            // group.
            PdfPageLayer layer = new PdfPageLayer(page);
            layer.Name = string.Empty;
            Add(layer);
            return layer;
        }
        /// <summary>
        /// Add a pagelayer with a name, and set visible or not.
        /// </summary>
        public PdfPageLayer Add(string name, bool isVisible)
        {
            PdfPageLayer layer = new PdfPageLayer(page);
            layer.Name = name;
            layer.Visible = isVisible;
            // The id is a decoded prefix followed by a new Guid, so each call yields a distinct
            // id. That id is later used as the resource name and in the group dictionary.
            layer.LayerId = PdfNamedAction.DecryptString("CAEcGw0JHTd+Gw4rFw==", 13) + Guid.NewGuid();
            Add(layer);
            // Runs after Add, so the layer is already in the list and page.Contents when its group
            // entries are built.
            PdfSpecificLayerProperties(layer);
            return layer;
        }
        /// <summary>
        /// Add a new pagelayer with a specific name.
        /// </summary>
        public PdfPageLayer Add(string name)
        {
            PdfPageLayer layer = new PdfPageLayer(page);
            layer.Name = name;
            layer.LayerId = PdfNamedAction.DecryptString("CAEcGw0JHTd+Gw4rFw==", 6) + Guid.NewGuid();
            Add(layer);
            PdfSpecificLayerProperties(layer);
            return layer;
        }
        /// <summary>
        /// Adds the specified layer.
        /// </summary>
        /// <param name="layer">The layer.</param>
        public int Add(PdfPageLayer layer)
        {
            int index;
            
            if (layer == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("CAEcGw0JHTd+BB4CGQ5e", 9));
            if (layer.Page != page)
                throw new ArgumentException(PdfNamedAction.DecryptString("CAEcGw0JHTd+Gg8PBx8=", 9));

            // List.Add returns the new position. AppendLayer ignores the index and always appends
            // the proxy at the end of page.Contents.
            index = List.Add(layer);
            AppendLayer(index, layer);
            return index;
        }

        private void PdfSpecificLayerProperties(PdfPageLayer layer)
        {
            // Stores one catalog property. Its dictionary holds the ocg array returned by
            // LayerToPropertySate and the configuration built by PdfResourceLayerProperties.
            // Because these are the document's running arrays, every named layer added rewrites
            // the catalog property with the state accumulated so far.
            PdfNewPage pg = page as PdfNewPage;
            PdfDictionary dic = new PdfDictionary();
            PdfObject arr = LayerToPropertySate(layer);
            dic.Add(PdfNamedAction.DecryptString("AAwLDR0rCA0=", 9), arr);
            dic.Add(PdfNamedAction.DecryptString("AAwLDR0rCA0=", 9), PdfResourceLayerProperties(layer));
            pg.Document.Catalog.SetProperty(PdfNamedAction.DecryptString("CAEcGw0JHTd+BB4CGQ5e", 9), dic);
        }

        /// <summary>
        /// Inserts a new layer at a specific position into the collection
        /// </summary>
        /// <param name="index"></param>
        /// <param name="layer"></param>
        public void Insert(int index, PdfPageLayer layer)
        {
            if (index < 0)
                throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("BzwHAT4K", 12), PdfNamedAction.DecryptString("BzwHAT4K", 12));
            if (layer == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("CAEcGw0JHTd+BB4CGQ5e", 12));
            if (layer.Page != page)
                throw new ArgumentException(PdfNamedAction.DecryptString("CAEcGw0JHTd+Gg8PBx8=", 12));

            // The list and page.Contents receive the layer at the same index, which keeps them
            // aligned only when both already held matching entries up to that point.
            List.Insert(index, layer);
            InsertLayer(index, layer);
        }

        private PdfObject LayerToPropertySate(PdfPageLayer layer)
        {
            PdfNewPage pg = page as PdfNewPage;
            PdfNewDocument doc = pg.Document as PdfNewDocument;

            PdfDictionary dic = new PdfDictionary();
            // Builds the group dictionary from the layer's name, its LayerId as a name and its
            // visibility, then wraps it in one reference holder. That holder is shared by the ocg
            // array, the order or group array, the on or off array and the page resources.
            dic.Add(PdfNamedAction.DecryptString("AAYNGy0RDQ4=", 6), new PdfString(layer.Name));
            dic.Add(PdfNamedAction.DecryptString("AAYNGy0RDQ4=", 6), new PdfName(PdfNamedAction.DecryptString("IQ==", 6)));
            dic.Add(PdfNamedAction.DecryptString("AAYNGy0RDQ4=", 6), new PdfName(layer.LayerId));
            dic.Add(PdfNamedAction.DecryptString("AAYNGy0RDQ4=", 6), new PdfBoolean(layer.Visible));
            PdfReferenceHolder holder = new PdfReferenceHolder(dic);
            doc.ocgArray.Insert(doc.ocgIndex, holder);

            if (isDirty)
            {
                layer.isOCG = true;
                // Example of grouping with orderIndex 3: the first grouped layer (groupCount 0)
                // inserts groupArray at 3, giving groupCount 1 and orderIndex 4. The next one
                // removes index 3, steps back to 3, reinserts the grown groupArray there and ends
                // at orderIndex 4, so the group keeps a single order entry.
                doc.groupArray.Insert(doc.groupCount, holder);
                if (doc.groupCount != 0)
                {
                    doc.orderArray.RemoveAt(doc.orderIndex - 1);
                    doc.orderIndex--;
                }
                doc.orderArray.Insert(doc.orderIndex, doc.groupArray);
                doc.groupCount++;
                doc.orderIndex++;
                AddProxyStream();
            }
            else
            {
                layer.isOCG = false;
                // When a group was open, the content entry at beginPos - 1 is replaced. Example:
                // count 5, beginPos 3 removes index 2 and inserts the new stream at index 3, just
                // before the last entry.
                if (doc.groupCount > 0)
                {
                    int count = page.Contents.Count;
                    page.Contents.RemoveAt(beginPos - 1);
                    ContentStream stream = new ContentStream();
                    byte[] array = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("", 6));
                    stream.WriteBytes(array);
                    array = null;
                    page.Contents.Insert(count - 2, new PdfReferenceHolder(stream));
                }
                // Closes any open group: the next grouped layer starts a fresh groupArray whose
                // first insertion adds a new order entry.
                doc.groupCount = 0;
                doc.groupArray = new PdfArray();
                doc.orderArray.Insert(doc.orderIndex, holder);
                doc.orderIndex++;
                AddProxyStream();
                // Taken after AddProxyStream, so beginPos - 1 is the index of the stream just
                // appended.
                beginPos = page.Contents.Count;
            }

            // Each group goes into exactly one of the on or off arrays, according to the layer's
            // Visible value at this moment.
            if (layer.Visible)
            {
                doc.onArray.Insert(doc.onIndex, holder);
                doc.onIndex++;
            }
            else
            {
                doc.offArray.Insert(doc.offIndex, holder);
                doc.offIndex++;
            }

            doc.ocgIndex++;
            PdfResources r = pg.GetResources();
            r.AddReference(layer.LayerId, holder);
            // Returns the whole document-wide ocg array, not the single dictionary for this layer.
            return doc.ocgArray;
        }

        private void AddProxyStream()
        {
            // Appends a small standalone content stream to the end of page.Contents, after any
            // layer proxies already there.
            ContentStream stream = new ContentStream();
            byte[] array = System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("NF0XHy4=", 7));
            stream.WriteBytes(array);
            array = null;

            page.Contents.Add(new PdfReferenceHolder(stream));
        }
        private PdfObject PdfResourceLayerProperties(PdfPageLayer layer)
        {
            PdfNewPage pg = page as PdfNewPage;
            PdfDictionary dic = new PdfDictionary();
            // The order, on and off arrays are the document's running arrays, passed in as they
            // are.
            dic.Add(PdfNamedAction.DecryptString("AAAeADAOMQ==", 7), new PdfString(PdfNamedAction.DecryptString("BSEAERAB", 7)));
            dic.Add(PdfNamedAction.DecryptString("AAAeADAOMQ==", 7), (pg.Document as PdfNewDocument).orderArray);
            dic.Add(PdfNamedAction.DecryptString("AAAeADAOMQ==", 7), (pg.Document as PdfNewDocument).onArray);
            dic.Add(PdfNamedAction.DecryptString("AAAeADAOMQ==", 7), (pg.Document as PdfNewDocument).offArray);

            return dic;
        }


        /// <summary>
        /// Removes the specified layer.
        /// </summary>
        /// <param name="layer">The layer.</param>
        public void Remove(PdfPageLayer layer)
        {
            if (layer == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("CAEcGw0JHTd+Gg8PBx8=", 16));

            // The layer is removed from the list first, then its content reference is removed from
            // page.Contents through a new holder wrapping the same layer.
            List.Remove(layer);
            RemoveLayerSetting(layer);
        }

        /// <summary>
        /// Removes a pagelayer at the specific index.
        /// </summary>
        /// <param name="index"></param>
        public void RemoveAt(int index)
        {
            PdfPageLayer layer = null;
            // Valid indexes run from 0 to Count - 1. With an empty list, every index is rejected.
            if (index < 0 || index > List.Count - 1)
                throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("BzwHAT4K", 11), PdfNamedAction.DecryptString("BzwHAT4K", 11));

            // The layer is read before removal so that its content reference can still be dropped
            // afterwards.
            layer = this[index];

            List.RemoveAt(index);

            if (layer != null)
                RemoveLayerSetting(layer);
        }

        /// <summary>
        /// Contains the specified layer.
        /// </summary>
        /// <param name="layer">The layer.</param>
        public bool Contains(PdfPageLayer layer)
        {
            if (layer == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("CAEcGw0JHTd+Gg8PBx8=", 9));

            return List.Contains(layer);
        }
        /// <summary>
        /// Indexes the of.
        /// </summary>
        /// <param name="layer">The layer.</param>
        public int IndexOf(PdfPageLayer layer)
        {
            if (layer == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("CAEcGw0JHTd+Gg8PBx8=", 16));

            int i = List.IndexOf(layer);

            return i;
        }
        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            // Count is captured once, and the list is only cleared after the loop, so every
            // layer's content reference is removed while indexes are still valid.
            for (int i = 0, count = List.Count; i < count; i++)
            {
                PdfPageLayer layer = this[i];

                RemoveLayerSetting(layer);
            }

            List.Clear();
        }
        #endregion


        internal void WriteContents(Stream stream)
        {
            ContentStream d = null;
            // Streams of a loaded page need WriteObjectTree before their buffer is read. Streams
            // of other pages are written from their buffer directly.
            bool flag = page is PdfPageWidget;
            byte[] wrapArray = PdfString.GetLatinBytes(PdfNamedAction.DecryptString("", 0));
            for (int i = 0; i < Count; i++)
            {
                PdfPageLayer layer = this[i];
                // Each layer's canvas state is restored before its stream bytes are taken, and
                // separator bytes follow every layer, including the last.
                layer.RestoreCanvasState();
                d = ((IPdfWrapper)layer).Element as ContentStream;
                if (flag)
                    d.WriteObjectTree();
                d.GetBuffer().WriteTo(stream);
                stream.Write(wrapArray, 0, wrapArray.Length);
            }
        }

        private void AppendLayer(int index, PdfPageLayer layer)
        {
            if (layer == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("CAEcGw0JHTd+Gg8PBx8=", 16));

            // The index parameter is not used: the proxy always goes at the end of page.Contents,
            // matching List.Add appending at the end.
            PdfReferenceHolder proxy = new PdfReferenceHolder(layer);

            page.Contents.Add(proxy);
        }

        private void InsertLayer(int index, PdfPageLayer layer)
        {
            if (layer == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("CAEcGw0JHTd+BB4CGQ5e", 19));

            PdfReferenceHolder proxy = new PdfReferenceHolder(layer);

            page.Contents.Insert(index, proxy);
        }

        private void RemoveLayerSetting(PdfPageLayer layer)
        {
            if (layer == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("CAEcGw0JHTd+BB4CGQ5e", 5));

            // A new holder is built around the layer, and removal from page.Contents relies on
            // that holder matching the one added earlier.
            PdfReferenceHolder proxy = new PdfReferenceHolder(layer);

            page.Contents.Remove(proxy);
        }

        private void AppendLayerSetting(PdfPageWidget p)
        {
            if (p == null)
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 8));

            PdfArray list = page.Contents;
            PdfDocumentWriter2 t = p.CrossTable;
            IEnumerator ie = list.GetEnumerator();
            try
            {
                while (ie.MoveNext())
                {
                    PdfObject obj = (PdfObject)ie.Current;
                    try
                    {
                        // Each Contents entry is resolved through the page's cross table. An entry
                        // that is not a ContentStream raises PdfDocumentException, which the outer
                        // catch rethrows as a new PdfDocumentException.
                        ContentStream stream = t.ResolveReference(obj) as ContentStream;
                        if (stream == null)
                            throw new PdfDocumentException(PdfNamedAction.DecryptString("", 8));

                        try
                        {
                            stream.WriteObjectTree();
                        }
                        catch (Exception e)
                        {
                            // Any failure while writing the object tree becomes a
                            // PdfDocumentException, so it stops the loop instead of being
                            // swallowed.
                            throw new PdfDocumentException(e.Message);
                        }

                        byte b1 = 113, b2 = 10, b3 = 81;
                        // Only a page with exactly one content stream is changed. If its last or
                        // second-to-last byte equals b3, b1 and b2 are placed before it and b2 and
                        // b3 after it. Example: 10 bytes give 14, with the data at indexes 2
                        // through 11.
                        if (list.Count == 1)
                        {
                            byte[] data = stream.ToBytes();
                            if (data[data.Length - 2] == b3 || data[data.Length - 1] == b3)
                            {
                                byte[] newData = new byte[data.Length + 4];
                                newData[0] = b1;
                                newData[1] = b2;
                                data.CopyTo(newData, 2);
                                newData[newData.Length - 2] = b2;
                                newData[newData.Length - 1] = b3;
                                stream.SetBytes(newData);
                            }
                        }

                        PdfPageLayer layer = new PdfPageLayer(page, stream);
                        // Added to base.List directly rather than through Add, because the stream
                        // is already referenced in page.Contents and must not be appended again.
                        base.List.Add(layer);
                    }
                    catch (Exception s)
                    {
                        // Only PdfDocumentException propagates. Any other exception leaves this
                        // entry without a layer, and the loop moves on to the next one.
                        if (s is PdfDocumentException)
                            throw new PdfDocumentException(PdfNamedAction.DecryptString("CAEcGw0JHTd+BB4CGQ5e", 8));
                    }
                }
            }
            finally
            {
                // The enumerator is disposed even when an exception ends the loop early.
                IDisposable disposable = ie as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
        }
    }
}
