using System;
using System.Drawing;

namespace MellaRio.Converter
{
    /// <summary>
    /// Encapsulate the common methods.
    /// </summary>
    internal static partial class Utils
    {
#if MELLARIO_UNSETTLED_FONTBUILDER // called by nothing; the drawing-font builder it names is declared nowhere (029's FontBuilder.cs, a number-text builder, is out; built twin: 013 FontSettings.ToFont)
        /// <summary>
        ///	Returns a System.Drawing.Font based on the font name and size parameters, regular style and a world unit of display.
        /// </summary>
        /// <param name="fontName">the string containing a valid font name e.g. "Arial".</param>
        /// <param name="fontSize">the font size Unit(point).</param>
        /// <returns>The font corresponding to the specified parameters.</returns>
        public static Font GetDefaultFont(string fontName, float fontSize)
        {
            FontSettings fontBuilder = new FontSettings();
            fontBuilder.FontName = fontName;
            fontBuilder.Size = fontSize;
            fontBuilder.Style = System.Drawing.FontStyle.Regular;
            return fontBuilder.ToFont();
        }
#endif

        /// <summary>
        /// Xml forbidden char 
        /// </summary>
        /// <param name="input">string refrence</param>
        /// <returns>true/false</returns>
        public static bool XmlForbiddenChar(ref string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return true;
            }
            input = input.Trim();
            return (input.Length == 0);
        }
    }
}
