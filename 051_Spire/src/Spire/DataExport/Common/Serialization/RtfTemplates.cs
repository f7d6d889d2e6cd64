/*
 * RTF control-word format strings. In the entry templates, doubled braces are literal, so
 * formatting the font entry with 0, "nil", "Arial" yields {\f0\fnil Arial;}. Formatting the color
 * entry with 255, 0, 0 yields \red255\green0\blue0;.
 */
namespace Spire.DataExport.Common.Serialization
{
    internal abstract class RtfTemplates
    {
        public const string RtfRootTemplate = "\\rtf{0}";
        public const string RtfControlTemplate = "\\{0}";
        public const string RtfDefaultFontTemplate = "\\deff{0}";
        public const string RtfDefaultTabTemplate = "\\deftab{0}";
        public const string RtfNil = "nil";
        public const string RtfFontTableStart = "{\\fonttbl";
        public const string RtfFontEntryTemplate = "{{\\f{0}\\f{1} {2};}}";
        public const string RtfColorTableStart = "{\\colortbl";
        public const string RtfColorEntryTemplate = "\\red{0}\\green{1}\\blue{2};";
    }
}
