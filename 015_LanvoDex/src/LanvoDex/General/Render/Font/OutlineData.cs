/*
 * Carries one glyph outline in one of two forms, raw bytes or a WPFGraphicsPath; each static
 * factory fills only its own form and leaves the other null.
 */
using LanvoDex.General.Render.Graphics;
using System.Windows;

namespace LanvoDex.General.Render.Font
{
    public struct OutlineData
    {
        private long charindex;
        private string[] cids;
        private byte currentchar;
        /// <summary>
        /// Because OutlineData is a struct, copying it copies these references, so copies share one
        /// array and one path object.
        /// </summary>
        public byte[] m_byteData;
        private string currnet;
        public WPFGraphicsPath m_graphiPath;

        public static OutlineData GetOutlineFromGraphicsPath(WPFGraphicsPath graphicsPath)
        {
            return new OutlineData { GraphicPath = graphicsPath };
        }


        public static OutlineData GetOutlineFromByteData(byte[] data)
        {
            return new OutlineData { ByteData = data };
        }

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
