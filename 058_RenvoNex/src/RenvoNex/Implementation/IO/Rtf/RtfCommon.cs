/*
 * Enumerations for the RTF code: what an RTF body encapsulates, byte-sized font family and pitch
 * codes, the kind of a text run, and vertical alignment.
 */
namespace RenvoNex.Implementation.IO.Rtf
{
    internal enum RtfEncapsulation
    {
        None = 0,
        Text = 1,
        Html = 2
    }
   
    
    /// <summary> 
    /// Enumerates font family values.
    /// </summary>
    internal enum RtfFontFamily : byte
    {
        BiDi        = 6,
        Decorative  = 5,
        Default     = 0,
        Modern      = 3,
        Roman       = 1,
        Script      = 4,
        Swiss       = 2,
        Technical   = 7
    }
    internal enum RtfFontPitch : byte
    {
        Default     = 0,
        Fixed       = 1,
        Variable    = 2
    }
    
    /// <summary> 
    /// Enumerates text kind.
    /// </summary>
    internal enum RtfTextRunKind : byte
    {
        Dbch = 4,
        Hich = 3,
        Loch = 2,
        Ltrch = 0,
        /// <summary>
        /// Max is one above the highest run kind, Dbch at 4, while None lies outside that range at
        /// 255, the largest byte value.
        /// </summary>
        Max = 5,
        None = 255,
        Rtlch = 1
    }
    internal enum RtfVertAlignment : byte
    {
        Bottom      = 2,
        Center      = 1,
        Top         = 0,
        Undefined   = 255
    }

}
