/*
 * Loads the outline data for the standard Type1 faces from files embedded in the assembly, used
 * when a PDF names such a face without embedding it. Both constructors reduce the requested font
 * to a key in a shared properties table. The key is either the name itself or a descriptor name
 * matched against the built-in list, an alias list, or a fallback chosen from descriptor flags and
 * style. InitBuiltinFont then uses that key to find the file and the data offset and length, and
 * hands the bytes to ParseFont.
 */
using System;
using System.IO;
using System.Collections;
using Spire.PdfViewer.Font;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Spire.PdfViewer.Font { 

	/// <summary>
	/// Handles the 14 built-in Type1 typefaces
	/// which are not normally embedded.
	/// </summary>
    public class BuiltinFont : Type1Font
    {
        /// <summary>
        /// Property table loaded once, on the first InitBuiltinFont call, and shared by every
        /// instance.
        /// </summary>
        private static Properties gp;
        private static IDictionary fontCache;
        private static readonly string[] builtinNames;
        /// <summary>
        /// Flat list of pairs: each even entry is an accepted name and the entry after it is the
        /// built-in name it maps to.
        /// </summary>
        private static readonly string[] fontAliases;

        /// <param name="name">The postscript name of the font.</param>
        internal BuiltinFont(string name, acf obj)
            : base(name, obj,null)
        {
          // No descriptor is passed to the base here, so the name must already be a key in the
          // property table or InitBuiltinFont throws.
          InitBuiltinFont(name);
        }
        internal BuiltinFont(string name, acf obj, PDFFontDescriptor desc)
            : base(name, obj, desc)
        {
            string text = desc.FontName;
            for (int num = 0; num < builtinNames.Length; num++)
            {
                // Case is ignored, so "helvetica,bold" matches "Helvetica,Bold".
                if (text.Equals(builtinNames[num], StringComparison.InvariantCultureIgnoreCase))
                {
                    InitBuiltinFont(text);
                    return;
                }
            }
            // Steps by two because fontAliases holds name/target pairs, and only the even entries
            // are compared.
            for (int num2 = 0; num2 < fontAliases.Length; num2 += 2)
            {
                if (text.Equals(fontAliases[num2], StringComparison.InvariantCultureIgnoreCase))
                {
                    InitBuiltinFont(fontAliases[num2 + 1]);
                    return;
                }
            }
            // When no name matches, the face is picked from flag bits: bit 1 gives Courier, else
            // bit 2 gives TimesNewRoman, else Helvetica; style is then added as a suffix.
            int i = desc.Flags;
            FontStyle fontStyle = (i & 0x40000) != 0 ? FontStyle.Bold : FontStyle.Regular;
            // Position 0 is excluded, so only "Bold" after the first character adds bold, e.g.
            // "Foo-Bold" but not "BoldFoo".
            if (text.IndexOf("Bold") > 0)
            {
                fontStyle |= FontStyle.Bold;
            }
            // Either a nonzero italic angle or the 0x40 flag bit makes the face italic.
            if (desc.ItalicAngle != 0 || (i & 0x40) != 0)
            {
                fontStyle |= FontStyle.Italic;
            }
            bool bold = (fontStyle & FontStyle.Bold) != 0;
            bool italic = (fontStyle & FontStyle.Italic) != 0;
            string str = null;
            if ((i & 1) != 0)
            {
                if (bold && italic)
                    str = "Courier-BoldItalic";
                else if (bold)
                    str = "Courier-Bold";
                else if (italic)
                    str = "Courier-Italic";
                else
                    str = "Courier";
            }
            else if ((i & 2) != 0)
            {
                if (bold && italic)
                    str = "TimesNewRoman-BoldItalic";
                else if (bold)
                    str = "TimesNewRoman-Bold";
                else if (italic)
                    str = "TimesNewRoman-Italic";
                else
                    str = "TimesNewRoman";
            }
            else
            {
                if (bold && italic)
                    str = "Helvetica-BoldItalic";
                else if (bold)
                    str = "Helvetica-Bold";
                else if (italic)
                    str = "Helvetica-Italic";
                else
                    str = "Helvetica";
            }
            // For example, flags 2 with ItalicAngle -12 and no bold bits select
            // "TimesNewRoman-Italic".
            InitBuiltinFont(str);
        }


        private void InitBuiltinFont(string name)
        {
            if (gp == null)
            {
                gp = new Properties();
                gp.Load(typeof(BuiltinFont).Assembly.GetFile("BuiltinFont.prop"));
            }
            // The _LengthIndex key serves as the test that a font is supported, even though the
            // PFB branch below never reads its value.
            if (!gp.ContainsKey(name + "_LengthIndex"))
            {
                throw new ArgumentException("Specified font not supported : " + name);
            }
            string str = gp.GetProperty(name + "_File");
            int length = int.Parse(gp.GetProperty(name + "_Length"));
            int index = 0;
            int num4 = 0;
            byte[] buffer = new byte[length];
            Stream file = typeof(BuiltinFont).Assembly.GetFile("BuiltinFont." + str);
            int num5 = 0;
            // Read may return fewer bytes than asked for, so it loops until the full length is in
            // the buffer.
            while (num5 < length)
            {
                num5 += file.Read(buffer, num5, length - num5);
            }
            file.Close();
            // A leading 0x80 marks a PFB file made of segments with six-byte headers whose bytes
            // 2..5 hold a little-endian length. The first segment is skipped and the second
            // segment's length becomes the data length. For example, bytes 2..5 of 10 02 00 00
            // give 528, so the second header starts at 534 and its data at 540.
            if ((buffer[0] & 0xff) == 0x80)
            {
                index = (((buffer[2] & 0xff) | ((buffer[3] & 0xff) << 8)) | ((buffer[4] & 0xff) << 0x10)) | ((buffer[5] & 0xff) << 0x18);
                index += 6;
                num4 = (((buffer[index + 2] & 0xff) | ((buffer[index + 3] & 0xff) << 8)) | ((buffer[index + 4] & 0xff) << 0x10)) | ((buffer[index + 5] & 0xff) << 0x18);
                index += 6;
            }
            else
            {
                // Other files take the data offset from the table, and the data length from
                // _DataLength or else the rest of the file.
                index = int.Parse(gp.GetProperty(name + "_LengthIndex"));
                if (gp.ContainsKey(name + "_DataLength"))
                {
                    num4 = int.Parse(gp.GetProperty(name + "_DataLength"));
                }
                else
                {
                    num4 = length - index;
                }
            }
            this.ParseFont(buffer, index, num4);
        }

        
        static BuiltinFont()
        {
          BuiltinFont.gp = null;
          BuiltinFont.builtinNames = new string[]{  
              "TimesNewRoman", 
              "TimesNewRoman,Italic", 
              "TimesNewRoman,Bold", 
              "TimesNewRoman,BoldItalic", 
              "Helvetica", "Helvetica,Italic", 
              "Helvetica,Bold", 
              "Helvetica,BoldItalic", 
              "Courier", 
              "Courier,Italic", 
              "Courier,Bold", 
              "Courier,BoldItalic", 
              "Symbol", "ZapfDingbats" 
          };
          fontAliases = new string[] { "TimesNewRomanPS", "TimesNewRoman", "TimesNewRomanPS,Italic", "TimesNewRoman,Italic", "TimesNewRomanPS,Bold", "TimesNewRoman,Bold", "TimesNewRomanPS,BoldItalic", "TimesNewRoman,BoldItalic", "Arial", "Helvetica", "Arial,Italic", "Helvetica,Italic", "Arial,Bold", "Helvetica,Bold", "Arial,BoldItalic", "Helvetica,BoldItalic" };
          return;
        }
    }
}
