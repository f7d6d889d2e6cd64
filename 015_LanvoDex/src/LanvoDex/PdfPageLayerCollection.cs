using LanvoDex.Exceptions;
using System;
using System.IO;
using System.Text;

namespace LanvoDex
{
    /// <summary>
    /// This class may be removed in the future, please use LanvoDex.Graphics.Layer.PdfLayerCollection class instead.
    ///     Represents collection of layer of PDF document.
    /// </summary>
    [Obsolete("This class may be removed in the future, please use LanvoDex.Graphics.Layer.PdfLayerCollection class instead.")]
    public class PdfPageLayerCollection : PdfCollection
    {
        #region Fields
        private float resourceLayerId;
        private PdfPageBase layeredPage;
        internal bool hasHiddenLayers = false;
        private int addlayerIndex = 0;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates instance of <see cref="PdfPageLayerCollection"/> class. 
        /// </summary>
        /// <param name="page">Pdf page.</param>
        public PdfPageLayerCollection(PdfPageBase page)
        {
            //if page is null, throw ArgumentNullException
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }

            //store temporary the page and create associated layers
            layeredPage = page;
            PdfPageWidget widgetPage = page as PdfPageWidget;

            //if page is not a widget, there are no existing layers to load. Return immedeately
            if (widgetPage == null)
            {
                return;
            }

            //The page is a widget. Create existing layers first.
            AddExisting(widgetPage);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the <see cref="PdfPageLayer"/> with the specified index.
        /// </summary>
        public PdfPageLayer this[int index]
        {
            get { return List[index] as PdfPageLayer; }           
            set
            {
                //if value is null, throw ArgumentNullException
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                //if the value doens't belongs to this page, throw an exception
                if (value.Page != layeredPage)
                {
                    throw new ArgumentException("value");
                }

                PdfPageLayer oldLayer  = this[index];
                if (oldLayer != null)
                {
                    DeleteLayer(oldLayer);
                }

                List[index] = value;
                UpdateLayerContent(index, value);
            }

        }
        #endregion


        #region Interface implementation

        /// <summary>
        /// Adds new layer
        /// </summary>
        /// <returns></returns>
        public PdfPageLayer Add()
        {
            //Creates new layer
            PdfPageLayer layer = new PdfPageLayer(layeredPage);
            layer.Name = string.Empty;
            Add(layer);
            return layer;
        }


        /// <summary>
        /// Adds new layer
        /// </summary>
        /// <returns></returns>
        public PdfPageLayer Add(string name, bool isVisible)
        {
            //use empty string as a layer id
            return Add(name, "", isVisible);
        }


        /// <summary>
        /// Adds new layer
        /// </summary>
        /// <returns></returns>
        public PdfPageLayer Add(string name)
        {
            //use empty string as a layer id
            return Add(name, "", true);
        }


        /// <summary>
        /// Adds new layer
        /// </summary>
        /// <returns></returns>
        public PdfPageLayer Add(string name, string layerId, bool isVisible)
        {
            //if layer id is empty -> try to take it from the document
            if (layeredPage.Document is EditablePdfDocument)
            {
                if (layerId == null || layerId == "")
                {
                    PageResources lookup = ((EditablePdfDocument)layeredPage.Document).GetObjectLookup();
                    string existingId = lookup.GetLayerId(name);
                    if (existingId != "")
                    {
                        layerId = existingId;
                    }
                }
            }

            //still empty -> create our own id
            if (layerId == null || layerId == "")
            {
                layerId = "ID" + name.Replace("ID", "");
            }

            //Creates new layer
            PdfPageLayer addLayer = new PdfPageLayer(layeredPage);
            addLayer.Name = name;
            addLayer.Visible = isVisible;
            addLayer.LayerId = layerId;

            //Add the layer to layer collection and resources list
            Add(addLayer);
            OCCollection(addLayer);

            return addLayer;
        }

        /// <summary>
        /// Delete the old layer.
        /// </summary>
        /// <param name="layerName"> Old layer's name to be deleted.</param>
        /// <returns>The result message.</returns>
        public string DeleteOldLayer(string layerName)
        {
            return DeleteOldLayer(layerName, true, true);
        }

