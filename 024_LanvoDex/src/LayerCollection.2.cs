using System;
using System.Collections.Generic;

    /// <summary>
    /// Control contents of the layers added to PDF document.
    /// </summary>
	internal class LayerCollection : IDestination
    {
		#region Fields
        public PdfArray Handles;
        /// <summary>
        /// List to store all layers.
        /// </summary>
        public List<Layer> Layers = new List<Layer>();

		#endregion

        #region Constructors
        /// <summary>
        /// Initialize a new instance of LayerCollection class.
        /// </summary>
        /// <param name="dictionary">Array of references to the layer dictionaries.</param>
        public LayerCollection(PdfArray dictionary)
        {
            Handles = dictionary;
            if (dictionary != null)
            {
                foreach (PdfReference item in dictionary)
                {
                    Layers.Add(new Layer(item.Target() as PdfDictionary, false));
                }
            }
        }
        #endregion

        /// <summary>
        /// Adds a new layer to the document.
        /// </summary>
        public PdfObject AddLayer(string title, string name, bool isVisible)
        {
            if (!ContainsName(name))
            {
                Layer newLayer = new Layer(title, name, isVisible);
                PdfObject section = new PdfReference(newLayer);
                this.Handles.Add(section);
                this.Layers.Add(newLayer);
                return section;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Remove a layer from the document.
        /// </summary>
        public PdfObject RemoveLayer(string title)
        {
            PdfObject section = null;
            Layer layer = this.FindByTitle(title);
            if (layer != null)
            {
                section = new PdfReference(layer);
                this.Handles.__n6b86b273ff34fce19d6b804e(section);
                this.Layers.Remove(layer);
            }
            return section;
        }
        #region LayerCollection Members
        [System.Runtime.CompilerServices.SpecialName]
        public PdfObject GetHandles()
        {
            return this.Handles;
        }
        /// <summary>
        /// Checks whether contain the specified name.
        /// </summary>
        /// <param name="name">The name that contain in the collection.</param>
        /// <returns>True if contain, otherwise false.</returns>
        public bool ContainsName(string name)
        {
            bool flag = false;
            foreach (Layer layer in this.Layers)
            {
                // case insensitive string comparison
                if (layer.aktx().Equals(name, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    flag = true;
                    break;
                }
            }
            return flag;
        }
        /// <summary>
        /// Gets all layers from the document.
        /// </summary>
        /// <returns>The list of layers.</returns>
        public List<LanvoDex.PageLayerDefine> GetLayerDefines()
        {
            List<LanvoDex.PageLayerDefine> lsResult = new List<LanvoDex.PageLayerDefine>();
            if (this.Layers != null)
            {
                foreach (Layer layer in this.Layers)
                {
                    lsResult.Add(new LanvoDex.PageLayerDefine(layer.aktx(), layer.aktv(), true));
                }
            }
            return lsResult;
        }
        /// <summary>
        /// Get a layer's name by its title.
        /// </summary>
        public string GetNameByTitle(string title)
        {
            string name = "";
            foreach (Layer layer in this.Layers)
            {
                if (layer.aktv().Equals(title, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    name = layer.aktx();
                    break;
                }
            }
            return name;
        }
        /// <summary>
        /// Get a layer by its name.
        /// </summary>
        public Layer FindLayer(string name)
        {
           Layer layer = null;
            foreach (Layer item in this.Layers)
            {
                if (item.aktx().Equals(name, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    layer = item;
                    break;
                }
            }
            return layer;
         }
        /// <summary>
        /// Get a layer from the layers by its title.
        /// </summary>
        public Layer FindByTitle(string title)
        {
            Layer layer = null;
            foreach (Layer item in this.Layers)
            {
                if (item.aktv().Equals(title, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    layer = item;
                    break;
                }
            }
            return layer;
        }
        #endregion
    }
