using System;

namespace LanvoDex.General.Paper.Word.Doc.Structures.ODRAW
{
    /// <summary>
    /// Binary Type
    /// </summary>
    internal enum OfficeArtBlipEnum
    {
        /// <summary>
        /// Specifies EMF Blip.
        /// </summary>
        OfficeArtBlipEmf = 0xF01A,
        /// <summary>
        /// Specifies WMF Blip.
        /// </summary>
        OfficeArtBlipWmf = 0xF01B,
        /// <summary>
        /// Specifies Macintosh PICT Blip.
        /// </summary>
        OfficeArtBlipPict = 0xF01C,
        /// <summary>
        /// Specifies JPEG Blip.
        /// </summary>
        OfficeArtBlipJpeg = 0xF01D,
        /// <summary>
        /// Specifies PNG Blip.
        /// </summary>
        OfficeArtBlipPng = 0xF01E,
        /// <summary>
        /// Specifies Windows DIB Blip.
        /// </summary>
        OfficeArtBlipDib = 0xF01F,
        /// <summary>
        /// Specifies TIFF Blip.
        /// </summary>
        OfficeArtBlipTiff = 0xF029,
        /// <summary>
        /// Specifies JPEG Blip.
        /// </summary>
        OfficeArtBlipJpeg1 = 0xF02A
    }
}
