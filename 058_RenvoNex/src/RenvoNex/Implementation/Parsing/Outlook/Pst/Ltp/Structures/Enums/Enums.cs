/*
 * Enumerations for the Ltp structures: offset size codes 0 to 3, fill levels, client signature
 * bytes and the kinds of Hnid value.
 */
namespace RenvoNex.Implementation.Parsing.Outlook.Pst.Ltp.Structures.Enums
{
    internal enum OffsetType
    {
        TCI_4b = 0x0000,//4-byte [offset]
        TCI_2b = 0x0001,//2-byte [offset]
        TCI_1b = 0x0002,//1-byte [offset]
        TCI_bm = 0x0003//bit [offset]
    }

    internal enum FillLevel
    {
        FILL_LEVEL_EMPTY = 0,
        FILL_LEVEL_1 = 1,
        FILL_LEVEL_2 = 2,
        FILL_LEVEL_3 = 3,
        FILL_LEVEL_4 = 4,
        FILL_LEVEL_5 = 5,
        FILL_LEVEL_6 = 6,
        FILL_LEVEL_7 = 7,
        FILL_LEVEL_8 = 8,
        FILL_LEVEL_9 = 9,
        FILL_LEVEL_10 = 10,
        FILL_LEVEL_11 = 11,
        FILL_LEVEL_12 = 12,
        FILL_LEVEL_13 = 13,
        FILL_LEVEL_14 = 14,
        /// <summary>
        /// Fill levels run from 0 for empty to 15 for full, sixteen steps that fit in four bits.
        /// </summary>
        FILL_LEVEL_FULL = 15
    }

    //n TCOSDescriptor, the 1-byte value that designates the client type of the subnode. 
    internal enum ClientSignature
    {
        /// <summary>
        /// Every signature is a single byte between 0x6C and 0xCC; only TypeTC, TypeBTH and TypePC
        /// are not reserved.
        /// </summary>
        TypeReserved1 = 0x6C,
        TypeTC = 0x7C,
        TypeReserved2 = 0x8C,
        TypeReserved3 = 0x9C,
        TypeReserved4 = 0xA5,
        TypeReserved5 = 0xAC,
        TypeBTH = 0xB5,
        TypePC = 0xBC,
        TypeReserved6 = 0xCC
    }

    internal enum HnidValueType
    {
        DataValue,
        Hid,
        HidVariable,
        NidSubnode,
        Unknown
    }
}