        /// <summary>
        /// delete the old layer.
        /// </summary>
        /// <param name="layerName">old layer's name to be deleted </param>
        /// <param name="isDelAllContent">the bool of isDelAllContent</param>
        /// <param name="delLayerDocProperties">the bool of delLayerDocProperties</param>
        /// <returns>The result message.</returns>
        public string DeleteOldLayer(string layerName, bool isDelAllContent, bool delLayerDocProperties)
        {           
            bool isLayer = true;
            if (layeredPage.Document is PdfNewDocument)
            {
                PageResources ocProperties = ((PdfNewDocument)layeredPage.Document).DocOCProperties;
                if (ocProperties != null && !string.IsNullOrEmpty(layerName))
                {
                    //Remove layers from the document properties.
                    ocProperties.RemoveLayer(layerName);
                }
            }
            else
            {
                string layerID = "";
                PageResources lookup = ((EditablePdfDocument)layeredPage.Document).GetObjectLookup();
                OptionalContentLayer layer = lookup.GetLayer(layerName);
                if (layer == null)
                {
                    return layerName + " is not a layer";
                }

                layerID = layer.Name();
                if (layerID == "")
                {
                    layerID = layeredPage.GetResources().FindNameOf(new IndirectObjectEntry((IProvider2)layer));
                }
                if (layerID == "")
                {
                    layerID = layeredPage.GetResources().FindKeyOf(layerName);
                    isLayer = false;
                }

                foreach (PdfPageLayer pageLayer in List)
                {
                    pageLayer.LoadRecords();
                }

                DeleteLayerContents(layerID, isDelAllContent);

                for (int i = List.Count - 1; i >= 0; i--)
                {
                    PdfPageLayer tlayer = this[i];
                    if (tlayer.HasRecords())
                    {
                        RemoveAt(i);
                    }
                }

                //Delete the layerId from the page resources.
                if (!ContainsLayerNamed(layerName))
                {
                    layeredPage.GetResources().UnregisterName(layerID);
                }

                if (delLayerDocProperties && isLayer)
                {
                    lookup.RemoveLayer(layerName);
                }
                else
                {
                    lookup.RemoveLayerKeepProperties(layerName);
                }
            }
            
            return "The layer has been deleted successfully";
        }

