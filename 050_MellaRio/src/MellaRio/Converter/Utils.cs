using System;
using System.Drawing;

namespace MellaRio.Converter
{
    /// <summary>
    /// Encapsulate the common methods.
    /// </summary>
    internal static partial class Utils
    {
        /// <summary>
        ///	Returns a System.Drawing.Font based on the font name and size parameters, regular style and a world unit of display.
        /// </summary>
        /// <param name="fontName">the string containing a valid font name e.g. "Arial".</param>
        /// <param name="fontSize">the font size Unit(point).</param>
        /// <returns>The font corresponding to the specified parameters.</returns>
        public static Font GetDefaultFont(string fontName, float fontSize)
        {
            FontBuilder fontBuilder = new FontBuilder();
            fontBuilder.SetFontName(fontName);
            fontBuilder.SetFontSize(fontSize);
            fontBuilder.SetFontStyle(System.Drawing.FontStyle.Regular);
            return fontBuilder.Build();
        }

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
