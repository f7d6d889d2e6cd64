using System;
using System.Drawing;
using System.Linq;

namespace LanvoDex.Graphics.Layer
{
    /// <summary>
    /// Represent an optional content group in a PDF.
    /// </summary>
    public class PdfLayer : IPdfVisibilityGroup, IPdfWrapper
    {
        #region Fields
        private PdfCrossTable crossTable;
        private PdfDictionary dictionary;
        private string name;
        private byte[] checksum;
        private PdfIntent intent;
        private string[] usage;
        private LayerOutlineRoot layers;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the layer name.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the layer.
        /// </summary>
        public PdfVisibility Visibility
        {
            get
            {
                return this.layers.GetVisibility(this);
            }
            set
            {
                this.layers.SetVisibility(this, value);
            }
        }
        #endregion

        #region Constructors

        internal PdfLayer(string name, LayerOutlineRoot layers, PdfCrossTable crossTable)
        {
            this.crossTable = crossTable;
            this.dictionary = new PdfDictionary();
            this.name = name;
            this.intent = PdfIntent.View;
            this.layers = layers;
            dictionary.AddChanging(new PrimitiveChangeHandler(dictionary_BeginSave));
        }

        internal PdfLayer(PdfDictionary dictionary, LayerOutlineRoot layers, PdfCrossTable crossTable)
        {
            this.crossTable = crossTable;
            this.dictionary = dictionary;

            SynchronizeFromPdfPrimitive();

            this.layers = layers;
            dictionary.AddChanging(new PrimitiveChangeHandler(dictionary_BeginSave));
        }

        #endregion

        #region Interfaces' Methods
#if LANVODEX_015_UNNAMED_COPIES // CreateGraphics: called by no file; its layer canvas 015 PdfContentLayer (on PdfFileWriter, PdfMatrix, LayerVisibilityGroup) and ResourceRegistry.ResolveName are not built: more than small mends
        /// <summary>
        /// Creates a graphics whose contents are tagged with the layer.
        /// </summary>
        /// <param name="g"></param>
        /// <returns></returns>
        public PdfCanvas CreateGraphics(PdfCanvas g)
        {
            PdfContentLayer layerCanvas = new PdfContentLayer(new RectangleF(new PointF(0, 0), g.Size), crossTable);
            layerCanvas.VisibilityGroup(this);
            ResourceRegistry resources = g.GetResources();
            PdfNameObject layerName = resources.ResolveName(layerCanvas);
            g.StreamWriter.BeginMarkupSequence(layerName);
            return layerCanvas.Canvas;
        }
#endif

        #endregion

        #region Event Handlers

        private void dictionary_BeginSave(object sender, ChangeEventArgs e)
        {
            //Synchronizes to the underlying PdfDictionary.
            SynchronizeToPdfPrimitive();
        }

        #endregion

        #region Interfaces
        IPdfPrimitive IPdfWrapper.Element
        {
            get
            {
                SynchronizeToPdfPrimitive();
                return dictionary;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Synchronizes to the underlying PdfDictionary.
        /// </summary>
        protected virtual void SynchronizeToPdfPrimitive()
        {
            dictionary.SetProperty("Type", new PdfNameObject("OCG"));
            SetLayerName(dictionary);
            SetLayerIntent(dictionary);
        }

        private void SetLayerName(PdfDictionary dictionary)
        {
            dictionary.SetProperty("Name", new PdfString(name));
        }

        private void SetLayerIntent(PdfDictionary dictionary)
        {
            PdfArray intentArray = new PdfArray();
            if ((intent & PdfIntent.View) == PdfIntent.View)
                intentArray.Add(new PdfNameObject("View"));
            if ((intent & PdfIntent.Design) == PdfIntent.Design)
                intentArray.Add(new PdfNameObject("Design"));
            dictionary.SetProperty("Intent", intentArray);
        }

        /// <summary>
        /// Synchronizes from the underlying PdfDictionary.
        /// </summary>
        protected virtual void SynchronizeFromPdfPrimitive()
        {
            SetName(dictionary);
            SetIntent(dictionary);
        }

        private void SetName(PdfDictionary dictionary)
        {
            PdfString nameObj = dictionary.GetProperty("Name") as PdfString;
            name = nameObj.GetText();
        }

        private void SetIntent(PdfDictionary dictionary)
        {
            PdfArray intentArray = null;
            if (dictionary.ContainsName("Intent"))
            {
                if (dictionary.GetProperty("Intent") is PdfNameObject)
                {
                    intentArray = new PdfArray();
                    intentArray.Add(dictionary.GetProperty("Intent"));
                }
                else if (dictionary.GetProperty("Intent") is PdfArray)
                {
                    intentArray = dictionary.GetProperty("Intent") as PdfArray;
                }
            }

            if (intentArray == null)
            {
                intent = PdfIntent.View;
                return;
            }

            foreach (PdfNameObject itemName in intentArray)
            {
                if ("View" == itemName.Encoded)
                    intent |= PdfIntent.View;
                if ("Design" == itemName.Encoded)
                    intent |= PdfIntent.Design;
            }
        }
        #endregion
    }
}
