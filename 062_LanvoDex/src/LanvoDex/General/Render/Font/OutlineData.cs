/*
 * Holds one glyph outline either as raw bytes or as a GraphicsPath; each factory method sets one
 * of the two and leaves the other null.
 */
namespace LanvoDex.General.Render.Font
{
    /// <summary>
    /// Being a struct, assignment copies the two references, not the byte array or path they point
    /// to.
    /// </summary>
    public struct OutlineData
    {
        public byte[] m_byteData;

        public System.Drawing.Drawing2D.GraphicsPath m_graphiPath;

        public static OutlineData GetOutlineFromGraphicsPath(System.Drawing.Drawing2D.GraphicsPath graphicsPath)
        {
            OutlineData outlinedata = new OutlineData();
            outlinedata.GraphicPath = graphicsPath;
            return outlinedata;
        }


        public static OutlineData GetOutlineFromByteData(byte[] data)
        {
            OutlineData outlinedata = new OutlineData();
            outlinedata.ByteData = data;
            return outlinedata;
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

  
        public System.Drawing.Drawing2D.GraphicsPath GraphicPath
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
