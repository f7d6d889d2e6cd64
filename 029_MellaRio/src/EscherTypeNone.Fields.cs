using System.Drawing;
using System.IO;

// The fields of the metafile blip record EscherTypeNone, which its methods read and write but the file does not declare
// (its twin MsoBlipRecord keeps the same state under other names).
internal partial class EscherTypeNone
{
    private byte[] m_Guid;
    private MemoryStream m_ImageDataStream;
    private Image m_Image;
    private byte[] m_Image_Data;
    private Rectangle m_BoundingRectangle;
    private Point m_MetaFileSize;
    private MsoBlipCompression m_Compression;
    private MsoBlipFilter m_FilterType;
    private int m_SizeOfImage;
    private int m_UncompressSize;
}

// Enums held by no folder: the compression and filter bytes of a metafile blip header (MS-ODRAW 2.2.31
// OfficeArtMetafileHeader: compression 0x00 deflate, 0xFE none; filter 0xFE none).
internal enum MsoBlipCompression : byte
{
    msoCompressionDeflate = 0x00,
    msoCompressionNone = 0xFE
}

internal enum MsoBlipFilter : byte
{
    msofilterNone = 0xFE
}
