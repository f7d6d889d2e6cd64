using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LanvoDex.Actions;

namespace LanvoDex.Graphics.Layer
{
    /// <summary>
    /// Represents a collection of Optional Content Groups (layers) in a document.
    /// </summary>
    /// <remarks>
    /// PDF documents can contain several layers of content.
    /// Layers are also known as Optional Content Groups.
    /// </remarks>
    public class PdfLayerCollection : IPdfWrapper
    {
        #region Fields

        private PdfCrossTable crossTable;
        private int[] markStart;
        private PdfDocumentBase documentBase;
        private PdfDictionary dictionary;
        private Int64[] layers;
        private List<PdfLayer> layerCol;
        private Int64 layerOROff;
        private byte[] layerOro;
        private byte layerVisible;
        private LayerOutlineRoot m_outline;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the <see cref="PdfLayer"/> with the specified index.
        /// </summary>
        public PdfLayer this[int index]
        {
            get
            {
                return layerCol[index];
            }
        }


        /// <summary>
        /// Gets the <see cref="PdfLayer"/> with the specified name.
        /// </summary>
        public PdfLayer this[string name]
        {
            get
            {
                List<PdfLayer> layers = GetLayerByName(name);
                if (layers != null)
                    return layers[0];
                return null;
            }
        }


        /// <summary>
        /// Gets the number of items contained in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return this.layerCol.Count;
            }
        }

        #endregion

        #region Constructor

        internal PdfLayerCollection(PdfDocumentBase doc, PdfCrossTable crossTable)
        {
            byte num = 0;
            this.crossTable = crossTable;
            this.documentBase = doc;
            this.dictionary = new PdfDictionary();
            this.layerCol = new List<PdfLayer>();
            this.m_outline = new LayerOutlineRoot(PdfNamedAction.ToPdfKey(0, num), this.crossTable);
            this.dictionary.AddChanging(new PrimitiveChangeHandler(OnMembersCleared));
        }

        internal PdfLayerCollection(PdfDictionary member, PdfDocumentBase doc, PdfCrossTable crossTable)
        {
            this.crossTable = crossTable;
            this.documentBase = doc;
            this.dictionary = member;
            SynchronizeFromPdfPrimitive();
            this.dictionary.AddChanging(new PrimitiveChangeHandler(OnMembersCleared));
        }
        #endregion


        #region methods
        /// <summary>
        /// Creates the layer tree hierarchical structure.
        /// </summary>
        /// <returns></returns>
        public PdfLayerOutline NewOutline()
        {
            return this.m_outline.GetOutline();
        }

        /// <summary>
        /// Add a new layer.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="state"></param>
        /// <returns>A new <see cref="PdfLayer"/> instance.</returns>
        public PdfLayer AddLayer(string name, PdfVisibility state = PdfVisibility.On)
        {
            PdfLayer layer = new PdfLayer(name, this.m_outline, this.crossTable);
            this.layerCol.Add(layer);
            this.m_outline.AddLayer(layer, state);
            return layer;
        }

