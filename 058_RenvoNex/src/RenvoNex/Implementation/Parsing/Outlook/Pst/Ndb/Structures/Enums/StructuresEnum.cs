using System.Collections.Generic;

namespace RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures.Enums
{
    /// <summary>
    /// Specifies the validity of the AMap data
    /// </summary>
    internal enum AMapValid
    {
        /// <summary>
        /// Contains no information. AMap invalid
        /// </summary>
        INVALID_AMAP = 0x00,
        /// <summary>
        /// Valid even if the containing page is not.
        /// Must N have an AMap in every 4,088-byte boundary
        /// </summary>
        VALID_AMAP1 = 0x01,
        /// <summary>
        /// Neither block nor containing page articipates
        /// in any allocation map. Maps are ignored mainly because of
        /// specific performance requirements.
        /// </summary>
        VALID_AMAP2 = 0x02
    }

    /// <summary>
    /// Values run 0 to 4 with no gaps. DataBlock = 0 is the default of an unset type.
    /// </summary>
    internal enum BlockType
    {
        /// <summary>
        /// Main data block
        /// </summary>
        DataBlock = 0x0000,
        /// <summary>
        /// Extended data block, part level 1
        /// </summary>
        XBlock = 0x0001,
        /// <summary>
        /// Extended data block, part level 2
        /// </summary>
        XxBlock = 0x0002,
        /// <summary>
        /// Subnode data block
        /// </summary>
        SlBlock = 0x0003,
        /// <summary>
        /// Intermediate Subnode data block
        /// </summary>
        SiBlock = 0x0004
    }

    /// <summary>
    /// Intermediate = 0 is the default, so an unset entry type reads as Intermediate.
    /// </summary>
    internal enum EntryType
    {
        Intermediate = 0x00,
        LeafNbt = 0x01,
        LeafBbt = 0x02
    }

    internal enum MethodOfCrypt
    {
        NDB_CRYPT_NONE = 0x00, // The data blocks for the node are not encoded.
        NDB_CRYPT_PERMUTE = 0x01, // Encoded with the substitution cipher
        NDB_CRYPT_CYCLIC = 0x02   // Encoded with proprietary "cyclic" algorithm
    }

    /// <summary>
    /// Values run 0x00 to 0x13 with no gaps, then jump to NID_TYPE_LTP = 0x1F. Every value fits in
    /// five bits, and 0x1F is the largest.
    /// </summary>
    internal enum NidType
    {
        NID_TYPE_HID = 0x00,
        NID_TYPE_INTERNAL = 0x01,
        NID_TYPE_NORMAL_FOLDER = 0x02,
        NID_TYPE_SEARCH_FOLDER = 0x03,
        NID_TYPE_NORMAL_MESSAGE = 0x04,
        NID_TYPE_ATTACHMENT = 0x05,
        NID_TYPE_SEARCH_UPDATE_QUEUE = 0x06,
        NID_TYPE_SEARCH_CRITERIA_OBJECT = 0x07,
        NID_TYPE_ASSOC_MESSAGE = 0x08,
        NID_TYPE_OLE_OBJECT = 0x09,
        NID_TYPE_CONTENTS_TABLE_INDEX = 0x0a,
        NID_TYPE_RECEIVE_FOLDER_TABLE = 0x0b,
        NID_TYPE_OUTGOING_QUEUE_TABLE = 0x0c,
        NID_TYPE_HIERARCHY_TABLE = 0x0d,
        NID_TYPE_CONTENTS_TABLE = 0x0e,
        NID_TYPE_ASSOC_CONTENTS_TABLE = 0x0f,
        NID_TYPE_SEARCH_CONTENTS_TABLE = 0x10,
        NID_TYPE_ATTACHMENT_TABLE = 0x11,
        NID_TYPE_RECIPIENT_TABLE = 0x12,
        NID_TYPE_SEARCH_TABLE_INDEX = 0x13,
        NID_TYPE_LTP = 0x1f
    }

    /// <summary>
    /// Values 0x80 to 0x86 are consecutive. None is 0, so the default value matches no page type.
    /// </summary>
    internal enum PageType
    {
        /// <summary>
        /// Block Btree
        /// </summary>
        Bbt = 0x80,
        /// <summary>
        /// Node Btree
        /// </summary>
        Nbt = 0x81,
        /// <summary>
        /// Free Map
        /// </summary>
        FMap = 0x82,
        /// <summary>
        /// Allocation Page Map
        /// </summary>
        PMap = 0x83,
        /// <summary>
        /// Allocation Map
        /// </summary>
        AMap = 0x84,
        /// <summary>
        /// Free Page Map
        /// </summary>
        FPMap = 0x85,
        /// <summary>
        /// Density List
        /// </summary>
        Dl = 0x86
    }

}
