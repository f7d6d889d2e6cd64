using System;

namespace LanvoDex
{
    [Obsolete("This class may be removed in the future, please use LanvoDex.Graphics.Layer.PdfLayer class instead.")]
    public class PageLayerDefine
    {
        private string layerId;
        private string layerName;
        private bool layerActualState = true;


        /// <summary>
        /// Initializes a new instance of the<see cref="LanvoDex.PageLayerDefine"/> class.
        /// </summary>
        /// <param name="layerId">The layer id.</param>
        /// <param name="layerName">Name of the layer.</param>
        /// <param name="displayed">if set to <c>true</c> [displayed].</param>
        public PageLayerDefine(string layerId, string layerName, bool displayed)
        {
            this.layerId = layerId;
            this.layerName = layerName;
            layerActualState = displayed;
        }

        /// <summary>
        /// Gets the layer id.
        /// </summary>
        /// <value>The layer id.</value>
        public string LayerId
        {
            get
            {
                return layerId;
            }
        }

        /// <summary>
        /// Gets the name of the layer.
        /// </summary>
        /// <value>The name of the layer.</value>
        public string LayerName
        {
            get
            {
                return layerName;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="LanvoDex.PageLayerDefine"/> is displayed.
        /// </summary>
        /// <value><c>true</c> if displayed; otherwise, <c>false</c>.</value>
        public bool Displayed
        {
            get
            {
                return layerActualState;
            }
            set
            {
                layerActualState = value;
            }

        }
    }
}
