using LanvoDex.General.Render;
using LanvoDex;

    /// <summary>
    /// Writes decoded page image data to a stream filter.
    /// </summary>
    internal class ImageStreamWriter : spr4384
    {
        #region Class Variables
        private StreamFilter _pngWriter;
        #endregion
        #region Constructors
        internal ImageStreamWriter(StreamFilter pngWriter)
        {
            _pngWriter = pngWriter;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the output stream of this writer.
        /// </summary>
        /// <value>Always null.</value>
        public System.IO.Stream OutputStream
        {
            get
            {
                return null;
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Writes the page information header.
        /// </summary>
        /// <param name="step">The page information.</param>
        public void WriteHeader(spr526 step)
        {
            _pngWriter.vep(step.arse());
            _pngWriter.vem(step.arsf());
            int bpc = 8;
            _pngWriter.vem((byte)bpc);
            _pngWriter.vep((byte)step.arsh());
            _pngWriter.vem(step.arsb());
        }

        /// <summary>
        /// Starts writing.
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// Writes a row of image data.
        /// </summary>
        /// <param name="isdH">The row data.</param>
        public void WriteData(byte[] isdH)
        {
            spr198 a = new spr198(isdH, _pngWriter.veo(), _pngWriter.ves(), _pngWriter.ver());
            _pngWriter.vem(a);

        }

        /// <summary>
        /// Method to finish decoding.
        /// </summary>
        public void EndDecoding()
        {
        }
        #endregion
    }
