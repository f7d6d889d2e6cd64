/*
 * Gives OfficeArt blip record types (0xF01A–0xF02A), blip-type codes and shape-lock values
 * explicit numbers, so raw values cast directly to named members.
 */
namespace LanvoDex.General.Paper.Word.Doc.Structures.ODRAW
{
    internal enum OfficeArtBlipEnum
    {
        OfficeArtBlipEmf = 0xF01A,
        OfficeArtBlipWmf = 0xF01B,
        OfficeArtBlipPict = 0xF01C,
        OfficeArtBlipJpeg = 0xF01D,
        OfficeArtBlipPng = 0xF01E,
        OfficeArtBlipDib = 0xF01F,
        OfficeArtBlipTiff = 0xF029,
        OfficeArtBlipJpeg1 = 0xF02A,

    }
    internal enum Msobliptype
    {
        MsoblipError = 0x00,
        MsoblipUnknown = 0x01,
        MsoblipEmf = 0x02,
        MsoblipWmf = 0x03,
        MsoblipPict = 0x04,
        MsoblipJpeg = 0x05,
        MsoblipPng = 0x06,
        MsoblipDib = 0x07,
        /// <summary>
        /// MsoblipTiff jumps from 0x07 to 0x11, so a cast byte from 0x08 to 0x10 has no name.
        /// </summary>
        MsoblipTiff = 0x11,
        MsoblipCmykjpeg = 0x12
    }

    internal enum Msodgslk
    {
        Normal = 0x0,
        Rotate = 0x1,
        Reshape = 0x2,
        Crop = 0x7
    }
}
