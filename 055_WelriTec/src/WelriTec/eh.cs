/*
 * Writes list levels, picture bullets and a theme part as Office Open XML, all through the shared
 * xmlWriter field. WriteListStyles walks every level of each list style and passes the levels that
 * have a picture bullet to WritePictureBullet, which looks up the image, takes a sequence number
 * and stores it back on the level. WriteListLevel emits one lvl element whose val holds either the
 * bullet character or a number template made of prefix, a %n placeholder and suffix.
 * WriteThemePart points xmlWriter at a new memory stream, fills the color and font schemes from
 * the document's theme dictionaries through WriteColorScheme and WriteFontScheme, then adds the
 * stream to the archive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System.Xml;

namespace WelriTec
{
	internal partial class sprố : IDisposable
	{
        /// <summary>
        /// Writes one lvl element; A_1 is the number placed after the % in the template, so callers
        /// must pass the level's number, not its index in some other list.
        /// </summary>
        private void WriteListLevel(ListLevel A_0, int A_1)
        {
            this.xmlWriter.WriteStartElement("lvl", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            // For bullets the character itself is the val, and the prefix and suffix logic below
            // is skipped.
            if (A_0.PatternType == ListPatternType.Bullet)
            {
                this.xmlWriter.WriteAttributeString("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", A_0.BulletCharacter);
            }
            else
            {
                // The prefix counts only when it is non-null and non-empty, and its tokens are
                // replaced before use; otherwise the template starts empty.
                string eleTextValue = string.Empty;
                if (A_0.NumberPrefix != null)
                {
                    if (A_0.NumberPrefix.Length > 0)
                        eleTextValue = this.ReplaceTokens(A_0.NumberPrefix);
                }
                string @string = eleTextValue;
                // With a prefix "(", A_1 = 2 and suffix ")", the val becomes "(%2)". If
                // NoLevelText is set or the suffix is null, a numbered pattern gets the prefix
                // alone.
                if (!A_0.NoLevelText && A_0.NumberSufix != null)
                {
                    char leadUnicode = this.GetSpecialCharacter(A_0.LevelNumber);
                    // This assigns back to NumberSufix, so the level keeps the stripped suffix
                    // after the call, and a second call sees the already cleaned text.
                    A_0.NumberSufix = A_0.NumberSufix.Replace(leadUnicode.ToString(), string.Empty);
                    @string = @string + "%" + A_1.ToString() + A_0.NumberSufix.Trim(new char[] { '\0' });
                }
                else if (A_0.PatternType == ListPatternType.None)
                {
                    @string = A_0.LevelText;
                }

                this.xmlWriter.WriteAttributeString("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", @string);
            }

            this.xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes the list styles.
        /// </summary>
        /// <param name="A_0">The list styles.</param>
        private void WriteListStyles(ListStyleCollection A_0)
        {
            // Only levels that carry a PicBullet produce output here; a style with none writes
            // nothing.
            foreach (ListStyle listStyle in A_0)
            {
                for (int i = 0; i < listStyle.Levels.Count; i++)
                {
                    ListLevel picLevel = listStyle.Levels[i];
                    if (picLevel.PicBullet == null)
                        continue;

                    WritePictureBullet(picLevel);
                }
            }
        }

        /// <summary>
        /// Writes the picture bullet.
        /// </summary>
        private void WritePictureBullet(ListLevel A_0)
        {
            DocPicture bulletPic = A_0.PicBullet;
            // The file name is looked up before any output, and hasBitmapPicture is set for every
            // picture bullet, empty or not.
            string PicBulletFileName = this.FindPicture(this.ᝁ(), bulletPic.ImageRecord);
            hasBitmapPicture = true;
            // The sequence number is narrowed to short and kept on the level, so a value above
            // 32767 would wrap when stored there while the full number is still written as val.
            int rId = this.NextSequence();
            A_0.PicBulletId = (short)rId;

            // Builds the size style, e.g. width 12.5 and height 10 give
            // "width:12.5pt;height:10pt".
            StringBuilder builder = new StringBuilder("width:");
            builder.Append(bulletPic.Width.ToString());
            builder.Append("pt;height:");
            builder.Append(bulletPic.Height.ToString());
            builder.Append("pt");
            // ToString follows the current culture, so a decimal comma such as "12,5" is turned
            // into "12.5" for the markup.
            builder.Replace(",", ".");

            this.xmlWriter.WriteStartElement("lvlPicBulletId", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            this.xmlWriter.WriteAttributeString("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", rId.ToString());
            this.xmlWriter.WriteStartElement("lvlPicBulletId", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            this.xmlWriter.WriteStartElement("pict", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            this.xmlWriter.WriteAttributeString("w", "");
            this.xmlWriter.WriteAttributeString("style", builder.ToString());
            this.xmlWriter.WriteAttributeString("_x0020_bullets", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "t");
            // The file name is written only for a non-empty picture; an empty one still gets the
            // enclosing elements.
            if (!A_0.IsEmptyPicture)
            {
                this.xmlWriter.WriteStartElement("numFmt", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
                this.xmlWriter.WriteAttributeString("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", PicBulletFileName);
                this.xmlWriter.WriteAttributeString("lvlPicBulletId", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", string.Empty);
                this.xmlWriter.WriteEndElement();
            }
            // These three calls close, in reverse order, the elements opened at the start of the
            // method.
            this.xmlWriter.WriteEndElement();
            this.xmlWriter.WriteEndElement();
            this.xmlWriter.WriteEndElement();
        }

		/// <summary>
		/// Builds the theme part in memory and adds it to the archive; with no theme it writes
		/// nothing and leaves xmlWriter unchanged.
		/// </summary>
		private void WriteThemePart()
		{
            if (this.document.Themes == null)
                return;

            MemoryStream stream = new MemoryStream();
            // xmlWriter is replaced here, so anything written after this call goes to the theme
            // stream until the writer is replaced again.
            this.xmlWriter = this.CreateWriter(stream);

            this.ᜃ(true);
            this.xmlWriter.WriteStartElement("a", "theme", "http://schemas.openxmlformats.org/drawingml/2006/main");
            this.xmlWriter.WriteAttributeString("a", "name", (string)null, "ThemeName");
            this.xmlWriter.WriteAttributeString("a", "Office Theme");
            this.xmlWriter.WriteStartElement("a", "themeElements", "http://schemas.openxmlformats.org/drawingml/2006/main");
            this.xmlWriter.WriteStartElement("a", "clrScheme", "http://schemas.openxmlformats.org/drawingml/2006/main");
            this.xmlWriter.WriteAttributeString("name", "");

            // The clrScheme element is written even when the color dictionary is empty; only its
            // children are skipped.
            if (this.document.Themes.ᜄ().Count > 0)
                this.WriteColorScheme();

            this.xmlWriter.WriteEndElement();
            this.xmlWriter.WriteStartElement("a", "fontScheme", "http://schemas.openxmlformats.org/drawingml/2006/main");
            this.xmlWriter.WriteAttributeString("name", "");

            // The first call writes the dictionary returned by ᜃ under element "a", the second the
            // one from ᜁ under "w", each only when it has entries.
            if (this.document.Themes.ᜃ().Count > 0)
                this.WriteFontScheme(true);

            if (this.document.Themes.ᜁ().Count > 0)
                this.WriteFontScheme(false);

            this.xmlWriter.WriteEndElement();

            if (this.document.Themes.ᜂ().Count > 0)
            {
                // A stored fontScheme stream is copied in as raw XML only when that key exists;
                // other entries in the same dictionary are ignored.
                if (this.document.Themes.ᜂ().ContainsKey("fontScheme"))
                {
                    Stream content = this.document.Themes.ᜂ()["fontScheme"];
                    XmlReader fontSchemeReader = this.CreateReader(content);
                    this.xmlWriter.WriteNode(fontSchemeReader, false);
                }
            }

            this.xmlWriter.WriteEndElement();
            this.xmlWriter.WriteStartElement("a", "fmtScheme", "http://schemas.openxmlformats.org/drawingml/2006/main");
            this.xmlWriter.WriteEndElement();
            this.xmlWriter.WriteStartElement("a", "fmtScheme", "http://schemas.openxmlformats.org/drawingml/2006/main");
            this.xmlWriter.WriteEndElement();
            this.xmlWriter.WriteEndElement();

            // Flushing pushes any buffered output into the memory stream before the archive
            // receives it.
            this.xmlWriter.Flush();
            this.archive.ᜁ("\\word\\theme\\theme1.xml", stream, false, FileAttributes.Archive);
		}

        private void WriteColorScheme()
        {
            // Each entry becomes an element named by ᜀ() holding one color child; entries of any
            // other color type produce no output.
            foreach (KeyValuePair<string, ThemeColorEntry> item in this.document.Themes.ᜄ())
            {
                ThemeColorTypes themeColorTypes = item.Value.ᜂ();
                switch (themeColorTypes)
                {
                    case ThemeColorTypes.srgbClr:
                        {
                            this.xmlWriter.WriteStartElement("a", item.Value.ᜀ(), "http://schemas.openxmlformats.org/drawingml/2006/main");
                            this.xmlWriter.WriteStartElement("a", "srgbClr", "http://schemas.openxmlformats.org/drawingml/2006/main");
                            this.xmlWriter.WriteAttributeString("val", item.Value.ᜃ());
                            this.xmlWriter.WriteEndElement();
                            this.xmlWriter.WriteEndElement();
                            break;
                        }
                    case ThemeColorTypes.sysClr:
                        {
                            this.xmlWriter.WriteStartElement("a", item.Value.ᜀ(), "http://schemas.openxmlformats.org/drawingml/2006/main");
                            this.xmlWriter.WriteStartElement("a", "sysClr", "http://schemas.openxmlformats.org/drawingml/2006/main");
                            // sysClr takes val from ᜄ() and lastClr from ᜃ(), the same accessor
                            // that supplies val for srgbClr.
                            this.xmlWriter.WriteAttributeString("val", item.Value.ᜄ());
                            this.xmlWriter.WriteAttributeString("lastClr", item.Value.ᜃ());
                            this.xmlWriter.WriteEndElement();
                            this.xmlWriter.WriteEndElement();
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// A_0 picks both the wrapping element name and the font dictionary that is written.
        /// </summary>
        private void WriteFontScheme(bool A_0)
        {
            string str = A_0 ? "a" : "w";
            this.xmlWriter.WriteStartElement("a", str, "http://schemas.openxmlformats.org/drawingml/2006/main");
            Dictionary<string, FontEntry> fonts = A_0 ? this.document.Themes.ᜃ() : this.document.Themes.ᜁ();
            foreach (KeyValuePair<string, FontEntry> keyValuePair in fonts)
            {
                string name = keyValuePair.Value.ᜃ();
                // For these three names the element itself is named after the font and has only a
                // typeface; every other font gets a generic font element that also carries its
                // script.
                if (name == "Times New Roman" || name == "Arial" || name == "Symbol")
                {
                    this.xmlWriter.WriteStartElement("a", keyValuePair.Value.ᜃ(), "http://schemas.openxmlformats.org/drawingml/2006/main");
                    this.xmlWriter.WriteAttributeString("typeface", keyValuePair.Value.ᜁ());
                    this.xmlWriter.WriteEndElement();
                }
                else
                {
                    this.xmlWriter.WriteStartElement("a", "font", "http://schemas.openxmlformats.org/drawingml/2006/main");
                    this.xmlWriter.WriteAttributeString("script", keyValuePair.Value.ᜂ());
                    this.xmlWriter.WriteAttributeString("typeface", keyValuePair.Value.ᜁ());
                    this.xmlWriter.WriteEndElement();
                }
            }
            this.xmlWriter.WriteEndElement();
        }
    }
}
