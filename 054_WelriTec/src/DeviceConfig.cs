/*
 * Keeps two 16-bit page dimensions inside a pair of WordSprm buffers, each value stored in bytes 1
 * and 2 with byte 0 left untouched. Both constructors start at Width 1000 and Height 720 by going
 * through the setters.
 */
using System;

[CLSCompliant(false)]
internal class DeviceConfig
{
    #region Constants
    const ushort DEF_PAGE_WIDTH = (ushort) 1000;
    const ushort DEF_PAGE_HEIGHT = (ushort) 720;
    #endregion

    #region Fields
    private WordSprm m_pageWidth;
    private WordSprm m_pageHeight;

    #endregion

    #region Internals
    internal DeviceConfig(WordSprm widthMod, WordSprm heightMod)
    {
        m_pageWidth = widthMod;
        m_pageHeight = heightMod;

        Width = DEF_PAGE_WIDTH;
        Height = DEF_PAGE_HEIGHT;
    }

    /// <summary>
    /// Initializes a new instance of the DeviceConfig class from default values.
    /// </summary>
    internal DeviceConfig()
    {
        // Each buffer is three zero bytes, which gives the setters room at offsets 1 and 2.
        m_pageWidth = new WordSprm(61955);
        m_pageWidth.WriteBytes(new byte[3]);
        m_pageHeight = new WordSprm(61956);
        m_pageHeight.WriteBytes(new byte[3]);

        Width = DEF_PAGE_WIDTH;
        Height = DEF_PAGE_HEIGHT;
    }

    internal UInt16 Height
    {
        get
        {
            return BitConverter.ToUInt16(m_pageWidth.ReadBytes(), 1);
        }
        set
        {
            // The value only persists if ReadBytes returns the stored array. GetBytes and the
            // getter's ToUInt16 use the same byte order, so a value reads back unchanged from the
            // buffer it was written to.
            byte[] bytes = BitConverter.GetBytes(value);
            m_pageHeight.ReadBytes()[1] = bytes[0];
            m_pageHeight.ReadBytes()[2] = bytes[1];
        }
    }

    internal UInt16 Width
    {
        get
        {
            return BitConverter.ToUInt16(m_pageHeight.ReadBytes(), 1);
        }
        set
        {
            byte[] bytes = BitConverter.GetBytes(value);
            m_pageWidth.ReadBytes()[1] = bytes[0];
            m_pageWidth.ReadBytes()[2] = bytes[1];
        }
    }
    #endregion
}