#if LANVODEX_015_UNNAMED_COPIES // RemoveLayer(layer|name, withContent): called by no file; the content remover it calls (PageLayerLinker = 015 LayerResourceExtractor) stands on the 015 writer family (ContentStreamWriter3, PdfResourceType, PdfFileWriter forms), not built: more than small mends
        /// <summary>
        /// Removes the specified layer.
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <param name="withContent"> if <c>true</c> it will remove all content.</param>
        /// <returns>True if the layer was successfully removed; false if the layer was not found.</returns>
        public bool RemoveLayer(PdfLayer layer, bool withContent = true)
        {
            if (this.layerCol.Remove(layer))
            {
                if (withContent)
                {
                    foreach (PdfPageBase page in this.documentBase.Pages)
                        PageLayerLinker.ExtractLayerResources(layer, page, this.crossTable);
                }
                this.m_outline.AddLayer(layer);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes a layer with specified name.
        /// </summary>
        /// <param name="name">Name of the layer.</param>
        /// <param name="withContent"> if <c>true</c> it will remove all content.</param>
        /// <returns>True if the layer was successfully removed; false if the layer was not found.</returns>
        public bool RemoveLayer(string name, bool withContent = true)
        {
            List<PdfLayer> layers = GetLayerByName(name);
            if (layers != null)
            {
                foreach (PdfLayer layer in layers)
                    RemoveLayer(layer, withContent);
                return true;
            }
            return false;
        }
#endif

        /// <summary>
        /// Collects the layers that have the required name.
        /// </summary>
        /// <param name="name"></param>
        private List<PdfLayer> GetLayerByName(string name)
        {
            List<PdfLayer> containerLayers = new List<PdfLayer>();
            for (int i = 0; i < layerCol.Count; i++)
            {
                if (name == layerCol[i].Name)
                {
                    containerLayers.Add(layerCol[i]);
                }

            }
            if (containerLayers.Count > 0)
                return containerLayers;
            return null;
        }

        /// <summary>
        /// Called when the underlying dictionary changes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ChangeEventArgs"/> instance
        /// containing the event data.</param>
        private void OnMembersCleared(object sender, ChangeEventArgs e)
        {
            SynchronizeToPdfPrimitive();
        }


        /// <summary>
        /// Gets an enumerator that can iterate through the collection.
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            return this.layerCol.GetEnumerator();
        }

        #endregion

        #region IPdfWrapper Members

        IPdfPrimitive IPdfWrapper.Element
        {
            get
            {
                SynchronizeToPdfPrimitive();
                return this.dictionary;
            }
        }

        /// <summary>
        /// Forces the <see cref="PdfLayerCollection"/> to save all of its child objects to appropriate properties.
        /// </summary>
        protected virtual void SynchronizeToPdfPrimitive()
        {
            //Sets OCProperties value.
            SetOCProperties(this.dictionary);
            //Sets array of indirect reference to all the layers in the document..
            SetLayerArray(this.dictionary);
        }

        private void SetOCProperties(PdfDictionary dictionary)
        {
            byte num = 4;
            dictionary.SetProperty(PdfNamedAction.ToPdfKey(0, num), ((IPdfWrapper)this.m_outline).Element);
        }

        private void SetLayerArray(PdfDictionary dictionary)
        {
            byte num = 17;
            PdfArray pdfArray = new PdfArray();
            foreach (PdfLayer layer in layerCol)
            {
                PdfLayerReference element = new PdfLayerReference(((IPdfWrapper)layer).Element);
                pdfArray.Add(element);
            }
            dictionary.SetProperty(PdfNamedAction.ToPdfKey(0, num), pdfArray);
        }

        /// <summary>
        /// Forces the <see cref="PdfLayerCollection"/> to update all child objects
        /// from the underlying dictionary.
        /// </summary>
        protected virtual void SynchronizeFromPdfPrimitive()
        {
            OCFromPdfPrimitive(this.dictionary);
            ArrayFromPdfPrimitive(this.dictionary);
        }

        private void OCFromPdfPrimitive(PdfDictionary dictionary)
        {
            byte num = 3;
            this.m_outline = new LayerOutlineRoot(dictionary.GetProperty(PdfNamedAction.ToPdfKey(0, num)) as PdfDictionary, this.crossTable);
        }

        private void ArrayFromPdfPrimitive(PdfDictionary dictionary)
        {
            if (this.layerCol == null)
                this.layerCol = new List<PdfLayer>();
            else
                this.layerCol.Clear();

            byte num = 16;
            PdfArray array = dictionary.GetProperty(PdfNamedAction.ToPdfKey(0, num)) as PdfArray;
            foreach (IPdfPrimitive pdf in array)
            {
                if (pdf is PdfReferenceHolder)
                {
                    //Create new PdfLayers
                    PdfLayer layer = new PdfLayer(this.crossTable.WriteObject(pdf) as PdfDictionary, this.m_outline, this.crossTable);
                    this.layerCol.Add(layer);
                }
                if (pdf is PdfLayerReference)
                {
                    PdfLayer layer = new PdfLayer((pdf as PdfLayerReference).GetOrCreateObject() as PdfDictionary, this.m_outline, this.crossTable);
                    this.layerCol.Add(layer);
                }
            }
        }
        
        #endregion
        }
}
