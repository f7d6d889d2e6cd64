/*
 * Holds one page: a BitCodec header with the page type stored twice, a size byte exposed as Flags,
 * a format version, a list of NodeBase entries and a settable trailer reference. The header and
 * trailer sizes are worked out from the page type, the size byte and the format version.
 */
using System.Collections.Generic;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures.Enums;

internal class PstPage
{
    private readonly byte _size;
    private readonly BitCodec _header;
    private readonly FileFormatVersion _fileFormatVersion;
    private BlockReference _trailer;

    private readonly IList<NodeBase> _entries = new List<NodeBase>();


    public PstPage( PageType pageType, byte size, FileFormatVersion fileFormatVersion )
    {
        _fileFormatVersion = fileFormatVersion;
        _size = size;
        _header = new BitCodec( );
        Header.SetPageType( pageType );
        Header.SetPageTypeRepeated( pageType );
    }

    public BitCodec Header
    {
        get { return _header; }
    }

    public byte Flags
    {
        get { return _size; }
    }

    public byte ComputeHeaderSize
    {
        get
        {
            // The short form applies when the page type is Bbt or the size byte is nonzero. For
            // example, a Unicode non-Bbt page with size 0 gives 32, and an ANSI page with size 5
            // gives 12.
            bool isShort = _header.PageType == PageType.Bbt || _size != 0;
            if ( _fileFormatVersion == FileFormatVersion.Unicode )
            {
                return isShort ? ( byte ) 24 : ( byte ) 32;
            }
            return isShort ? ( byte ) 12 : ( byte ) 16;
        }
    }

    public byte ComputeTrailerSize
    {
        get
        {
            // This uses the same short-form test as the header size: Unicode gives 20 (short) or
            // 15, and ANSI gives 41 (short) or 31.
            bool isShort = _header.PageType == PageType.Bbt || _size != 0;
            if ( _fileFormatVersion == FileFormatVersion.Unicode )
            {
                return isShort ? ( byte ) 20 : ( byte ) 15;
            }
            return isShort ? ( byte ) 41 : ( byte ) 31;
        }
    }

    public byte EntryCount
    {
        // The count is truncated to a byte, so 256 entries would report 0.
        get { return ( byte ) Entries.Count; }
    }

    public IList<NodeBase> Entries
    {
        get { return _entries; }
    }

    public BlockReference Trailer
    {
        get { return _trailer; }
        set { _trailer = value; }
    }
}
