using Spire.PdfViewer.SL.Graphics;

namespace Spire.PdfViewer.Font
{
	public class OutlineGlyph
	{
        private bool isComposite = false;
        private GlyphMatrix matrix;
        private WPFGraphicsPath outline;

		#region Public members
        public bool IsComposite
        {
            get
            {
                return isComposite;
            }
        }

        public GlyphMatrix Matrix
		{
			get
			{
				return matrix;
			}
		}

        public WPFGraphicsPath Outline
        {
            get
            {
                return outline;
            }
        }

        #endregion

		/// <summary>
		/// Initialises a new instance of the OutlineGlyph class.
		/// </summary>
        public OutlineGlyph(WPFGraphicsPath outline, GlyphMatrix matrix, bool isComposite)
        {
            this.outline = outline;
			this.matrix = matrix;
			this.isComposite = isComposite;
		}
	}

    public struct OutlineData
    {
        public byte[] m_byteData;

        /// <summary>
        /// Gets the outline from graphics path.
        /// </summary>
        /// <param name="graphicsPath">The graphics path.</param>
        /// <returns>OutlineData.</returns>
        public static OutlineData GetOutlineFromGraphicsPath(WPFGraphicsPath graphicsPath)
        {
            return new OutlineData() { GraphicPath = graphicsPath };
        }

        /// <summary>
        /// Gets the outline from byte data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>OutlineData.</returns>
        public static OutlineData GetOutlineFromByteData(byte[] data)
        {
            return new OutlineData() { ByteData = data };
        }
        /// <summary>
        /// Gets or sets the byte data.
        /// </summary>
        /// <value>The byte data.</value>
        public byte[] ByteData
        {
            get
            {
                return m_byteData;
            }
            set
            {
                m_byteData = value;
            }
        }

        public WPFGraphicsPath m_graphiPath;

        /// <summary>
        /// Gets or sets the graphic path.
        /// </summary>
        /// <value>The graphic path.</value>
        public WPFGraphicsPath GraphicPath
        {
            get
            {
                return m_graphiPath;
            }
            set
            {
                m_graphiPath = value;
            }
        }

    }

}
