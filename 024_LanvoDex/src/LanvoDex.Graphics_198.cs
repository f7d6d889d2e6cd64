using System.Collections.Generic;
using LanvoDex.General.Render.Decode.Jpeg;
using LanvoDex.Graphics;
using LanvoDex.General.Render;

    /// <summary>
    /// Container for decoded JPEG image rows
    /// </summary>
    internal class JpegScan : IJpegDecoder
    {
        #region Class Variables
        private List<spr198> _components;
        private Colorspace _colorspace;
        private int _index = -1;
        #endregion
        #region Constructors
        internal JpegScan(List<spr198> components, Colorspace colorspace)
		{
            _components = components;
            _colorspace = colorspace;
		}
        #endregion

         /// <summary>
        /// get Width
        /// </summary>
        public int Width
        {

            get
            {
                return _components[0].zez();
            }

        }

        /// <summary>
        /// Height accessor.
        /// </summary>
        public int Height
        {

            get
            {
                return _components.Count;
            }

        }


        /// <summary>
        /// Colorspace accessor.
        /// </summary>
        public Colorspace ColorSpace
        {

            get
            {
                return _colorspace;
            }

        }


        /// <summary>
        /// Bits Per Component accessor.
        /// </summary>
        public int Precision
        {

            get
            {
                return _components[0].zfa(0).abnn();
            }

        }





        /// <summary>
        ///  move the point of start fill bytes.
        /// </summary>
        public void Initialize()
        {
            _index = 0;
        }


        /// <summary>
        /// get the bytes in a line
        /// </summary>
        /// <returns>byte[] pic bytes</returns>
        public byte[] Data()
        {
            spr198 line = _components[_index];
            List<byte> datalist = new List<byte>();
            for (int i = 0; i < line.zez(); i++)
            {
                spr1366 picComponet = line.zfa(i);
                for (int j = 0; j < picComponet.abnn(); j++)
                {
                    datalist.Add((byte)(picComponet.abnm(j)));
                }
            }
            _index++;
            return datalist.ToArray();
        }

        /// <summary>
        /// Finishes reading; nothing to release.
        /// </summary>
        public void Finish()
        {

        }
    }
