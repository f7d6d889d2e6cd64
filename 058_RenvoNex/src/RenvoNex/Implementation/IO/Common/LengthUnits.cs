/*
 * Byte-sized length unit codes from 0x00 to 0x0D, each used once; not flags, so units never
 * combine.
 */
namespace RenvoNex.Implementation.IO.Common
{
    internal enum LengthUnits : byte
    {
        Twips = 0x01,

        Points = 0x02,

        Picas = 0x03,

        Inches = 0x04,

        Centimeters = 0x05,

        Millimeters = 0x06,

        HtmlFontUnits = 0x07,

        Pixels = 0x08,

      
        Ems = 0x09,

        Exs = 0x0A,

        /// <summary>
        /// Declared late but zero, so it is the default(LengthUnits) value.
        /// </summary>
        BaseUnits = 0x00,

        RelativeHtmlFontUnits = 0x0B,

        Percents = 0x0C,

        /// <summary>
        /// line-height specific unit.
        /// </summary>
        Multiple = 0xD
    }
}