        /// <summary>
        /// Delete the old layer's contents which ocgs is the same as the ocgId setted.
        /// </summary>
        /// <param name="ocgId"></param>
        /// <param name="isDelAllContent"></param>
        private void DeleteLayerContents(string ocgId, bool isDelAllContent)
        {
            bool isOCGBegin = false;
            int depth = 0;
            int ocgDepth = 0;
            for (int j = 0; j < Count; j++)
            {
                PdfPageLayer pageLayer = this[j];
                if (pageLayer.recordingEnabled || pageLayer.Records == null)
                {
                    continue;
                }

                OperatorCollection recordCollection = new OperatorCollection();
                foreach (ContentOperator record in pageLayer.Records)
                {
                    string operatorName = record.OperatorName();
                    string[] operands = record.Operands();
                    record.State();
                    switch (operatorName.Trim())
                    {
                        case "BDC":
                        case "BMC":
                            depth++;
                            if (!isOCGBegin && operands.Length > 1)
                            {
                                string cmd = operands[1].TrimStart(new char[] { '/' });
                                if (ocgId.Equals(cmd, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    isOCGBegin = true;
                                    ocgDepth = depth;
                                }
                            }
                            if (!isOCGBegin)
                            {
                                recordCollection.Add(record);
                            }
                            break;
                        case "EMC":
                            if (isOCGBegin && depth == ocgDepth)
                            {
                                isOCGBegin = false;
                                ocgDepth = -1;
                            }
                            else if (!isOCGBegin)
                            {
                                recordCollection.Add(record);
                            }
                            depth--;
                            break;
                        case "q":
                        case "Q":
                        case "W":
                        case "n":
                        case "CS":
                        case "SC":
                        case "SCN":
                        case "G":
                        case "g":
                        case "k":
                        case "K":
                        case "cs":
                        case "c":
                        case "cm":
                        case "co":
                        case "BI":
                        case "ID":
                        case "EI":
                        case "Td":
                        case "TD":
                        case "rg":
                        case "RG":
                        case "TJ":
                        case "l":
                        case "br":
                            if (!isOCGBegin)
                            {
                                recordCollection.Add(record);
                            }
                            break;
                        default:
                            if (!isOCGBegin || !isDelAllContent)
                            {
                                recordCollection.Add(record);
                            }
                            break;
                    }
                }

                if (pageLayer.Records.GetCount() != recordCollection.GetCount())
                {
                    pageLayer.Records = recordCollection;
                }
            }
        }

        /// <summary>
        /// Determines whether a recorded layer with the specified name exists.
        /// </summary>
        /// <param name="layerName"></param>
        /// <returns></returns>
        internal bool ContainsLayerNamed(string layerName)
        {
            foreach (PdfPageLayer layer in List)
            {
                if (!layer.recordingEnabled)
                {
                    continue;
                }
                if (layerName.Equals(layer.Name, StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds <paramref name="layer"/> layer to collection.
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <returns>Array index of the added layer.</returns>
        public int Add(PdfPageLayer layer)
        {
            //if layer is null, throw ArgumentNullException
            if (layer == null)
            {
                throw new ArgumentNullException("layer");
            }

            //if the layer doens't belongs to this page, throw an exception
            if (layer.Page != layeredPage)
            {
                throw new ArgumentException("layer");
            }

            //add the layer
            int index = List.Add(layer);

            //update contents
            AddLayerContent(index, layer);

            return index;
        }

        private void OCCollection(PdfPageLayer layer)
        {
            if (layeredPage is PdfNewPage && layeredPage.Document is PdfNewDocument)
            {
                PdfNewPage pdfPage = layeredPage as PdfNewPage;
                PdfObjectDictionary ocProperties = new PdfObjectDictionary();
                IEnabledState ocContent = CreateOCContent(layer);
                ocProperties.SetProperty("Layer", ocContent);
                ocProperties.SetProperty("Name", CreateOCMC(layer));
                pdfPage.Document.Catalog.PutEntry("Names", ocProperties);
                return;
            }

            PageResources lookup = ((EditablePdfDocument)layeredPage.Document).GetObjectLookup();
            if (!lookup.ContainsLayerId(layer.LayerId))
            {
                lookup.CreateLayer(layer.Name, layer.LayerId, layer.Visible, layer.Page);
                return;
            }

            if (layeredPage is PdfNewPage)
            {
                OptionalContentLayer ocLayer = lookup.GetLayerById(layer.LayerId);
                layeredPage.GetResources().RegisterReference(layer.LayerId, new IndirectObjectEntry((IProvider2)ocLayer));
            }
        }

        /// <summary>
        /// Inserts <paramref name="layer"/> layer to collection at <paramref name="index"/> position.
        /// </summary>
        /// <param name="index">A <paramref name="layer"/> should be inserted.</param>
        /// <param name="layer">The layer.</param>
        public void Insert(int index, PdfPageLayer layer)
        {
            //if index is less then 0, throw ArgumentOutOfRangeException
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", "Value cannot be less then 0");
            }

            //if layer is null, throw ArgumentNullException
            if (layer == null)
            {
                throw new ArgumentNullException("layer");
            }

            //if the value doens't belongs to this page, throw an exception
            if (layer.Page != layeredPage)
            {
                throw new ArgumentException("layer");
            }

            //insert to base array
            List.Insert(index, layer);
            UpdateLayerContent(index, layer);
        }

        /// <summary>
        /// CreateOCContent.
        /// </summary>
        /// <param name="layer">The layer</param>
        /// <returns>Result</returns>
        private IEnabledState CreateOCContent(PdfPageLayer layer)
        {
            PdfNewPage pdfPage = layeredPage as PdfNewPage;
            PdfNewDocument pdfDoc = pdfPage.Document as PdfNewDocument;
            PdfObjectDictionary ocg = new PdfObjectDictionary();
            ocg.SetProperty("Name", new PdfString(layer.Name));
            ocg.SetProperty("Type", new PdfName("OCG"));
            ocg.SetProperty("LayerId", new PdfName(layer.LayerId));
            ocg.SetProperty("Visible", new PdfActionState(layer.Visible));
            IndirectObjectEntry reference = new IndirectObjectEntry((IEnabledState)ocg);
            pdfDoc.layerArray.Insert(pdfDoc.layerArrayIndex, reference);

            if (hasHiddenLayers)
            {
                layer.isLocked = true;
                pdfDoc.hiddenGroupArray.Insert(pdfDoc.hiddenGroupCount, reference);
                if (pdfDoc.hiddenGroupCount != 0)
                {
                    pdfDoc.orderArray.RemoveAt(pdfDoc.orderArrayIndex - 1);
                    pdfDoc.orderArrayIndex--;
                }
                pdfDoc.orderArray.Insert(pdfDoc.orderArrayIndex, pdfDoc.hiddenGroupArray);
                pdfDoc.hiddenGroupCount++;
                pdfDoc.orderArrayIndex++;
                CreateParameter();
            }
            else
            {
                layer.isLocked = false;
                if (pdfDoc.hiddenGroupCount > 0)
                {
                    int contentCount = layeredPage.Contents.ItemCount();
                    layeredPage.Contents.RemoveAt(addlayerIndex - 1);
                    PdfStream layerStream = new PdfStream();
                    byte[] data = Encoding.ASCII.GetBytes("BDC");
                    layerStream.WriteBytes(data);
                    data = null;
                    layeredPage.Contents.Insert(contentCount - 2, new IndirectObjectEntry((IEnabledState)layerStream));
                }
                pdfDoc.hiddenGroupCount = 0;
                pdfDoc.hiddenGroupArray = new PdfArray2();
                pdfDoc.orderArray.Insert(pdfDoc.orderArrayIndex, reference);
                pdfDoc.orderArrayIndex++;
                CreateParameter();
                addlayerIndex = layeredPage.Contents.ItemCount();
            }

            if (layer.Visible)
            {
                pdfDoc.onArray.Insert(pdfDoc.onArrayIndex, reference);
                pdfDoc.onArrayIndex++;
            }
            else
            {
                pdfDoc.offArray.Insert(pdfDoc.offArrayIndex, reference);
                pdfDoc.offArrayIndex++;
            }
            pdfDoc.layerArrayIndex++;

            ResourceRegistry layerResource = pdfPage.GetResources();
            layerResource.RegisterReference(layer.LayerId, reference);

            return pdfDoc.layerArray;
        }

        /// <summary>
        /// Creates the parameter.
        /// </summary>
        private void CreateParameter()
        {
            PdfStream layerIdStream = new PdfStream();
            byte[] data = Encoding.ASCII.GetBytes("BDC");
            layerIdStream.WriteBytes(data);
            data = null;
            layeredPage.Contents.Add(new IndirectObjectEntry((IEnabledState)layerIdStream));
        }


        /// <summary>
        /// Creates the ocmc.
        /// </summary>
        /// <param name="layer">The layer</param>
        /// <returns>The created dictionary</returns>
        private IEnabledState CreateOCMC(PdfPageLayer layer)
        {
            PdfNewPage pdfPage = layeredPage as PdfNewPage;
            PdfNewDocument pdfDoc = pdfPage.Document as PdfNewDocument;
            PdfObjectDictionary oc = new PdfObjectDictionary();
            oc.SetProperty("Type", new PdfString("OCMC"));
            oc.SetProperty("OCGs", pdfDoc.orderArray);
            oc.SetProperty("P", pdfDoc.onArray);
            oc.SetProperty("VE", pdfDoc.offArray);
            return oc;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Removes the specified layer.
        /// </summary>
        /// <param name="layer">The layer.</param>
        public void Remove(PdfPageLayer layer)
        {
            //if the layer is null, throw ArgumentNullException
            if (layer == null)
            {
                throw new ArgumentNullException("layer");
            }

            //remove layer form collection
            List.Remove(layer);

            //update content
            DeleteLayer(layer);
        }

        /// <summary>
        /// Removes the specified layer at the <paramref name="index"/> position.
        /// </summary>
        /// <param name="index">The layer index</param>
        public void RemoveAt(int index)
        {
            //if index is less then 0, throw an exception
            if (index < 0 || index > List.Count - 1)
            {
                throw new ArgumentOutOfRangeException("index", "Value must be greater then 0 and less then collection size");
            }

            PdfPageLayer layer = this[index];
            List.RemoveAt(index);
            if (layer != null)
            {
                DeleteLayer(layer);
            }
        }

        /// <summary>
        /// Determines whether collection contains <paramref name="layer"/> layer.
        /// </summary>
        /// <param name="layer"></param>
        /// <returns></returns>
        public bool Contains(PdfPageLayer layer)
        {
            if (layer == null)
            {
                throw new ArgumentNullException("layer");
            }
            bool result = List.Contains(layer);
            return result;
        }

        /// <summary>
        /// Returns index of <paramref name="layer"/>.
        /// </summary>
        /// <param name="layer"></param>
        /// <returns></returns>
        public int IndexOf(PdfPageLayer layer)
        {
            //if layer is null, throw ArgumentNullException
            if (layer == null)
            {
                throw new ArgumentNullException("layer");
            }

            int result = List.IndexOf(layer);
            return result;
        }

        /// <summary>
        /// Clears collection.
        /// </summary>
        public void Clear()
        {
            int count = List.Count;
            for (int i = 0; i < count; i++)
            {
                PdfPageLayer layer = this[i];
                DeleteLayer(layer);
            }
            List.Clear();
        }
        #endregion

        #region Writing
        /// <summary>
        /// Writes layer contents to the stream
        /// </summary>
        internal void WriteContents(Stream stream)
        {
            bool isWidget = layeredPage is PdfPageWidget;

            //separator written after each layer
            byte[] order = PdfString.EncodeString("/");

            //iterate layers
            for (int i = 0; i < Count; i++)
            {
                //get layer
                PdfPageLayer layer = this[i];

                layer.RestoreCanvasState();

                PdfStream stream2 = ((IProvider2)layer).Content() as PdfStream;

                if (isWidget)
                {
                    stream2.WriteReferencedObjects();
                }

                //write layer records
                stream2.Buffer().WriteTo(stream);

                //write separator
                stream.Write(order, 0, order.Length);
            }
        }
        #endregion

        #region Utils
        private void AddLayerContent(int index, PdfPageLayer layer)
        {
            if (layer == null)
            {
                throw new ArgumentNullException("layer");
            }

            IndirectObjectEntry referenceHolder = new IndirectObjectEntry((IProvider2)layer);
            layeredPage.Contents.Add(referenceHolder);
        }

        private void UpdateLayerContent(int index, PdfPageLayer layer)
        {
            if (layer == null)
            {
                throw new ArgumentNullException("layer");
            }

            IndirectObjectEntry referenceHolder = new IndirectObjectEntry((IProvider2)layer);
            layeredPage.Contents.Insert(index, referenceHolder);
        }

        private void DeleteLayer(PdfPageLayer layer)
        {
            if (layer == null)
            {
                throw new ArgumentNullException("layer");
            }

            //update contents collection
            IndirectObjectEntry referenceHolder = new IndirectObjectEntry((IProvider2)layer);
            layeredPage.Contents.Remove(referenceHolder);

            //delete old records from layer
            if (!string.IsNullOrEmpty(layer.Name))
            {
                DeleteOldLayer(layer.Name, true, true);
            }
        }

        /// <summary>
        /// Finds layer and content stream and creates all necessary associations.
        /// </summary>
        /// <remarks>This method is called only for loaded pages.</remarks>
        private void AddExisting(PdfPageWidget page)
        {
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }

            //grab content
            PdfArray2 content = layeredPage.Contents;
            PdfFileWriter crossTable = page.CrossTable;

            //number of content streams read so far
            int count = 0;

            foreach (IEnabledState item in content)
            {
                count++;
                try
                {
                    PdfStream stream = crossTable.WriteObject(item) as PdfStream;
                    if (stream == null)
                    {
                        throw new PdfDocumentException("Invalid page content.");
                    }

                    try
                    {
                        stream.WriteReferencedObjects();
                    }
                    catch (Exception)
                    {
                    }

                    byte saveState = (byte)'q';
                    byte newLine = (byte)'\n';
                    byte restoreState = (byte)'Q';

                    if (content.ItemCount() > 0)
                    {
                        //first stream saves the graphics state
                        if (count == 1)
                        {
                            byte[] data = stream.Bytes();
                            byte[] newData = new byte[data.Length + 2];
                            newData[0] = saveState;
                            newData[1] = newLine;
                            data.CopyTo(newData, 2);
                            stream.Bytes(newData);
                        }

                        //last stream restores the graphics state
                        if (count == content.ItemCount())
                        {
                            byte[] data = stream.Bytes();
                            byte[] newData = new byte[data.Length + 2];
                            data.CopyTo(newData, 0);
                            newData[newData.Length - 2] = newLine;
                            newData[newData.Length - 1] = restoreState;
                            stream.Bytes(newData);
                        }
                    }

                    PdfPageLayer layer = new PdfPageLayer(page, stream);
                    layer.recordingEnabled = false;
                    List.Add(layer);
                }
                catch (Exception ex)
                {
                    if (ex is PdfDocumentException)
                    {
                        throw new PdfDocumentException("Invalid page content.");
                    }
                }
            }
        }
        #endregion
    }
}
